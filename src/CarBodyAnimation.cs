/*
 * Drives a car body's legacy Animation component by crossfading clips named after the base and
 * extra animation enums. Update scales speed by Game.timeScale (zero while the game is paused)
 * each frame. When the watched clip stops, Update replays the base clip, or the current clip
 * through ForceLoop if locked. ForcePlay sets a lock that blocks Play and PlaySkill until Unlock.
 * Skill mode still records requested types but skips crossfades until StopSkill replays the base.
 * Init must run before any other call.
 */
using UnityEngine;
using System.Collections.Generic;

public class CarBodyAnimation : MonoBehaviour {
	private Transform compTransform;
	private Animation anim;

	private bool locked;
	private bool isSkill;
	private TYPE_CAR_BODY_BASE_ANIM baseAnimType = TYPE_CAR_BODY_BASE_ANIM.Pause;
	private TYPE_CAR_BODY_EXTRA_ANIM extraAnimType;

	// Animation-related variable
	private int speedN = 100;
	private float speedF = 1f;

	/// <summary>
	/// These hold the speed actually applied to the Animation (speedF times timeScale); the N forms
	/// are in hundredths and let redundant SetSpeed calls be skipped.
	/// </summary>
	private int welvanixSpeedN = 100;
	private float welvanixSpeedF = 1f;

	// Animation names
	private Dictionary<int, string> baseAnimNames;
	private Dictionary<int, string> extraAnimNames;

	public bool paused {
		get; protected set;
	}

	public void Init(Transform _transform) {
		compTransform = _transform;
		anim = compTransform.GetComponent<Animation>();

		baseAnimNames = new Dictionary<int, string>();
		// Only base enum values 1 to 3 get names, so Play or IsPlaying with any other base value
		// throws on the dictionary lookup.
		for (int i = 1; i <= 3; i++) {
			baseAnimNames[i] = ((TYPE_CAR_BODY_BASE_ANIM)i).ToString();
		}

		extraAnimNames = new Dictionary<int, string>();
		for (int i = 0; i <= 6; i++) {
			extraAnimNames[i] = ((TYPE_CAR_BODY_EXTRA_ANIM)i).ToString();
		}
	}

	public void SetSpeed(float _speed) {
		if (_speed <= 0f) {
			return;
		}

		// Speeds are compared in hundredths: 1.004 rounds to 100, which matches the default, so
		// the call is ignored.
		int nSpeed = Mathf.RoundToInt(_speed * 100);
		if (speedN == nSpeed) {
			return;
		}

		speedN = nSpeed;
		speedF = _speed;

		// Update recomputes the applied speed each frame, so this only takes effect sooner.
		welvanixSpeedF = speedF * Game.timeScale;
		welvanixSpeedN = Mathf.RoundToInt(welvanixSpeedF * 100);
		this.anim.SetSpeed(welvanixSpeedF);
	}

	#region Help methods

	public bool IsPlaying(TYPE_CAR_BODY_BASE_ANIM _type) {
		return anim.IsPlaying(baseAnimNames[(int)_type]);
	}

	public bool IsPlaying(TYPE_CAR_BODY_EXTRA_ANIM _type) {
		return anim.IsPlaying(extraAnimNames[(int)_type]);
	}

	#endregion



	#region Play

	public void Play(TYPE_CAR_BODY_BASE_ANIM _type) {
		if (locked) {
			return;
		}

		paused = false;
		baseAnimType = _type;

		// Starting a base clip clears the extra type, so Update goes back to watching the base
		// clip.
		extraAnimType = TYPE_CAR_BODY_EXTRA_ANIM.None;

		if (isSkill) {
			// Skill state에서는 비행 관련 애니메이션을 재생하지 않는다.
			return;
		}

		anim.CrossFade(baseAnimNames[(int)_type]);
	}
	
	// Extra에는 Looping이 있다.
	public void Play(TYPE_CAR_BODY_EXTRA_ANIM _type) {
		if (locked) {
			return;
		}

		paused = false;
		extraAnimType = _type;

		if (isSkill) {
			// Skill state에서는 비행 관련 애니메이션을 재생하지 않는다.
			return;
		}

		anim.CrossFade(extraAnimNames[(int)_type]);
	}

	public void Unlock() {
		locked = false;
	}

	public void ForcePlay(TYPE_CAR_BODY_BASE_ANIM _type, bool _unlock = false) {
		isSkill = false;

		Stop();
		Play(_type);
		// The lock is set after Play, because Play itself returns while locked.
		locked = !_unlock;
	}

	public void ForcePlay(TYPE_CAR_BODY_EXTRA_ANIM _type, bool _unlock = false) {
		isSkill = false;

		Stop();
		Play(_type);
		locked = !_unlock;
	}

	/// <summary>
	/// Unlocks briefly so the inner Play runs, replays whichever clip is current, then relocks.
	/// </summary>
	private void ForceLoop() {
		locked = false;

		Stop();
		if (extraAnimType == TYPE_CAR_BODY_EXTRA_ANIM.None) {
			Play(baseAnimType);
		} else {
			Play(extraAnimType);
		}
		locked = true;
	}




	#endregion


	#region Skill animation

	public void PlaySkill() {
		if (locked) {
			return;
		}
		
		isSkill = true;

		// Base and extra types stay unchanged here, so StopSkill can restore the right clip.
		anim.CrossFade(baseAnimNames[(int)TYPE_CAR_BODY_BASE_ANIM.Skill]);
	}
	
	public void StopSkill() {
		isSkill = false;

		// base로 보이는 것들은 항상 지금 상황에 맞는 animation을 유지하고 있어야 한다.
		PlayBaseAnim();
	}

	
	#endregion

	public void PlayBaseAnim() {
		// Base 에니메이션을 재생한다.
		Play(baseAnimType);
	}

	public void Stop() {
		this.paused = true;

		this.anim.Stop();
	}

	void Update() {
		// A paused game sets speed 0 without touching speedF, so animation resumes at its prior
		// speed.
		float currSpeed = Game.isPaused ? 0f : speedF * Game.timeScale;
		int nCurrSpeed = Mathf.RoundToInt(currSpeed * 100);
		if (welvanixSpeedN != nCurrSpeed) {
			welvanixSpeedN = nCurrSpeed;
			welvanixSpeedF = currSpeed;
			this.anim.SetSpeed(welvanixSpeedF);
		}
		
		if (paused) {
			return;
		}
		
		// When an unlocked extra clip ends, the base clip takes over, and that Play also resets
		// extraAnimType to None.
		if (extraAnimType == TYPE_CAR_BODY_EXTRA_ANIM.None) {
			// 기본 Animation이 정지했을 때는 기본 Animation을 재생한다.
			if (!IsPlaying(baseAnimType)) {
				if(locked) {
					ForceLoop();
				} else {
					Play(baseAnimType);
				}
			}
		} else if (!IsPlaying(extraAnimType)) {
			if(locked) {
				ForceLoop();
			} else {
				Play(baseAnimType);
			}
		}
	}
}
