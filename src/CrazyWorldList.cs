/*
 * Drives a horizontal scroll list of crazy-world chapters. Init builds one data entry per chapter
 * in G.LOBBY_CRA.crazyList, adds a trailing not-ready entry, and hands them to the ScrollViewBase
 * Init with the index of the requested chapter. OnFocusItem is installed as the base's onFocusItem
 * callback. It records the focused data and chapter IDs, then updates the focus visuals, the
 * prev/next buttons and the navigation dots, and starts the drag sound the first time. Click
 * events arrive through G.ED listeners added in Awake: clicking the focused item opens its
 * chapter, and clicking any other item only centers it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CrazyWorldList : ScrollViewBase
{
	
	[SerializeField]
	private AudioSource itemSelectSfx;
	[SerializeField]
	private ChapterDragSoundPlayer dragSoundPlayer;
	[SerializeField]
	private UIButton btnPrev;
	[SerializeField]
	private UIButton btnNext;
	[SerializeField]
	private GameObject dragPanel;
	[SerializeField]
	private FocusStageNavigation focusNavi;
	
	private PanelCrazyWorld panelCrazyWorld;
	
	/// <summary>
	/// -1 matches no dataID, since GetItemDataList assigns IDs from 0 upward, so the first
	/// OnFocusItem call never returns early.
	/// </summary>
	private int curFocusDataID = -1;
	private int curFocusChapterID = -1;
	
	/// <summary>
	/// Set on first focus so the drag sound player is initialised once, with the items that exist
	/// at that moment.
	/// </summary>
	private bool initDragSoundPlayer = false;
	
	private Coroutine dragPanelActiveCoroutine;
	
	
	
	public void Init(PanelCrazyWorld _panelCrazyWorld, int _chapterID)
	{
		panelCrazyWorld = _panelCrazyWorld;
		
		var itemDataList = GetItemDataList();
		focusNavi.Init(itemDataList.Count);
		// FindIndex gives -1 when _chapterID is not in the list.
		var startDataIdx = GetDataIndex(itemDataList, _chapterID);
		
		// Installed before the base Init runs, so the callback is already in place for any focus
		// that setup causes.
		onFocusItem = OnFocusItem;
		Init("Scene/PanelItems/ItemCrazyWorld", itemDataList, startDataIdx, true);
	}
	
	
	private void Awake()
	{		
		// Listeners added here are removed in OnDestroy, which first checks that G.ED still exists
		// at teardown.
		G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CLICK_CRAZY_WORLD_ITEM, OnClickCrazyWorldItem);
		G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CLICK_CRAZY_WORLD_ITEM_LOCK, OnClickCrazyWorldItemLock);
		
		EventDelegate.Set(btnPrev.onClick, OnClick_Prev);
		EventDelegate.Set(btnNext.onClick, OnClick_Next);
	}
	
	private void OnDestroy()
	{
		if(null != G.ED)
		{
			G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CLICK_CRAZY_WORLD_ITEM, OnClickCrazyWorldItem);
			G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CLICK_CRAZY_WORLD_ITEM_LOCK, OnClickCrazyWorldItemLock);
		}
	}
	
	/// <summary>
	/// Maps a chapter ID to its list position. The cast relies on every entry being
	/// ItemCrazyWorld.Data, as GetItemDataList builds them.
	/// </summary>
	private int GetDataIndex(List<ScrollViewItemBase.DataBase> _itemDataList, int _chapterID)
	{
		return _itemDataList.FindIndex(
			(ScrollViewItemBase.DataBase e) =>
			{
				return (e as ItemCrazyWorld.Data).chapterID == _chapterID;
			}
		);
	}
	
	/// <summary>
	/// For a list built by GetItemDataList the dataID equals the index, so dataID 3 gives index 3.
	/// An absent ID gives -1.
	/// </summary>
	private int GetDataIndex(int _dataID)
	{
		return itemDataList.FindIndex(
			(ScrollViewItemBase.DataBase e) =>
			{
				return e.dataID == _dataID;
			}
		);
	}	
	
	/// <summary>
	/// Searches the live item objects rather than the data. It returns null when no item shows
	/// _dataID.
	/// </summary>
	private ItemCrazyWorld GetItem(int _dataID)
	{
		return itemList.Find(
			(ScrollViewItemBase e) =>
			{
				return e.GetDataID() == _dataID;
			}
		) 
		as ItemCrazyWorld;
	}
	
	/// <summary>
	/// With three chapters the entries get dataIDs 0, 1 and 2, and the not-ready entry gets 3, so
	/// the not-ready entry is always last. An empty crazyList still yields that single entry.
	/// </summary>
	private List<ScrollViewItemBase.DataBase> GetItemDataList()
	{		
		var result = new List<ScrollViewItemBase.DataBase>();
		for(int i = 0; i < G.LOBBY_CRA.crazyList.Count; ++i)
		{
			int chapterID = G.LOBBY_CRA.crazyList[i];
			
			var data = new ItemCrazyWorld.Data(i);
			data.chapterName = Singleton<TableCrazy>.instance.GetChapterInfo(chapterID).name;
			data.chapterID = chapterID;
			data.state = G.LOBBY_CRA.GetState(chapterID);
			
			result.Add(data);
		}
		
		var notReadyData = new ItemCrazyWorld.Data(G.LOBBY_CRA.crazyList.Count);
		notReadyData.notReady = true;
		result.Add(notReadyData);
		
		return result;
	}
	
	/// <summary>
	/// Only transforms of items that exist now are passed to the sound player.
	/// </summary>
	private void InitDragSoundPlyer(Transform _focusItem)
	{
		initDragSoundPlayer = true;
		
		List<Transform> items = new List<Transform>();
		
		for(int i = 0; i < itemList.Count; ++i)
		{
			items.Add(itemList[i].transform);
		}
		
		dragSoundPlayer.Init(items, _focusItem);
		dragSoundPlayer.Play();
	}
	
	/// <summary>
	/// Both buttons are hidden first and then re-shown by position. With four entries, index 0
	/// shows only next and index 3 shows only prev. An unknown ID gives -1, which shows only next.
	/// </summary>
	private void SetMoveBtnState(int _focusDataID)
	{
		btnPrev.gameObject.SetActive(false);
		btnNext.gameObject.SetActive(false);
		
		var currFocusDataIdx = GetDataIndex(_focusDataID);
		
		if(0 < currFocusDataIdx)
		{
			btnPrev.gameObject.SetActive(true);
		}
		
		if(currFocusDataIdx < itemDataList.Count - 1)
		{
			btnNext.gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// Turns the drag panel off for _duration seconds. A new call cancels the pending reactivation,
	/// so the panel comes back only after the latest delay.
	/// </summary>
	private void PreventRecenter(float _duration)
	{
		dragPanel.SetActive(false);
		
		if(null != dragPanelActiveCoroutine)
		{
			StopCoroutine(dragPanelActiveCoroutine);
		}
		
		dragPanelActiveCoroutine = 
			StartCoroutine(
				DoAfterDelay(
					_duration,
					() =>
					{ dragPanel.SetActive(true); }
				)
			);
	}
	
	private void OnFocusItem(ScrollViewItemBase _item)
	{
		// Refocusing the same item is ignored, so the focus tweens don't restart.
		if(curFocusDataID == _item.GetDataID())
		{
			return;
		}
		
		// pre.
		for(int i = 0; i < itemList.Count; ++i)
		{
			(itemList[i] as ItemCrazyWorld).SetFocus(false);
		}
		
		// cur.
		var item = _item as ItemCrazyWorld;
		
		curFocusDataID = item.GetDataID();
		curFocusChapterID = item.GetChapterID();
		
		item.SetFocus(true);
		
		SetMoveBtnState(curFocusDataID);
		
		// The navigation dots take the data index, not the dataID.
		focusNavi.SetFocus(GetDataIndex(curFocusDataID));
		
		if(false == initDragSoundPlayer)
		{
			InitDragSoundPlyer(_item.transform);
		}
	}
	
	private void OnClickCrazyWorldItem(EUIEvent _e)
	{
		// The id is the card's dataID, as dispatched by ItemCrazyWorld.OnClick.
		int clickItemID = _e.id;
		
		// Go to chapter.
		if(curFocusDataID == clickItemID)
		{	
			// Blocks input while the select tween plays. The block is lifted in the tween's finish
			// callback, right after the chapter opens.
			PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.normal);
			
			itemSelectSfx.Play();
			
			var item = GetItem(clickItemID);
			
			item.PlayAct_Select(() =>
			{
				// curFocusChapterID is read when the tween ends, not at click time.
				panelCrazyWorld.GoToChapter(curFocusChapterID);
				PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);
			}
			);
		}
		
		else
		{
			CenterOn(clickItemID);
		}
	}
	
	private void OnClickCrazyWorldItemLock(EUIEvent _e)
	{
		int clickItemID = _e.id;
		
		// Locked and not-ready cards never open a chapter; clicking one only centers it.
		if(curFocusDataID == clickItemID)
		{	
			return;
		}
		
		CenterOn(clickItemID);
	}
	
	private void OnClick_Prev()
	{
		// Hides the drag panel for 0.3 s while the list recenters on the button's target.
		PreventRecenter(0.3f);
		
		// Despite its name this is an index. It stays at 0 or above only because prev is hidden at
		// index 0.
		var prevDataID = GetDataIndex(curFocusDataID) - 1;
		var prevDataDataID = itemDataList[prevDataID].dataID;
		
		// Buttons are set for the target at once, before the centering finishes.
		SetMoveBtnState(prevDataDataID);
		
		CenterOn(prevDataDataID);
	}
	
	private void OnClick_Next()
	{
		PreventRecenter(0.3f);
		
		// This is an index too. It stays in range because next is hidden at the last index.
		var nextDataID = GetDataIndex(curFocusDataID) + 1;
		var nextDataDataID = itemDataList[nextDataID].dataID;

		SetMoveBtnState(nextDataDataID);
		
		CenterOn(nextDataDataID);
	}
		
	/// <summary>
	/// Runs _do once after _delay seconds of scaled time. Stopping the coroutine skips _do.
	/// </summary>
	private IEnumerator DoAfterDelay(float _delay, System.Action _do)
	{
		yield return new WaitForSeconds(_delay);
		_do();
	}
}
