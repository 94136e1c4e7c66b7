/*
 * Draws one row of the group list. SetData stores the Data and then refreshes the state panel, the
 * icons, the new marks, the amount bar and the select mark. Its buttons send the row's group id as
 * a click event. Events for a change of car or pet only refresh the select mark. Listeners added
 * in Awake are removed in OnDestroy, which is skipped when G.ED is already null.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public abstract class InvenGroupListItemBase : ScrollViewItemBase {
	/// <summary>
	/// Each state's value is its index into stateList: NoSelected 0, Selected 1. None (-1) is not a
	/// valid index, so state must be set before SetData runs.
	/// </summary>
	public enum State {
		None = -1,
		NoSelected,
		Selected,
	}
	
	[System.Serializable]
	public class Data : ScrollViewItemBase.DataBase {
		public int groupID;
		/// <summary>
		/// level is the number of owned units in the group, and maxLevel is the group's total unit
		/// count.
		/// </summary>
		public int level;
		public int maxLevel;
		public bool hasNew;

		public State state = State.None;

		public Data(int _dataID) : base(_dataID) {}
	}

	[SerializeField] private List<InvenGroupIconBase> iconList;
	[SerializeField] private List<GameObject> stateList;
	[SerializeField] private List<UIButton> buttonList;
	[SerializeField] private List<GameObject> newMarkList;

	[SerializeField] private GameObject has;
	[SerializeField] private GameObject noHas;
	[SerializeField] private UIProgressBar amountProgressBar;
	
	[SerializeField] protected List<GameObject> selectMarkList;

	protected Data realData;

	//=========================================================================================================
	//
	//										Mono Function
	//
	//=========================================================================================================
	void Awake () {
		for (int i = 0; i < buttonList.Count; i++) {
			EventDelegate.Set(buttonList[i].onClick, OnClickBtn);
		}

		G.ED.AddEventListener<EUIEvent> (SolvonorEventType.CHANGE_MY_SOLVONOR_ON_UI, OnChangeMySolvonorOnUI);
		G.ED.AddEventListener<EUIEvent> (SolvonorEventType.CHANGE_MY_PET_ON_UI, OnChangeMyPetOnUI);
	}

	void OnDestroy(){
		if (G.ED != null) {
			G.ED.RemoveEventListener<EUIEvent> (SolvonorEventType.CHANGE_MY_SOLVONOR_ON_UI, OnChangeMySolvonorOnUI);
			G.ED.RemoveEventListener<EUIEvent> (SolvonorEventType.CHANGE_MY_PET_ON_UI, OnChangeMyPetOnUI);
		}
	}


	//=========================================================================================================
	//
	//										Abstract Function
	//
	//=========================================================================================================
	protected abstract void SetSelectMark();

	//=========================================================================================================
	//
	//										Main Core Function
	//
	//=========================================================================================================
	public override void SetData(ScrollViewItemBase.DataBase _data) {
		base.SetData(_data);
		
		realData = _data as Data;
		
		SetState ();
		SetIcon ();
		SetNewMark ();
		SetAmount ();
		SetSelectMark ();
	}

	public void SetState(){
		for (int i = 0; i < stateList.Count; i++) {
			stateList[i].SetActive(false);
		}
		// For example, Selected activates stateList[1] and leaves all other panels off.
		stateList [(int)realData.state].SetActive(true);
	}

	public void SetAmount(){
		has.gameObject.SetActive (false);
		noHas.gameObject.SetActive (false);
		
		// A level of zero shows only the noHas object and leaves the bar untouched.
		if (0 < realData.level) {
			has.gameObject.SetActive (true);
			
			// The bar value is the unowned fraction. For example, level 3 of 4 gives 1 - 0.75 =
			// 0.25, and a full set gives 0. Because level > 0 here, maxLevel is at least 1
			// whenever both come from the same unit list.
			float percentage = 1f - ((float)realData.level / (float)realData.maxLevel);
			amountProgressBar.value = percentage;
		} else {
			noHas.gameObject.SetActive (true);
		}
	}
	
	public void SetNewMark(){
		for (int i = 0; i < newMarkList.Count; i++) {
			// Every mark follows the single hasNew flag.
			newMarkList[i].SetActive(realData.hasNew);
		}
	}

	public bool IsSame(int _gid){
		return realData.groupID == _gid;
	}


	//=========================================================================================================
	//
	//										Private Function
	//
	//=========================================================================================================
	void SetIcon(){
		for (int i = 0; i < iconList.Count; i++) {
			// Every icon receives the same group id.
			iconList[i].Set(realData.groupID);
		}
	}


	//=========================================================================================================
	//
	//										Event Handle Function
	//
	//=========================================================================================================
	void OnClickBtn() {
		// Sends this row's group id as a click event for the group list to handle.
		G.DispatchEvent<EUIEvent> (EventCreator.ClickGroupListItem(realData.groupID));
	}

	/// <summary>
	/// Both change events only refresh the select mark, which the subclass defines.
	/// </summary>
	void OnChangeMySolvonorOnUI(EUIEvent _e){
		SetSelectMark ();
	}

	void OnChangeMyPetOnUI(EUIEvent _e){
		SetSelectMark ();
	}
}
