/*
 * Countdown label. Set records the seconds and the moment they were given. A coroutine refreshes
 * the text every 0.2 seconds and calls onEnd once the time left reaches zero. Deactivating the
 * object stops its coroutines, so OnEnable restarts the loop if it was running.
 */
using System;
using System.Collections;
using UnityEngine;

public class RemainTimer : MonoBehaviour {
	[SerializeField]
	UILabel lbTime;
		
	bool visible;
	/// <summary>
	/// Durations of 31 days (2678400 seconds) or more keep the label hidden.
	/// </summary>
	int limit = 31 * 24 * 3600; // Ignore long time (31일)
	int remain;
	int remainTime {
		get {
			// A remain of 0 means stopped. For example, Set(60) read 15.4 seconds later gives
			// RoundToInt(44.6) = 45.
			return remain == 0 ? 0 : Mathf.Max(0, Mathf.RoundToInt(remain - (Time.realtimeSinceStartup - updated)));
		}
	}
	float updated;
	bool startUpdateTime;
	Coroutine updateTime;
	
	System.Action onEnd = () => {};

	public void Init(System.Action _onEnd) {
		onEnd = _onEnd;
	}
	
	public void Stop() {
		remain = 0;
		StopUpdateTime();
	}

	public void Set(int _remain) {
		remain = _remain;
		updated = Time.realtimeSinceStartup;
		visible = remain < limit;

		NGUITools.SetActive(lbTime.gameObject, visible);
		StartUpdateTime();
	}

	void Awake() {
		NGUITools.SetActive(lbTime.gameObject, false);
	}

	void OnEnable() {
		if (startUpdateTime) {
			StartUpdateTime();
		}
	}

	void StartUpdateTime() {
		StopUpdateTime();
		updateTime = StartCoroutine(UpdateTime());
		startUpdateTime = true;
	}

	void StopUpdateTime() {
		if (updateTime != null) {
			StopCoroutine(updateTime);
			updateTime = null;
		}
		startUpdateTime = false;
	}

	IEnumerator UpdateTime() {
		while (true) {
			if (visible) {
				lbTime.text = TimeUtil.ConvertTime(remainTime);
			}
			if (!visible && remain < limit) {
				visible = true;
				NGUITools.SetActive(lbTime.gameObject, true);
			}
			
			yield return new WaitForSeconds(0.2f);
			// The check comes after the wait, so the label is written at least once. Set(0) calls
			// onEnd after one 0.2-second wait.
			if (remainTime <= 0) {
				break;
			}
		}

		onEnd();
	}
}
