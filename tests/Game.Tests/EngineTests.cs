using UnityEngine;
using Xunit;

// The engine stand-in runs the game's own scripts frame by frame.
[Collection("Engine")]
public class EngineTests {
	public EngineTests() {
		Engine.Reset();
	}

	[Fact]
	public void AutoRotateTurnsByItsRateOverGameTime() {
		var go = new GameObject("Spinner");
		var rotate = go.AddComponent<CFX_AutoRotate>();
		rotate.rotation = new Vector3(0f, 90f, 0f);
		Engine.Run(1f);
		Assert.InRange(go.transform.eulerAngles.y, 88f, 92f);
	}
}
