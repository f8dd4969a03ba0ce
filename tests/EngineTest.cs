using System;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts as a fresh run of the game: an empty engine (no objects, prefs, scenes or input)
/// and the game's static fields as they are when the program starts.
/// </summary>
public abstract class EngineTest : IDisposable
{
	protected EngineTest() { Reset(); }

	public void Dispose() { EngineHost.Reset(); }

	static void Reset()
	{
		EngineHost.Reset();
		foreach (Type type in typeof(Player).Assembly.GetTypes())
		{
			if (type.IsGenericTypeDefinition) continue;
			foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (!field.IsLiteral && !field.IsInitOnly) field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
			if (type.TypeInitializer != null) type.TypeInitializer.Invoke(null, null);
		}
	}
}
