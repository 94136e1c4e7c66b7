using UnityEngine;
using Xunit;

// The engine stand-in runs the game's own scripts frame by frame.
[Collection("Engine")]
public class EngineTests {
	public EngineTests() {
		World.Reset();
	}

	[Fact]
	public void AutoRotateTurnsByItsRateOverGameTime() {
		var go = new GameObject("Spinner");
		var rotate = go.AddComponent<CFX_AutoRotate>();
		rotate.rotation = new Vector3(0f, 90f, 0f);
		Engine.Run(1f);
		Assert.InRange(go.transform.eulerAngles.y, 88f, 92f);
	}

	// A UI script from its (missing) prefab: the label it counts down on, and the end callback.
	[Fact]
	public void RemainTimerCountsDownOnItsLabelAndEnds() {
		var timer = ((GameObject)Object.Instantiate(Resources.Load<GameObject>("Scene/PanelItems/RemainTimer"))).GetComponent<RemainTimer>();
		bool ended = false;
		timer.Init(() => ended = true);
		timer.Set(5);
		Engine.Run(1.5f);
		UILabel label = timer.GetComponentInChildren<UILabel>();
		Assert.True(label.gameObject.activeSelf);
		Assert.Equal(TimeUtil.ConvertTime(4), label.text);
		Assert.False(ended);
		Engine.Run(5f);
		Assert.True(ended);
	}
}
