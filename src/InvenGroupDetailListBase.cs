using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Detail grid for one collection: groups item sub data into rows of ITEM_SUB_NUM and tracks which
/// item has focus.
/// </summary>
public abstract class InvenGroupDetailListBase : ScrollViewBase {
	[SerializeField] private UIPanel clipAreaPanel;
	[SerializeField] private UIWidget clipAreaScaleRefTarget;
	[SerializeField] private int clipAreaDeltaScale;

	[Space(10)]
	[SerializeField] private GameObject scrollDownArrow;

	protected List<ScrollViewItemBase.DataBase> invenItemDatas;
	protected List<InvenGroupDetailItemSubBase.DataBase> invenItemSubDataList;
	protected PanelInvenBase inven;

	[Space(10)]
	[SerializeField] int itemVisualSize = 200;
	protected readonly int ITEM_SUB_NUM = 3;

	/// <summary>
	/// PID of the focused item; -1 until SetFocusData runs, so the first click on any item is never
	/// skipped.
	/// </summary>
	int focusPID = -1;

	//=========================================================================================================
	//
	//										Mono Function
	//
	//=========================================================================================================
	void Awake(){
		G.ED.AddEventListener<EUIEvent> (SolvonorEventType.CLICK_GROUP_DETAIL_LIST_ITEM, OnUIEvent_ClickGroupDetailListItem);

		G.ED.AddEventListener<EUIEvent> (SolvonorEventType.CHANGE_MY_SOLVONOR_ON_UI, OnUIEvent_ChangeMyCharacterOnUI);
		G.ED.AddEventListener<EUIEvent> (SolvonorEventType.CHANGE_MY_PET_ON_UI, OnUIEvent_ChangeMyCharacterOnUI);
	}
	
	void OnDestroy() {
		// G.ED can already be gone during teardown, so removal is skipped rather than risking a
		// null access.
		if (G.ED == null) {
			return;
		}
		
		G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CLICK_GROUP_DETAIL_LIST_ITEM, OnUIEvent_ClickGroupDetailListItem);
		
