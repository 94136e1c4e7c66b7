using System;
using UnityEngine;

public class CarHitStatus {
	[NonSerialized] public bool groundHit = false;
	[NonSerialized] public bool forwardHit = false;

	/// <summary>
	/// -1 means not blocked; 0 and above is how long the car has been blocked.
	/// </summary>
	protected float forwardHitTimePassed = -1f;

	
	public CarHitStatus() {
		Reset();
	}

	public void Reset() {
		groundHit = false;
		forwardHit = false;
		forwardHitTimePassed = -1f;
	}

	public void Update() {
		if (forwardHit) {
			if (forwardHitTimePassed < 0) {
				// -1f이면 비활성화시키고, 그 외의 수치는 지금까지 갇힌 시간을 의미
				forwardHitTimePassed = 0f;
			} else {
				forwardHitTimePassed += Game.deltaTime;
			}
		} else {
			forwardHitTimePassed = -1f;
		}
	}


	/// <summary>
	/// The car counts as stuck only after more than 2 seconds of continuous forward contact.
	/// </summary>
	public bool IsHitForward() {
		// 조금만 이동해도 차량 앞에 걸림
		return forwardHitTimePassed > 2f;
	}
}
