using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Scrolling list of collections with owned amount, new marks and prev/next navigation.
/// </summary>
public abstract class InvenGroupListBase : ScrollViewBase {
	[SerializeField] private UIButton btnPrev;
	[SerializeField] private UIButton btnNext;

	//여러개의 리스트에서 아이템 시상함은 사이즈가 일정하니 한번만 등록하자.
	[SerializeField] int itemVisualSize = 200;

	/// <summary>
	/// GID of the selected collection; -1 until Init.
	/// </summary>
	int curGID = -1;

	//=========================================================================================================
	//
	//										Abstract Function
	//
	//=========================================================================================================
	protected abstract List<ScrollViewItemBase.DataBase> GetItemDataList(int _selectedGID);
	protected abstract string GetItemPrefabPath();
	protected abstract RowCollection GetCollectionData(int _gid);
	protected abstract bool Has(int _pid);


	//=========================================================================================================
	//
	//										Public Function
	//
	//=========================================================================================================
	public void Init(int _selectedGID){
		curGID = _selectedGID;

		List<ScrollViewItemBase.DataBase> itemDataList = GetItemDataList(curGID);

		//선택되어진 Gid 에 대한 데이터 인덱스 찾기.
		int findIndex = itemDataList.FindIndex((ScrollViewItemBase.DataBase e) => {
			return (e as InvenGroupListItemBase.Data).groupID == curGID;
		});

		//찾은 아이템의 DataID
		int targetDataID = itemDataList[findIndex].dataID;

		//찾은 아이템의 DataID에 맞추어 모든 아이템이 잘보일수 있도록 위치를 내리거나 정렬함.
		InitWithSortToShowTarget (GetItemPrefabPath(), itemDataList, targetDataID);

		//Move 버튼들 이니셜라이징.
		InitMoveButtons ();
	}

	/// <summary>
	/// 큐비 알 리스트 표시 갱신.
	/// </summary>
	public void UpdateNewMark(){
		for (int i = 0; i < itemList.Count; i++) {
			(itemList [i] as InvenGroupListItemBase).SetNewMark ();
		}
	}

	public void UpdateAmount(){
		//선택되어진 그룹을 찾아 업데이트 시킴.
		InvenGroupListItemBase targetItem = itemList.Find ((ScrollViewItemBase e) => {
			return (e as InvenGroupListItemBase).IsSame(curGID);
		}) as InvenGroupListItemBase;

		targetItem.SetAmount ();
	}

	public InvenGroupListItemBase.Data GetData(int _gid){
		return itemDataList.Find ((ScrollViewItemBase.DataBase e) => {
			return (e as InvenGroupListItemBase.Data).groupID == _gid;
		}) as InvenGroupListItemBase.Data;
	}


	//=========================================================================================================
	//
	//										Private Function
	//
	//=========================================================================================================
	// return -> 정렬할 때, 사용할 아이템 사이즈.
	protected override int GetItemVisualSize(){
		return itemVisualSize;
	}

	// 보유한 레벨을 반환.
	protected int Getlevel(int _gid){
		RowCollection collectRow = GetCollectionData (_gid);

		int level = 0;
		int[] units = collectRow.units;
		for (int i = 0; i < units.Length; i++) {
			if(Has (units[i])){
				level += 1;
			}
		}

		return level;
	}

	// 레벨 최대 값 반환.
	protected int GetMaxLevel(int _gid){
		return GetCollectionData (_gid).units.Length;
	}
	
	void Awake(){
		G.ED.AddEventListener<EUIEvent> (SolvonorEventType.CLICK_GROUP_LIST_ITEM, OnClickGroupListItem);
	}
	
	void OnDestroy() {
		if (G.ED != null) {
			G.ED.RemoveEventListener<EUIEvent> (SolvonorEventType.CLICK_GROUP_LIST_ITEM, OnClickGroupListItem);
		}
	}

	/// <summary>
	/// 이전, 다음 버튼 초기화.
	/// </summary>
	void InitMoveButtons(){
		EventDelegate.Set (btnPrev.onClick, OnClick_Prev);
		EventDelegate.Set (btnNext.onClick, OnClick_Next);

		SetMoveButtonState ();
	}

	/// <summary>
	/// 이전, 다음버튼 보임 상태 셋팅.
	/// </summary>
	void SetMoveButtonState(){
		// off
		NGUITools.SetActive (btnPrev.gameObject, false);
		NGUITools.SetActive (btnNext.gameObject, false);

		// only on
		if (!IsFirstGroup (curGID)) {
			NGUITools.SetActive (btnPrev.gameObject, true);
		}
		if (!IsLastGroup (curGID)) {
			NGUITools.SetActive (btnNext.gameObject, true);
		}
	}

	// return -> 처음 그룹이 맞으면 true, 아님 false.
	bool IsFirstGroup(int _gid){
		return GetDataIndex (_gid) == 0;
	}

	// return -> 마지막 그룹이 맞으면 true, 아님 false.
	bool IsLastGroup(int _gid){
		return (itemDataList.Count - 1) == GetDataIndex (_gid);
	}

	int GetDataIndex(int _gid){
		int dataIndex = itemDataList.FindIndex ((ScrollViewItemBase.DataBase e) => {
			return (e as InvenGroupListItemBase.Data).groupID == _gid;
		});

		return dataIndex;
	}

	/// <summary>
	/// Button visibility keeps the index in range; calling it at the first or last group would
	/// throw.
	/// </summary>
	void OnClick_Prev() {
		int dataIndex = GetDataIndex (curGID) - 1;
		
		OnClick_Move (dataIndex);
	}

	void OnClick_Next() {
		int dataIndex = GetDataIndex (curGID) + 1;

		OnClick_Move (dataIndex);
	}

	void OnClick_Move(int _dataIndex){
		// target 데이터.
		InvenGroupListItemBase.Data targetItemData = itemDataList [_dataIndex] as InvenGroupListItemBase.Data; 
		
		int dataID = targetItemData.dataID;
		// Scrolls to the target first, then applies the same path as a direct click on it.
		SortToShowPerfectly (dataID);

		//포커싱될 곳의 그룹 아이디.
		int focusGID = targetItemData.groupID;
		
		//그룹 버튼 클릭 이벤트 호출.
		OnClickGroupListItem (focusGID);
	}

	/// <summary>
	/// 그룹 버튼 클릭.
	/// </summary>
	/// <param name="_gid"> Gid.</param>
	void OnClickGroupListItem(int _gid){
		// Marks exactly one data entry Selected and redraws every visible item.
		curGID = _gid;

		InvenGroupListItemBase.Data targetData;
		for (int i = 0; i < itemDataList.Count; i++) {
			targetData = itemDataList[i] as InvenGroupListItemBase.Data;

			if(curGID == targetData.groupID){
				targetData.state = InvenGroupListItemBase.State.Selected;
			}else{
				targetData.state = InvenGroupListItemBase.State.NoSelected;
			}
		}

		for (int i = 0; i < itemList.Count; i++) {
			(itemList[i] as InvenGroupListItemBase).SetState();
		}

		SetMoveButtonState();

		// Tells the detail view which collection was chosen.
		G.DispatchEvent<EUIEvent> (EventCreator.ClickGroupBtn(curGID));
	}
	void OnClickGroupListItem(EUIEvent _e) {
		OnClickGroupListItem (_e.id);
	}
}
