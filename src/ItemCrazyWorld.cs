/*
 * Displays one chapter card in the crazy-world list. SetData clears the card and then shows one of
 * two things: the not-ready placeholder, or the chapter's map texture with name, clear or lock
 * marks and an unlock condition chosen by state. The owning list calls SetFocus to toggle the
 * focus tweens and the current-chapter mark, and PlayAct_Select to run the click tween before a
 * chapter opens. OnClick dispatches a lock event for locked or not-ready cards and a normal click
 * event otherwise, both carrying the dataID. MoveVisual shifts the BoxCollider center along with
 * the visuals.
 */
using UnityEngine;

public class ItemCrazyWorld : ScrollViewItemBase
{	
	/// <summary>
	/// notReady marks the trailing placeholder entry; its chapter fields keep their defaults.
	/// </summary>
	public class Data : DataBase
	{
		public string chapterName = string.Empty;
		public CrazyChapterState state = CrazyChapterState.None;
		public int chapterID = 0;
		public bool notReady = false;
		
		public Data(int _dataID) : base(_dataID)
		{}
	}
	
	[SerializeField]
	private GameObject ready;
	
	[SerializeField]
	private GameObject condition;
	[SerializeField]
	private UILabel lblCondition;
	
	[SerializeField]
	private GameObject curChapterMarkWhenFocus;
	[SerializeField]
	private GameObject curChapterMarkWhenFocusOut;
	
	[SerializeField]
	private Transform pivot;
	[SerializeField]
	private UITexture textureMap;
	[SerializeField]
	private GameObject nameObj;
	[SerializeField]
	private UILabel nameLabel;
	[SerializeField]
	private GameObject clearObj;
	[SerializeField]
	private GameObject lockObj;
	
	[SerializeField]
	private GameObject focusObj;
	[SerializeField]
	private TweenScale tweenScaleForFocus;
	[SerializeField]
	private TweenAlpha tweenAlphaForFocus;
	
	[SerializeField]
	private TweenScale tweenScaleClick;
	
	[SerializeField]
	private GameObject notReady;
	[SerializeField]
	private GameObject chapterNotReady;
	[SerializeField]
	private Transform pivotNotReady;
	
	[SerializeField]
	private GameObject vfxSelect;
	
	/// <summary>
	/// Typed copy of the data from the last SetData. Every other method reads it, so SetData must
	/// run first.
	/// </summary>
	private Data realData;
	
	string conditionDescBase = string.Empty;

	/// <summary>
	/// Captured once in Awake. MoveVisual offsets from it, so shifts replace each other rather than
	/// add up.
	/// </summary>
	Vector3 colliderOriginCenter = Vector3.zero;
	BoxCollider coll;

	
	public override void SetData(DataBase _data)
	{
		base.SetData(_data);
		
		// Hides the name, clear, lock and condition objects, so marks from earlier data don't
		// remain.
		Reset();
		
		realData = _data as Data;
		
		ready.SetActive(false);
		notReady.SetActive(false);
		chapterNotReady.SetActive(false);
		
		// Not-ready cards return early, with no texture, name or current-chapter mark set.
		if(true == realData.notReady)
		{
			notReady.SetActive(true);
			
			lockObj.SetActive(false);
			chapterNotReady.SetActive(true);
			
			return;
		}
		
		ready.SetActive(true);
		
		ResourceAssetService.SetTexture(
			textureMap,
			PrefabUtil.GetCrazyWorldImg(realData.chapterID),
			"lobbykit/crazy"
		);
		
		// None or any other state shows the texture but no name, and the texture keeps its
		// previous tint.
		switch(realData.state)
		{
			case CrazyChapterState.Clear:  
			{
				SetChapterName();
				SetClear();
				
				textureMap.color = Color.white;
			}
			break;
			case CrazyChapterState.Play:
			{
				SetChapterName();
				textureMap.color = Color.white;
			}
			break;
			case CrazyChapterState.Lock:  
			{
				SetChapterName();
				SetLock();				
				SetCondition();
				
				// A black tint hides the locked chapter's map.
				textureMap.color = Color.black;
			}
			break;
		}
		
		SetCurChapter();
	}
	
