using UnityEngine;

public class CarHelper {
	private MovingBlock currMovingFloor;
	private Vector3 bodyOffset = Vector3.zero;
	private Vector3[] sidePositions = new Vector3[] { Vector3.zero, Vector3.zero };

	/// <summary>
	/// The trail base is parented to the car, lifted to the body's centre y, and moved half a
	/// length toward the facing direction from ToDirIndex (0 forward, 1 right, 2 back, 3 left).
	/// </summary>
	public Transform CreateTrailBase(Transform _car, CarBounds _bounds) {
		// 차의 Min y와 y 좌표가 일치하고, z가 Max z와 일치하는 Transform을 생성한다.
		GameObject go = new GameObject();
		Transform trTrailBase = go.transform;
		trTrailBase.name = "GUIDE_TRAIL";
		trTrailBase.position = _car.position;
		trTrailBase.parent = _car;

		// Car의 가장 아래, Body의 y
		trTrailBase.AddPositionY(_bounds.centerY);

		switch (_car.rotation.ToDirIndex()) {
		case 0:
			// 전방
			trTrailBase.AddPositionZ(_bounds.halfLength);
			break;

		case 2:
			// 후방
			trTrailBase.AddPositionZ(-_bounds.halfLength);
			break;

		case 1:
			// 오른방향
			trTrailBase.AddPositionX(_bounds.halfLength);
			break;

		case 3:
			// 왼방향
			trTrailBase.AddPositionX(-_bounds.halfLength);
			break;
		}

		return trTrailBase;
	}

	// MovingFloor의 판정
	public void FindMovingFloor(TrackManager _mgrTrack, Transform _car, Vector3 _pos, bool _useXAxis, bool _isGrounded, float _halfWidth) {
		// Ground를 실제로 Hit하지는 않았지만, position정보를 활용해서 발판에 올라서 있는지는 확인해본다.
		// 왼쪽 발판을 마주하기 때문에 카에 빠진 발판을 밟고 올라서서 이동하는 경우가 있어서는 안된다.
		// X 축으로 이동중인 Car라면 좌우로 Offset을 둔다. Z축이면 Car Z축 방향으로 좌우 Offset을 진행한다.
		if (_useXAxis) {
			// Two probe points sit half the car's width to each side of the centre, across the
			// axis of travel, so a floor under either edge counts.
			bodyOffset.x = _halfWidth;
			bodyOffset.z = 0f;
		} else {
			bodyOffset.x = 0f;
			bodyOffset.z = _halfWidth;
		}
		
		this.sidePositions [0] = _pos - bodyOffset;
		this.sidePositions [1] = _pos + bodyOffset;
		MovingBlock mb = _mgrTrack.GetMovingFloor (_car, _isGrounded, this.sidePositions);
		if (mb == null) {
			RemoveMovingFloor (_car);
		} else if (mb != currMovingFloor) {
			RemoveMovingFloor (_car);
			
			currMovingFloor = mb;
			currMovingFloor.SetPlatformTarget(_car, true);
		}
	}
	
	public void RemoveMovingFloor(Transform _car) {
		if (currMovingFloor != null) {
			currMovingFloor.SetPlatformTarget (_car, false);
		}
		// Always cleared, so calling this again is harmless.
		currMovingFloor = null;
	}
}
