/*
 * Switches shadow receivers and target shadow projectors on and off by polling. Init subscribes to
 * quality changes, disables all receivers, finds receivers stacked above one another and starts
 * the polling coroutine unless quality is very low. Every pass turns all visible targets on, sends
 * targets standing on a stacked receiver to their Unity Projector instead, and then enables only
 * the visible receivers that have an on, visible target nearby. Receivers must be added before
 * Init, because overlap is computed only there.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShadowReceiverControl : SingletonMB2<ShadowReceiverControl> {
	private readonly float CHECK_TIME = 0.1f;

	private List<ReceiverInfo> receiverInfoList = new List<ReceiverInfo>();
	private List<ReceiverInfo> overlapedReceiverInfoList = new List<ReceiverInfo>();
	private List<TargetInfo> targetInfoList = new List<TargetInfo>();

	/// <summary>
	/// Stop runs first, so calling Init again does not leave a second coroutine running.
	/// </summary>
	public void Init() {
		G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CHANGE_GAME_QUALITY, OnChangeGameQuality);
		Stop();
		InitOverlapReceivers();
		if (MathUtil.IsSame(UserStorage.QUALITY_VERY_LOW, UserStorage.Setting.gameQuality)) {
			Stop();
		} else {
			StartCoroutine("CheckReceiverOnAndOff");
		}
	}
	/// <summary>
	/// Stopping first keeps a single polling coroutine, since starting one by name again would
	/// otherwise run a parallel copy.
	/// </summary>
	public void Resume() {
		Stop();
		StartCoroutine("CheckReceiverOnAndOff");
	}
	/// <summary>
	/// Also disables every receiver, so that none stays enabled while polling is paused.
	/// </summary>
	public void Stop() {
		StopCoroutine("CheckReceiverOnAndOff");

		for (int rCount = 0; rCount < receiverInfoList.Count; ++rCount) {
			receiverInfoList[rCount].SetActive(false);
		}
	}
	/// <summary>
	/// Only empties the lists; a running coroutine keeps looping over them, now empty.
	/// </summary>
	public void Clear() {
		receiverInfoList.Clear();
		targetInfoList.Clear();
		overlapedReceiverInfoList.Clear();
	}

	public void AddReceiver(ExtendShadowReceiver _receiver) {
		receiverInfoList.Add(new ReceiverInfo(_receiver));
	}
	public void AddTarget(Transform _target, bool _autoSizeOpacity) {
		targetInfoList.Add(new TargetInfo(_target, _autoSizeOpacity));
	}

	/// <summary>
	/// Compares every ordered pair of receivers, and when either sits above the other, both are
	/// added once; CheckReceiverOnAndOff checks only these for the projector fallback.
	/// </summary>
	private void InitOverlapReceivers() {
		ReceiverInfo overlapTargetInfo = null;

		for (int rCount1 = 0; rCount1 < receiverInfoList.Count; ++rCount1) {
			overlapTargetInfo = receiverInfoList[rCount1];
			for (int rCount2 = 0; rCount2 < receiverInfoList.Count; ++rCount2) {
				if (overlapTargetInfo == receiverInfoList[rCount2]) {
					continue;
				}
				if (true == overlapTargetInfo.IsOver(receiverInfoList[rCount2])) {
					if (overlapedReceiverInfoList.Contains(receiverInfoList[rCount2]) == false) {
						overlapedReceiverInfoList.Add(receiverInfoList[rCount2]);
					}
					if (overlapedReceiverInfoList.Contains(overlapTargetInfo) == false) {
						overlapedReceiverInfoList.Add(overlapTargetInfo);
					}
				}
			}
		}
	}

	private IEnumerator CheckReceiverOnAndOff() {
		while (true) {
			// First step: every valid target starts the pass in receiver mode, with its Unity
			// Projector off.
			for (int tCount = 0; tCount < targetInfoList.Count; ++tCount) {
				if (targetInfoList[tCount].IsNull()) {
					continue;
				}
				targetInfoList[tCount].TurnOn();
			}

			ReceiverInfo overlapedReceiver = null;
			TargetInfo checkTarget = null;
			// Second step: a visible target near any stacked receiver switches to its Unity
			// Projector, which clears its on flag.
			for (int oCount = 0; oCount < overlapedReceiverInfoList.Count; ++oCount) {
				overlapedReceiver = overlapedReceiverInfoList[oCount];
				if (overlapedReceiver.IsNull()) {
					continue;
				}
				for (int tCount = 0; tCount < targetInfoList.Count; ++tCount) {
					checkTarget = targetInfoList[tCount];
					if (checkTarget.IsNull()) {
						continue;
					}
					if (checkTarget.IsVisible() == false) {
						continue;
					}
					bool isInBounds = overlapedReceiver.IsInTargetBounds(checkTarget.target);
					if (isInBounds) {
						checkTarget.TurnOff();
					}
				}
			}

			ReceiverInfo receiverInfo = null;
			// Third step: each receiver is disabled, then re-enabled only if it is on screen and
			// some on, visible target stands near it, so targets switched in the second step never
			// enable a receiver.
			for (int rCount = 0; rCount < receiverInfoList.Count; ++rCount) {
				receiverInfo = receiverInfoList[rCount];
				if (receiverInfo.IsNull()) {
					continue;
				}
				receiverInfo.SetActive(false);
				if (false == receiverInfo.IsVisible()) {
					continue;
				}
				for (int tCount = 0; tCount < targetInfoList.Count; ++tCount) {
					checkTarget = targetInfoList[tCount];
					if (checkTarget.IsNull()) {
						continue;
					}
					if (false == checkTarget.IsOn()) {
						continue;
					}
					if (false == checkTarget.IsVisible()) {
						continue;
					}
					bool isInBounds = receiverInfo.IsInTargetBounds(checkTarget.target);
					if (isInBounds) {
						receiverInfo.SetActive(true);
					}
				}
			}

			yield return new WaitForSeconds(CHECK_TIME);
		}
	}

	/// <summary>
	/// Resume restarts polling, so raising quality from very low brings shadows back without
	/// another Init.
	/// </summary>
	private void OnChangeGameQuality(EUIEvent _e) {
		if (UserStorage.QUALITY_VERY_LOW == _e.quality) {
			Stop();
		} else {
			Resume();
		}
	}

	private class ReceiverInfo {
		private readonly float Y_LIMIT = 1.5f;
		private readonly float XZ_LIMIT = 1f;

		private Renderer renderer;
		private ExtendShadowReceiver receiver;

		public ReceiverInfo(ExtendShadowReceiver _receiver) {
			renderer = _receiver.GetComponent<Renderer>();
			if (null == renderer) {
				Debug.LogError("null == renderer");
			}
			this.receiver = _receiver;
			SetActive(false);
		}

		public bool IsVisible() {
			return (null != renderer && renderer.isVisible);
		}
		public bool IsSame(ExtendShadowReceiver _receiver) {
			return (receiver == _receiver);
		}
		public bool IsNull() {
			return (null == receiver || null == renderer);
		}
		/// <summary>
		/// Measures from the receiver's parent when it has one. For example, a target at
		/// (0.5,1,0.5) and a parent at the origin give a height gap of 1, which is within 1.5, and
		/// a flat distance of about 0.71, below 1, so the result is true.
		/// </summary>
		public bool IsInTargetBounds(Transform _target) {
			Vector3 targetPos = _target.position;
			Vector3 receiverPos;
			if (null != receiver.transform.parent) {
				receiverPos = receiver.transform.parent.position;
			} else {
				receiverPos = receiver.transform.position;
			}

			float yDiff = Mathf.Abs(targetPos.y - receiverPos.y);
			if (Y_LIMIT < yDiff) {
				return false;
			}
			targetPos.y = 0f;
			receiverPos.y = 0f;
			float dist = Vector3.Distance(targetPos, receiverPos);
			return (dist < XZ_LIMIT);
		}
		/// <summary>
		/// True when this bounds centre is more than 0.2 above the other's and its x and z fall
		/// inside the other's bounds, edges included; centres at y 2.0 and 1.9 fail, since 1.8 ≤
		/// 1.9.
		/// </summary>
		public bool IsOver(ReceiverInfo _target) {
			if (renderer.bounds.center.y - 0.2f <= _target.renderer.bounds.center.y) {
				return false;
			}
			Vector3 targetMinBounds = _target.renderer.bounds.min;
			Vector3 targetMaxBounds = _target.renderer.bounds.max;

			return (targetMinBounds.x <= renderer.bounds.center.x && renderer.bounds.center.x <= targetMaxBounds.x &&
					targetMinBounds.z <= renderer.bounds.center.z && renderer.bounds.center.z <= targetMaxBounds.z);
		}

		public void SetActive(bool _enabled) {
			if (null != receiver) {
				receiver.enabled = _enabled;
			}
		}

		/// <summary>
		/// Requires the receiver to have a parent transform.
		/// </summary>
		public float GetPosY() {
			return receiver.transform.parent.position.y;
		}
	}
	private class TargetInfo {
		public Transform target;
		private ShadowProjector projector;
		private Projector unityProjector;
		private bool on;

		/// <summary>
		/// The ShadowProjector must sit on the target itself, while the Unity Projector is searched
		/// for among the children, inactive ones included, and starts disabled.
		/// </summary>
		public TargetInfo(Transform _target, bool _autoSizeOpacity) {
			projector = _target.GetComponent<ShadowProjector>();
			if (null == projector) {
				Debug.LogError("null == projector");
			}
			this.target = _target;
			this.unityProjector = projector.transform.GetComponentInChildren<Projector>(true);
			if (null != unityProjector) {
				unityProjector.enabled = false;
			}
		}

		/// <summary>
		/// An invisible target keeps its previous on flag and ShadowProjector state; only the Unity
		/// Projector is forced off.
		/// </summary>
		public void TurnOn() {
			if (null != unityProjector) {
				unityProjector.enabled = false;
			}
			if (false == IsVisible()) {
				return;
			}
			on = true;
			projector.SetEnable();
		}
		/// <summary>
		/// Falls back to the Unity Projector, which is enabled only while the model is visible.
		/// </summary>
		public void TurnOff() {
			on = false;
			projector.SetDisable();
			if (IsVisible() && null != unityProjector) {
				unityProjector.enabled = true;
			}
		}
		public bool IsVisible() {
			return (null != projector && projector.IsModelVisible());
		}
		public bool IsNull() {
			return (null == target || null == projector);
		}
		public bool IsSame(Transform _target) {
			return (target == _target);
		}
		public bool IsOn() {
			return on;
		}
	}
}