	public override Transform GetScaleTarget()
	{	
		// The not-ready card uses its own pivot as the scale target.
		if(true == realData.notReady)
		{
			return pivotNotReady;
		}
		
		return pivot;
	}
	
	public void SetFocus(bool _focus)
	{
		NGUITools.SetActive(focusObj, _focus);
		
		if(true == _focus)
		{	
			tweenScaleForFocus.ResetToBeginning();
			tweenScaleForFocus.PlayForward();
			
			tweenAlphaForFocus.ResetToBeginning();
			tweenAlphaForFocus.PlayForward();
		}
		
		// The out-of-focus mark shows only on the current chapter while it is unfocused;
		// SetCurChapter sets the focused mark.
		curChapterMarkWhenFocusOut.SetActive(!_focus && IsCurChapter());		
	}
	
	public void PlayAct_Select(System.Action _onEnd)
	{
		// SetOnFinished replaces any earlier finish callbacks, so each select runs only the latest
		// _onEnd.
		tweenScaleClick.SetOnFinished(
			() =>
			{
				_onEnd();
			}
		);
		
		tweenScaleClick.ResetToBeginning();
		tweenScaleClick.PlayForward();
		
		vfxSelect.SetActive(true);
	}
	
	public int GetChapterID()
	{
		return realData.chapterID;
	}
	
	protected override void MoveVisual(float _moveX)
	{
		base.MoveVisual(_moveX);

		// E.g. an origin center x of 0.5 with _moveX 2 gives 2.5, while y and z stay at the origin
		// values.
		float _centerXpos = colliderOriginCenter.x + _moveX;

		coll.center = new Vector3(_centerXpos, colliderOriginCenter.y, colliderOriginCenter.z);

	}

	void Awake()
	{
		conditionDescBase = Localization2.Get("@AD_0160");
		curChapterMarkWhenFocus.gameObject.SetActive(false);
		curChapterMarkWhenFocusOut.gameObject.SetActive(false);
		
		// Kept off until PlayAct_Select starts the click tween.
		tweenScaleClick.enabled = false;
		
		// Needs a BoxCollider on this object; MoveVisual uses it.
		coll =this.GetComponent<BoxCollider>();
		colliderOriginCenter = coll.center;
	}
	
	private void OnDestroy()
	{}
	
	private void Reset()
	{
		nameObj.SetActive(false);
		clearObj.SetActive(false);
		lockObj.SetActive(false);
		
		condition.SetActive(false);
	}
	
	private void SetChapterName()
	{
		nameObj.SetActive(true);
		nameLabel.text = realData.chapterName;
		
	}
	
	private void SetClear()
	{
		clearObj.SetActive(true);
	}
	
	private void SetLock()
	{
		lockObj.SetActive(true);
	}
	
	private void SetCondition()
	{
		condition.SetActive(true);
		
		var unlockParam = Singleton<TableCrazy>.instance.GetChapterInfo(realData.chapterID).unlockParam;
		
		// conditionDescBase has a {0} slot, and the unlock parameter is wrapped in NGUI colour
		// markup before it goes there.
		var conditionText = string.Format(conditionDescBase, "[F3E52C]" + unlockParam + "[-]");
		
		lblCondition.text = conditionText;
	}
	
	private void SetCurChapter()
	{
		NGUITools.SetActive(curChapterMarkWhenFocus, IsCurChapter());
	}
	
	bool IsCurChapter()
	{
		// Compares against G.LOBBY_CRA.id at call time, so the marks reflect its value when
		// SetData or SetFocus last ran.
		return realData.chapterID == G.LOBBY_CRA.id;
	}
	
	private void OnClick()
	{
		// Locked and not-ready cards share the lock event, which the list handles by centering
		// only.
		if(CrazyChapterState.Lock == realData.state || true == realData.notReady)
		{
			G.DispatchEvent(EventCreator.ClickCrazyWorldItemLock(realData.dataID));
		}
		else
		{
			G.DispatchEvent(EventCreator.ClickCrazyWorldItem(realData.dataID));
		}
	}
}
