using UnityEngine;
using Xunit;

public class SmokeTest : EngineTest
{
	[Fact]
	public void Builds() { Assert.True(new GameObject("a")); }
}
