/*
 * Draws one cell of a group detail row for a single inventory entry. SetData stores the entry and
 * then refreshes, in order, the state panel, the icon, the focus mark, the new mark and the reward
 * mark. SetIcon and SetRewardMark both read the state field that SetState has just written. Each
 * button sends this entry's PID as a click event. Subclasses supply the texture name and the asset
 * bundle.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class InvenGroupDetailItemSubBase : MonoBehaviour {
	/// <summary>
	/// The value of each state is its index into stateList and texList: Normal 0, Play 1, NoHave 2.
	/// GetState never returns None.
	/// </summary>
	enum State {
		None = -1,
		Normal,
		Play,
		NoHave
	}
	
	[Space(10)]
	[SerializeField] private List<UITexture> texList;
	[SerializeField] private List<GameObject> stateList;
	[SerializeField] private List<UIButton> buttonList;

	[Space(10)]
	[SerializeField] private GameObject focusMark;
	[SerializeField] private GameObject newMark;
	[SerializeField] private GameObject rewardMark;

	protected DataBase data;

	State state = State.None;

	//=========================================================================================================
	//
	//										Mono Function
	//
	//=========================================================================================================
	void Awake() {
		for (int i = 0; i < buttonList.Count; i++) {
			EventDelegate.Set(buttonList[i].onClick, OnClick_Btn);
		}
	}

	//=========================================================================================================
	//
	//										Abstract Function
	//
	//=========================================================================================================
	protected abstract string GetTextureName();
	
	protected abstract string GetAssetBundleName();


	//=========================================================================================================
	//
	//										Main Function
	//
	//=========================================================================================================
	State GetState(){
		State _state = State.None;

		// An owned entry is Play when IsPlaying is true and Normal otherwise. An entry that is not
		// owned is always NoHave.
		if (data.invenData.has) {
			if(data.invenData.IsPlaying()){
				_state = State.Play;
			}else{
				_state = State.Normal;
			}
		}else{
			_state = State.NoHave;
		}

		return _state;
	}

	bool IsReward(){
		return data.invenData.IsReward ();
	}

	public void SetData(DataBase data){
		this.data = data;
		
		// SetState must run first, because SetIcon and SetRewardMark read the state it sets.
		SetState ();
		SetIcon ();
		SetFocus ();
		SetNewMark ();

		SetRewardMark ();

		//<인벤 버그315> 보상 아이템 루틴에서 튜토리얼에 인벤토리를 재로딩 할필요가 있는데, 루틴의 시작을 인벤이 갱신되기전 아이콘 리스트 만큼으로 하드 코딩해서 달고, 실행시에만 튜토리얼 binding을 다시함.
		if (IsReward ()) {
			// The tag is only ever assigned here, when IsReward is true; this class never resets
			// it.
			this.tag = "InvenTuto1";
		}
	}
	
	void SetState(){
		for (int i = 0; i < stateList.Count; i++) {
			stateList[i].SetActive(false);
		}
		
		state = GetState();
		
		// For example, an unowned entry gives NoHave, so stateList[2] is the only panel left
		// active.
		stateList[(int)state].SetActive(true);
	}
	
	void SetIcon(){
		// The texture slot matches the active state panel, so the icon is drawn inside the visible
		// panel.
		ResourceAssetService.SetTexture(texList[(int)state], GetTextureName(), GetAssetBundleName());
	}
	
	/// <summary>
	/// 포커싱된 동작
	/// 1) 포커스 표시. 2) UI에 포커스 이벤트 뿌리기
	/// </summary>
	public void SetFocus(){
		// Inactive cells return early. Past that check, data is used without a null check, so
		// SetData must have run first.
		if (!gameObject.activeSelf) {
			return;
		}

		// 포커싱.
		NGUITools.SetActive(focusMark, data.focus);

		// 포커싱된 데이터에 대한 정보 변경을 뷰로 보냄.
		if (data.focus) {
			G.DispatchEvent<EUIEvent> (EventCreator.FocusGroupDetailListItem(data.invenData.GetPID()));
		}
	}
	
	public void SetNewMark(){
		if (!gameObject.activeSelf || data == null) {
			return;
		}
		
		newMark.SetActive (data.invenData.isNew);
	}

	void SetRewardMark(){
		if (rewardMark == null) {
			return;
		}

		// Hiding the mark first clears it when the cell is reused. It is shown again only for an
		// unowned reward entry.
		NGUITools.SetActive(rewardMark, false);

		if (state == State.NoHave && data.invenData.IsReward()) {
			NGUITools.SetActive(rewardMark, true);
		}
	}

	//=========================================================================================================
	//
	//										Event Handle Function
	//
	//=========================================================================================================
	void OnClick_Btn() {
		G.DispatchEvent<EUIEvent> (EventCreator.ClickGroupDetailListItem(data.invenData.GetPID ()));
	}

	/// <summary>
	/// Pairs one inventory entry with its focus flag. The owning list sets the flag before the data
	/// reaches SetData.
	/// </summary>
	public class DataBase {
		public PanelInvenBase.DataBase invenData;
		public bool focus;
	}
}
