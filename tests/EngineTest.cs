using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from an empty engine: no objects, prefs, scenes or input.</summary>
public abstract class EngineTest : IDisposable
{
	protected EngineTest() { EngineHost.Reset(); }

	public void Dispose() { EngineHost.Reset(); }
}
