using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Spreads a reward amount over at most actCount flying icons and reports once all of them have
/// landed.
/// </summary>
public class ItemRewardActControl : MonoBehaviour {

	[SerializeField]
	private int actCount = 10;					// Act 복제 수 
	[SerializeField]
	private float minDistToFirstTarget = 1f;	// 플레이어 위치에서 1차 목표 위치까지의 거리 MIN
	[SerializeField]
	private float maxDistToFirstTarget = 1f;	// 플레이어 위치에서 1차 목표 위치까지의 거리 MAX
	[SerializeField]
	private float minDurationFirstTarget = 1f;	// 플레이어 위치에서 1차 목표 위치까지의 걸리는 시간 MIN
	[SerializeField]
	private float maxDurationFirstTarget = 1f;	// 플레이어 위치에서 1차 목표 위치까지의 걸리는 시간 MAX
	[SerializeField]
	private float durationFinalTarget = 1f;		// 1차 목표 타입에서 2차 목표 타입까지 걸리는 시간
	[SerializeField]
	private float finalStartDelay = 0.5f;		// 1차 타겟에 도달 한 뒤 2차 타겟을 향해 움직이기까지의 딜레이

	private int actItemCount;
	private int itemCount;

	private TYPE_REWARD rewardType;
	private List<ItemRewardAct> actList;

	private Action onEnd = () => {};	//  Act가 전부 끝났을 때

	public void Play(TYPE_REWARD _rewardType, int _itemCount, Vector3 _finalTargetPos, Action _onEnd){
		this.rewardType = _rewardType;
		this.itemCount = _itemCount;
		this.onEnd = _onEnd;
		this.actItemCount = this.GetActItemCount (_itemCount);
		if (this.actItemCount == 0) {
			this.HideAll ();
			this.actItemCount = 1;
			this.OnEnd_ItemRewardAct ();
			return;
		}
		this.Act (_rewardType, _finalTargetPos);
	}

	void Awake(){
		this.InitActs_Temp ();
	}

	/// <summary>
	/// The pool is built once in Awake from a resource prefab; Play reuses it and never creates
	/// more.
	/// </summary>
	private void InitActs_Temp(){
		this.actList = new List<ItemRewardAct> ();

		GameObject actSample = ResourceAssetService.Load<GameObject> ("LobbyKit/UI/ItemRewardAct");

		ItemRewardAct act = null;
		for (int i = 0; i < actCount; ++i) {
			act = ResourceAssetService.Instantiate(actSample).GetComponent<ItemRewardAct> ();
			act.transform.parent = this.transform;
			act.transform.localPosition = Vector3.zero;
			act.transform.localScale = Vector3.one;

			actList.Add (act);
		}
		this.HideAll ();
	}

	/// <summary>
	/// 생성될 Act 당 표시할 아이템 수를 리스트로 반환한다.
	/// example: Act의 수가 4개이고, itemCount가 23개일 때, 숫자 { 5, 5, 5, 8 } 리스트를 반환한다.
	/// </summary>
	/// <returns>The item count per act list.</returns>
	private List<int> GetItemCountPerActList(){
		List<int> list = new List<int> ();

		int perActItemCount = this.itemCount / this.actItemCount; 
		for (int i = 0; i < actItemCount; ++i) {
			if (i == (actItemCount - 1)) {
				int countRemained = this.itemCount - ((actItemCount - 1) * perActItemCount);
				list.Add (countRemained);
			} else {
				list.Add (perActItemCount);
			}
		}
		return list;
	}

	/// <summary>
	/// Each icon gets a random unit direction; its first target lies between min and max distance
	/// along that direction, flattened to z = 0.
	/// </summary>
	private void Act(TYPE_REWARD _rewardType, Vector3 _finalTargetPos){
		this.HideAll ();

		Vector3 firstTargetPos = Vector3.zero;
		float firstDuration = 0f;
		Vector3 finalTargetPos = Vector3.zero;

		List<int> itemCountPerAct = GetItemCountPerActList ();
		Vector3 position = this.transform.position;
		for (int i = 0; i < actItemCount; ++i) {
			finalTargetPos = UnityEngine.Random.insideUnitCircle.normalized;
			firstTargetPos = position + (finalTargetPos * UnityEngine.Random.Range (this.minDistToFirstTarget, this.maxDistToFirstTarget));
			firstTargetPos.z = 0;
			firstDuration = UnityEngine.Random.Range (this.minDurationFirstTarget, this.maxDurationFirstTarget);
			NGUITools.SetActive (actList [i].gameObject, true);
			actList [i].Init (
				itemCountPerAct[i],
				_rewardType, 
				firstTargetPos, firstDuration, 
				_finalTargetPos, this.durationFinalTarget, this.finalStartDelay, 
				this.OnEnd_ItemRewardAct);
		}
	}

	/// <summary>
	/// Counts down the acts still flying; the completion event and onEnd fire once, when the last
	/// act lands.
	/// </summary>
	private void OnEnd_ItemRewardAct(){
		this.actItemCount--;
		if (this.actItemCount == 0) {
			if(rewardType ==TYPE_REWARD.cube){
				G.DispatchEvent (EventCreator.EndSkillRewardActGem ());
			}else if(rewardType == TYPE_REWARD.coin){
				G.DispatchEvent (EventCreator.EndSkillRewardActCoin ());
			}
			this.onEnd ();
		}
	}

	private void HideAll(){
		for (int i = 0; i < actList.Count; ++i) {
			NGUITools.SetActive(actList[i].gameObject, false);
		}
	}

	/// <summary>
	/// Uses no more acts than there are items, so each act carries at least one.
	/// </summary>
	private int GetActItemCount(int _itemCount){
		if (_itemCount < this.actList.Count) {
			return _itemCount;
		}
		return this.actList.Count;
	}

	void Update(){
		if (Input.GetKeyDown (KeyCode.Alpha1)) {
			this.Play (TYPE_REWARD.coin, this.actList.Count, Vector3.zero, () => { });
		}
	}
}