		G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CHANGE_MY_SOLVONOR_ON_UI, OnUIEvent_ChangeMyCharacterOnUI);
		G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CHANGE_MY_PET_ON_UI, OnUIEvent_ChangeMyCharacterOnUI);
	}

	//=========================================================================================================
	//
	//										Abstract Function
	//
	//=========================================================================================================
	protected abstract string GetItemPrefabPath();

	protected abstract InvenGroupDetailItemSubBase.DataBase CreateItemSubData(PanelInvenBase.DataBase invenData);


	//=========================================================================================================
	//
	//										Main Function
	//
	//=========================================================================================================
	// return -> 정렬할 때, 사용할 아이템 사이즈.
	protected override int GetItemVisualSize(){
		return itemVisualSize;
	}

	/// <summary>
	/// 그룹디테일리스트에서 PID에 해당하는 ID를 찾아 반환.
	/// </summary>
	/// <param name="pid"></param>
	/// <returns></returns>
	int GetDataID(int pid){
		int findIndex = invenItemDatas.FindIndex ((e) => {
			return (e as InvenGroupDetailListItem.Data).IsSubData(pid);
		});
		
		return invenItemDatas[findIndex].dataID;
	}
	
	public void Init(PanelInvenBase inven, int gid, int pid){
		// 이니셜라이즈
		this.inven = inven;

		// Clip area is resized just before items are created, so the scroll view lays out against
		// the adjusted height.
		onBeforeCreatingItems = () => {
			InitClipAreaScale();
		};

		SetInvenItemDatas (gid);
		// Rows must exist before GetDataID can find the target row, so SetInvenItemDatas has to
		// run first.
		InitWithSortToShowTarget (GetItemPrefabPath(), invenItemDatas, GetDataID(pid));
		SetFocusData (pid);
		SetScrollMark();
	}

	//<인벤토리 버그 42> 넘치게 스크롤 뷰 기본 사이즈를 설정해서, 지정된 사이즈로 조정하고 map 0 에서 사용자의 큐비알리스트가 보이지 않는 현상을 수정함.
	void InitClipAreaScale(){
		float scale = clipAreaScaleRefTarget.height + clipAreaDeltaScale;
		
		clipAreaPanel.baseClipRegion = new Vector4 (clipAreaPanel.baseClipRegion.x, clipAreaPanel.baseClipRegion.y, clipAreaPanel.baseClipRegion.z, scale);
	}

	/// <summary>
	/// 인보토리 아이템 데이타 셋팅.
	/// </summary>
	void SetInvenItemDatas(int gid){
		// 데이타 초기화.
		invenItemDatas = new List<ScrollViewItemBase.DataBase> ();

		// '나이스' 인벤에서 정보 가져오기.
		invenItemSubDataList = ConvertToItemSubDataList (inven.GetInvenDataList (gid));

		// 뷰모델 리스트 구성.
		int dataID = 0;
		// Works on a copy so removing from the front leaves invenItemSubDataList intact for focus
		// lookups.
		List<InvenGroupDetailItemSubBase.DataBase> tmpInvenSubDataList = new List<InvenGroupDetailItemSubBase.DataBase> (invenItemSubDataList);

		while (tmpInvenSubDataList.Count != 0) {
			// 한줄에 3개씩 뷰모델 생산.
			InvenGroupDetailListItem.Data invenItemData = new InvenGroupDetailListItem.Data(dataID++);
			invenItemData.subDataList = new List<InvenGroupDetailItemSubBase.DataBase> ();

			for(int i = 0; i < ITEM_SUB_NUM; i++){
				if(tmpInvenSubDataList.Count == 0){
					// 리스트에서 더이상 꺼낼것이 없는데도
					// N개를 앞에서 부터 채우지 못했을 수도 있다.
					break;
				}

				invenItemData.subDataList.Add(tmpInvenSubDataList[0]);
				tmpInvenSubDataList.RemoveAt(0);
			}

			// 뷰모델 리스트에 추가.
			invenItemDatas.Add(invenItemData);
		}
	}

	/// <summary>
	/// 포커스 설정.
	/// </summary>
	void SetFocus(){
		// UI 갱신.
		for (int i = 0; i < itemList.Count; i++) {
			(itemList [i] as InvenGroupDetailListItem).SetFocus ();
		}
	}
	
	/// <summary>
	/// Clears every focus flag, then sets exactly one. A pid not in the list gives index -1 and
	/// throws.
	/// </summary>
	void SetFocusData(int pid){
		for (int i = 0; i < invenItemSubDataList.Count; i++) {
			invenItemSubDataList[i].focus = false;
		}

		int findIndex = invenItemSubDataList.FindIndex ((e) => {
			return e.invenData.GetPID() == pid;
		});

		invenItemSubDataList [findIndex].focus = true;
		focusPID = pid;
	}

	/// <summary>
	/// 각 그룹의 첫번째 아이템을 찾아 포커스 함. (모두 미보유일 경우는 첫번 아이템(그룹아님)에 포커스 함.)
	/// </summary>
	void SetFocusDataOfFirstItemInGroup(){
		int findPID = -1;
		InvenGroupDetailListItem.Data data = null;

		for (int i = 0; i < invenItemDatas.Count; i++) {
			data = invenItemDatas[i] as InvenGroupDetailListItem.Data;
			findPID = data.FindFirstHasPid();
			
			if(findPID != -1){
				break;
			}
		}

		if (findPID == -1) {
			data = invenItemDatas[0] as InvenGroupDetailListItem.Data;
			findPID = data.GetFirstSubData().invenData.GetPID();
		}

		SetFocusData (findPID);
	}

	/// <summary>
	/// 데이터를 최신화하고, 각 그룹의 첫 데이터에 포커스. (큐비 알 상세리스트 전용!)
	/// </summary>
	/// <param name="gid">Gid.</param>
	public void SetWithFirstItemFocus(int gid){
		SetInvenItemDatas(gid);
		SetFocusDataOfFirstItemInGroup ();
		// Focus is set on the data before SetDataList, so the rebuilt views show the new focus.
		SetDataList (invenItemDatas, true);
		SetScrollMark();
	}

	/// <summary>
	/// 보상아이템에 포커스
	/// </summary>
	/// <param name="gid">Gid.</param>
	public void SetWithRewardItemFocus(int gid){
		SetInvenItemDatas(gid);

		int rewardPID = inven.GetRewardInvenData ().GetPID ();
		SetFocusData (rewardPID);
		SetDataList (invenItemDatas, true);
		SetScrollMark ();

		// 인벤 튜토리얼 버그297 다음 아이템이 위치 변경 된 상황에서, 포커스는 이전 아이템에 맞추어지는 버그 수정.
		SortToShowPerfectly (GetDataID (rewardPID));
	}

	/// <summary>
	/// 차 리스트 업데이트.
	/// </summary>
	public void UpdateNewMark(){
		for (int i = 0; i < itemList.Count; i++) {
			(itemList[i] as InvenGroupDetailListItem).SetNewMark();
		}
	}

	void SetScrollMark(){
		// Arrow shows only while some item lies outside the clip area, using a margin of 20.
		scrollDownArrow.SetActive (!IsAllItemInClipArea(20));
	}

	/// <summary>
	/// 서브데이타 리스트를 GID 별로 묶어서 반환.
	/// </summary>
	/// <returns>GID 별 서브데이타 리스트.</returns>
	/// <param name="itemSubDataList">Item sub data list.</param>
	protected Dictionary<int, List<InvenGroupDetailItemSubBase.DataBase>> SortItemSubDataListByGID(List<InvenGroupDetailItemSubBase.DataBase> itemSubDataList){
		int gid = -1;
		Dictionary<int, List<InvenGroupDetailItemSubBase.DataBase>> groupedDataList = new Dictionary<int, List<InvenGroupDetailItemSubBase.DataBase>> ();

		for (int i = 0; i < itemSubDataList.Count; i++) {
			gid = itemSubDataList[i].invenData.GetGID();

			if(!groupedDataList.ContainsKey(gid)){
				groupedDataList.Add(gid, new List<InvenGroupDetailItemSubBase.DataBase> ());
			}

			groupedDataList[gid].Add(itemSubDataList[i]);
		}

		return groupedDataList;
	}

	/// <summary>
	/// 이니셜라이즈를 위해 서브데이타를 우리가 사용하는 뷰모델 데이타리스트로 변환.
	/// </summary>
	/// <returns>The item sub data list.</returns>
	/// <param name="invenDataList">Inven data list.</param>
	protected List<InvenGroupDetailItemSubBase.DataBase> ConvertToItemSubDataList(List<PanelInvenBase.DataBase> invenDataList){
		List<InvenGroupDetailItemSubBase.DataBase> _itemSubDataList = new List<InvenGroupDetailItemSubBase.DataBase> ();

		for (int i = 0; i < invenDataList.Count; i++) {
			_itemSubDataList.Add(CreateItemSubData(invenDataList[i]));
		}

		return _itemSubDataList;
	}

	//=========================================================================================================
	//
	//										Event Handle Function
	//
	//=========================================================================================================
	void OnUIEvent_ClickGroupDetailListItem(EUIEvent e) {
		int pid = e.id;

		// Clicking the already focused item does nothing, which avoids dispatching the focus event
		// again.
		if (focusPID == pid) {
			return;
		}

		SetFocusData (pid);
		SetFocus ();
	}


	void OnUIEvent_ChangeMyCharacterOnUI(EUIEvent e){
		// Rebuilds views from the same data so owned and in-use states reflect the changed
		// character or pet.
		SetDataList(invenItemDatas, false);
	}
}
