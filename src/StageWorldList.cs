/*
 * Horizontal scroll list of adventure chapters built from ItemStageWorld. Init makes one entry per
 * chapter up to chapterLimit plus a trailing not-ready placeholder, and centers on G.chapterId.
 * The base class's focus callback updates item focus, the prev/next buttons, the navigation
 * indicator and the one-time drag sound setup. Item clicks arrive as events: an unfocused item is
 * centered, and a second click on the focused open item plays its select act and then asks
 * panelStageWorld to enter the chapter. Listeners added in Awake are removed in OnDestroy.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using DataBase = ScrollViewItemBase.DataBase;

public class StageWorldList : ScrollViewBase
{
    [SerializeField] private AudioSource itemSelectSfx = null;

    [SerializeField] private AudioSource unlockSfx = null;

    [SerializeField] private ChapterDragSoundPlayer dragSoundPlayer = null;

    private PanelStageWorld panelStageWorld = null;

    [SerializeField] UIButton btnPrev = null;
    [SerializeField] UIButton btnNext = null;
    [SerializeField] GameObject dragPanel = null;

    [SerializeField] FocusStageNavigation focusNavi = null;

    /// <summary>
    /// -1 means nothing is focused yet; data ids start at 0, so the first OnFocusItem call always
    /// proceeds.
    /// </summary>
    private int curFocusDataID = -1;
    private int curFocusChapterID = -1;

    /// <summary>
    /// The drag sound player is set up once, on the first focus, when the items exist.
    /// </summary>
    private bool initDragSoundPlayer = false;

    /// <summary>
    /// Kept so repeated prev/next clicks restart the re-enable timer instead of stacking
    /// coroutines.
    /// </summary>
    private Coroutine dragPanelActiveCoroutine = null;

    public void Init(PanelStageWorld _panelStageWorld)
    {
        panelStageWorld = _panelStageWorld;

        var itemDataList = GetItemDataList();

        focusNavi.Init(itemDataList.Count);

        // FindIndex gives -1 if no entry matches G.chapterId.
        int currentChapterDataIndex = GetDataIndexAboutCurChapter(itemDataList);

        onFocusItem = OnFocusItem;

        Init(
            "Scene/PanelItems/ItemStageWorld",
            itemDataList,
            _dataIndexForCenterOn: currentChapterDataIndex, _itemScaleAct: false
            );
    }

    public void PlayUnlockAct(Action _onEnd)
    {
        // The sound is timed separately from the item's unlock act, which starts its particles
        // after 0.5s.
        StartCoroutine(DoAfterDelay(1.1f, () => { unlockSfx.Play(); }));

        // Requires an item for G.chapterId, since the lookup indexes with FindIndex's result.
        GetItemAboutCurChapter().PlayUnlockAct(_onEnd);
    }

    void Awake()
    {
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CLICK_STAGE_WORLD_ITEM, OnClickStageWorldItem);
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CLICK_STAGE_WORLD_ITEM_LOCK, OnClickStageWorldItemLock);

        EventDelegate.Set(btnPrev.onClick, OnClick_Prev);
        EventDelegate.Set(btnNext.onClick, OnClick_Next);
    }

    void OnDestroy()
    {
        if (null != G.ED)
        {
            G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CLICK_STAGE_WORLD_ITEM, OnClickStageWorldItem);
            G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CLICK_STAGE_WORLD_ITEM_LOCK, OnClickStageWorldItemLock);
        }
    }

    int GetDataIndexAboutCurChapter(List<DataBase> _itemDataList)
    {
        return _itemDataList.FindIndex(e => (e as ItemStageWorld.Data).chapterID == G.chapterId);
    }

    int GetDataIndex(int _dataID)
    {
        return itemDataList.FindIndex(e => e.dataID == _dataID);
    }

    ItemStageWorld GetItemAboutCurChapter()
    {
        var index = itemList.FindIndex(e => (e as ItemStageWorld).IsSame(G.chapterId));
        return itemList[index] as ItemStageWorld;
    }

    ItemStageWorld GetItem(int _dataID)
    {
        return itemList.Find(e => e.GetDataID() == _dataID) as ItemStageWorld;
    }

    /// <summary>
    /// Example: chapterLimit 3 and openedChapterId 2 gives ids 0..2 for chapters 1..2 open and 3
    /// locked, then placeholder id 3.
    /// </summary>
    List<DataBase> GetItemDataList()
    {
        var result = new List<DataBase>();

        for (int i = 0; i < G.LOBBY_ADV.chapterLimit; ++i)
        {
            var data = new ItemStageWorld.Data(i);

            data.chapterID = i + 1;
            data.chapterName = Singleton<TableStage>.instance.GetChapterInfo(data.chapterID).chapterName;
            data.starNum = G.LOBBY_ADV.GetChapterStar(data.chapterID);
            data.open = data.chapterID <= G.LOBBY_ADV.openedChapterId;

            result.Add(data);
        }

        var notReadyData = new ItemStageWorld.Data(G.LOBBY_ADV.chapterLimit);
        notReadyData.notReady = true;
        result.Add(notReadyData);

        return result;
    }

    private void InitDragSoundPlyer(Transform _focusItem)
    {
        initDragSoundPlayer = true;

        var itemTrans = new List<Transform>();

        for (int i = 0; i < itemList.Count; ++i)
        {
            itemTrans.Add(itemList[i].transform);
        }

        dragSoundPlayer.Init(itemTrans, _focusItem);

        dragSoundPlayer.Play();
    }

    /// <summary>
    /// The placeholder counts as an entry. With four entries, index 0 shows only next and index 3
    /// shows only prev.
    /// </summary>
    void SetMoveBtnState(int _focusDataID)
    {
        btnPrev.gameObject.SetActive(false);
        btnNext.gameObject.SetActive(false);

        int index = GetDataIndex(_focusDataID);

        if (0 < index)
        {
            btnPrev.gameObject.SetActive(true);
        }

        if (index < itemDataList.Count - 1)
        {
            btnNext.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Disables drag input for _duration, stopping any pending re-enable so the latest call decides
    /// when it returns.
    /// </summary>
    void PreventRecenter(float _duration)
    {
        dragPanel.SetActive(false);

        if (null != dragPanelActiveCoroutine)
        {
            StopCoroutine(dragPanelActiveCoroutine);
        }

        dragPanelActiveCoroutine = StartCoroutine(DoAfterDelay(_duration, () =>
        {
            dragPanel.SetActive(true);
        }));
    }

    /// <summary>
    /// Repeated calls for the same item are ignored; otherwise every item is unfocused before the
    /// new one is focused.
    /// </summary>
    void OnFocusItem(ScrollViewItemBase _item)
    {
        if (curFocusDataID == _item.GetDataID()) return;

        // 다른 아이템 Focus 끄기.
        for (int i = 0; i < itemList.Count; ++i)
        {
            (itemList[i] as ItemStageWorld).SetFocus(false);
        }

        var item = _item as ItemStageWorld;

        // info panel on.
        curFocusDataID = item.GetDataID();
        curFocusChapterID = item.GetChapterID();
        item.SetFocus(true);

        // prev next button.
        SetMoveBtnState(curFocusDataID);

        focusNavi.SetFocus(GetDataIndex(curFocusDataID));

        if (false == initDragSoundPlayer)
        {
            InitDragSoundPlyer(_item.transform);
        }
    }

    void OnClickStageWorldItem(EUIEvent _e)
    {
        int itemDataID = _e.id;

        // A second click on the focused item blocks input until the select tween ends and
        // GoToChapter is called.
        if (curFocusDataID == itemDataID)
        {
            PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.normal);

            itemSelectSfx.Play();

            GetItem(itemDataID).PlayAct_Select(() =>
            {
                panelStageWorld.GoToChapter(curFocusChapterID);

                PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);
            });
        }
        else
        {
            CenterOn(itemDataID);
        }
    }

    void OnClickStageWorldItemLock(EUIEvent _e)
    {
        int itemDataID = _e.id;

        // Locked items are only centered; clicking the focused locked item does nothing.
        if (curFocusDataID == itemDataID)
        {
            return;
        }


        CenterOn(itemDataID);
    }

    void OnClick_Prev()
    {
        // Drag is paused 0.3s while the list centers on the neighbor.
        PreventRecenter(0.3f);

        // The prev button is hidden at index 0, so this stays at 0 or above.
        int index = GetDataIndex(curFocusDataID) - 1;
        int dataID = itemDataList[index].dataID;

        // Buttons are updated at once rather than waiting for the focus callback after centering.
        SetMoveBtnState(dataID);


        CenterOn(dataID);
    }

    void OnClick_Next()
    {
        PreventRecenter(0.3f);

        // The next button is hidden on the last entry, so this stays in range.
        int index = GetDataIndex(curFocusDataID) + 1;
        int dataID = itemDataList[index].dataID;

        SetMoveBtnState(dataID);


        CenterOn(dataID);

    }

    IEnumerator DoAfterDelay(float _delay, Action _do)
    {
        yield return new WaitForSeconds(_delay);
        _do();
    }
}
