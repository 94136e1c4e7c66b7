/*
 * Plays a sound whenever a new item from a list lines up with a fixed hit target. After Play,
 * Update takes the first active item in list order that is within 0.1 units on x, 0.3 units on y,
 * or both, depending on which axes are checked. If that item differs from the last hit item, the
 * subclass's DispatchSoundEvent is called and the item becomes the new last hit.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class UIHitSoundPlayer : MonoBehaviour {
	[SerializeField]
	private Transform hitTarget;
	[SerializeField]
	private bool checkX;
	[SerializeField]
	private bool checkY;

	private bool play;
	private Transform hitItem;
	private List<Transform> itemList;

	public void Init(List<Transform> _itemList, Transform _hitItem) {
		itemList = _itemList;
		// The starting item counts as already hit, so it produces no sound.
		hitItem = _hitItem;
	}

	public void Play() {
		play = true;
	}

	private void Update() {
		if(!play) {
			return;
		}

		Transform _item = itemList.Find(e => {
			return IsInTarget(e.transform);	
		});

		// Frames with no aligned item keep the last hit, so the same item lining up again makes no
		// sound until another item has been hit.
		if(_item != null && hitItem != _item) {
			DispatchSoundEvent();
			hitItem = _item;
		}
	}

	private bool IsInTarget(Transform _item) {
		if(!_item.gameObject.activeSelf) {
			return false;
		}

		if(checkX && checkY) {
			return IsInTargetX(_item) && IsInTargetY(_item);
		} else if(checkX) {
			return IsInTargetX(_item);
		} else if(checkY) {
			return IsInTargetY(_item);
		}
		// With neither axis checked, no item ever matches.
		return false;
	}

	private bool IsInTargetX(Transform _item) {
		return Mathf.Abs(hitTarget.position.x - _item.position.x) < 0.1f;
	}

	private bool IsInTargetY(Transform _item) {
		return Mathf.Abs(hitTarget.position.y - _item.position.y) < 0.3f;
	}

	protected abstract void DispatchSoundEvent();
}
