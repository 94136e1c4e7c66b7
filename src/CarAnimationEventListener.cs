/*
 * Receives animation sound events for a car and turns them into events dispatched through G.ED,
 * but only while the car is an actor. Footstep types must also pass ground and state checks first.
 * Awake pools each prefab in eventSoundList twice and indexes it by GameObject name for
 * PlaySoundByName, which hands the prefab to SoundManager. Init must supply the CarControl first,
 * because PlaySound returns early while it is null.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 차 애니메이션 사운드를 처리합니다.
/// </summary>
public class CarAnimationEventListener : AniEventListenerBase {
	public GameObject[] eventSoundList;
	
	private Dictionary<string, GameObject> sounds = new Dictionary<string, GameObject> ();
	private CarControl ctlCar;

	public void Init(CarControl _ctlCar) {
		ctlCar = _ctlCar;
	}
	
	protected override void Awake () {
		base.Awake ();
		int num = eventSoundList.Length;
		for (int i = 0; i < num; i++) {
			string name = eventSoundList [i].name;
			eventSoundList [i].CreatePool (2);
			// Dictionary.Add throws on a duplicate key, so every prefab in eventSoundList needs a
			// distinct name.
			sounds.Add (name, eventSoundList [i]);
		}
	}
	
	private void PlaySoundByName(string _soundName) {
		if (!sounds.ContainsKey (_soundName)) {
			Debug.LogError (string.Format ("There is no sound: {0}", _soundName));
			return;
		}
		
		SingletonMB<SoundManager>.instance.PlaySound (sounds [_soundName]);
	}

	private void PlaySound(ANI_SOUND_TYPE _aniSoundType) {
		if (ctlCar == null || !ctlCar.isActor) {
			return;
		}

		if (_aniSoundType == ANI_SOUND_TYPE.FootStep) {
			if (CanPlayFootSound()) {
				G.ED.DispatchEvent(EventCreator.FootStepAniSoundEvent());
			}
		} else if (_aniSoundType == ANI_SOUND_TYPE.FootStep_L) {
			if (CanPlayFootSound()) {
				G.ED.DispatchEvent(EventCreator.FootStepLeftAniSoundEvent());
			}
		} else if (_aniSoundType == ANI_SOUND_TYPE.FootStep_R) {
			if (CanPlayFootSound()) {
				G.ED.DispatchEvent(EventCreator.FootStepRightAniSoundEvent());
			}
		} else {
			G.ED.DispatchEvent (EventCreator.AniSoundEvent (_aniSoundType));
		}
	}

	private bool CanPlayFootSound() {
		// 순간이동 중에는 재생하지 않음
		if (ctlCar.ctlParam.teleport.active) {
			return false;
		}
		
		if (ctlCar.ctlParam.jump.active) {
			return false;
		}
		
		// A footstep plays if the car hits ground or is located on a slope; being off the ground
		// and off a slope suppresses it.
		if (!ctlCar.hitStatus.groundHit && !ctlCar.ctlParam.slope.isLocated) {
			return false;
		}
		
		return true;
	}
}
