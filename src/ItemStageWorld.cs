/*
 * Shows one adventure chapter as a card in a scrolling list. SetData takes one of two branches: a
 * placeholder for chapters that are not ready, or a real chapter that shows its map, number, name
 * and either its star count or a lock with an unlock condition. The owning list calls SetFocus,
 * PlayAct_Select and PlayUnlockAct, and it learns about clicks through the events that OnClick
 * dispatches with this item's dataID. MoveVisual moves the collider by an offset from the center
 * cached in Awake, so Awake has to run before the first move.
 */
using DG.Tweening;
using System;
using UnityEngine;

public class ItemStageWorld : ScrollViewItemBase
{
    /// <summary>
    /// Per-item payload built by the list: notReady marks the trailing placeholder entry, and the
    /// other fields are only read for real chapters.
    /// </summary>
    public class Data : DataBase
    {
        public int chapterID = 0;
        public string chapterName = string.Empty;
        public int starNum = 0;
        public bool open = false;
        public bool notReady = false;

        public Data(int _dataID) : base(_dataID) { }
    }

    /// <summary>
    /// Root for real chapter cards; notReady and chapterNotReady are the placeholder's roots, and
    /// SetData shows exactly one of the two groups.
    /// </summary>
    [SerializeField] GameObject ready = null;

    [SerializeField] GameObject condition = null;

    [SerializeField] private GameObject curChapterMarkWhenFocus = null;
    [SerializeField] private GameObject curChapterMarkWhenFocusOut = null;

    [SerializeField] Transform pivot = null;

    [SerializeField] UITexture textureMap = null;
    [SerializeField] UILabel nameLabel = null;
    [SerializeField] UILabel lblChapterName = null;
    [SerializeField] GameObject starObj = null;
    [SerializeField] UILabel starNumLabel = null;
    [SerializeField] GameObject lockObj = null;

    [SerializeField] BoxCollider coll = null;

    [SerializeField] StageWorldUnlockActor unlockActor = null;

    [SerializeField] GameObject objItemInfo = null;

    [SerializeField] TweenScale tweenScaleForFocus = null;
    [SerializeField] TweenAlpha tweenAlphaForFocus = null;

    [SerializeField] TweenScale tweenScaleClick = null;

    [SerializeField] UILabel conditionText = null;
    [SerializeField] GameObject notReady = null;

    [SerializeField] GameObject chapterNotReady = null;
    [SerializeField] Transform pivotNotReady = null;

    [SerializeField]
    private GameObject vfxSelect = null;

    /// <summary>
    /// Set in SetData; every method that reads it assumes SetData has already run.
    /// </summary>
    Data realData = null;

    private Material grayMaterial;

    /// <summary>
    /// Denominator of the star label, e.g. 12 earned stars shows as "12 / 30".
    /// </summary>
    private readonly int MAX_STAR = 30;

    /// <summary>
    /// Original collider center cached in Awake, so MoveVisual offsets from a fixed base instead of
    /// adding up moves.
    /// </summary>
    Vector3 colliderOriginCenter = Vector3.zero;
    /// <summary>
    /// Localized format string loaded once in Awake and filled in by SetCondition for locked
    /// chapters.
    /// </summary>
    private string conditionDescBase = string.Empty;

    public override void SetData(DataBase _data)
    {
        base.SetData(_data);

        realData = _data as Data;

        // Hide all three roots first so a reused item does not keep the previous data's state.
        ready.SetActive(false);
        notReady.SetActive(false);
        chapterNotReady.SetActive(false);

        if (realData.notReady == true)
        {
            notReady.SetActive(true);
            lockObj.SetActive(false);
            starObj.SetActive(false);
            chapterNotReady.SetActive(true);
        }
        else
        {
            ready.SetActive(true);

            // Locked chapters show the lock instead of the star count.
            lockObj.SetActive(!realData.open);
            starObj.SetActive(realData.open);
            ResourceAssetService.SetTexture(textureMap, PrefabUtil.GetAdventureWorldImg(realData.chapterID),
                "lobbykit/adventure");

            // 챕터명 등, 공통 처리.
            if (realData.open == true)
            {
                SetChapterName();
                SetStarNum();
                // Open chapters draw the map with a white tint, which leaves the texture
                // unchanged.
                textureMap.color = Color.white;
            }
            else
            {
                SetChapterName();
                // Locked chapters multiply the map by black, so it draws as a dark silhouette.
                textureMap.color = Color.black;
            }

            // 챕터 제한 사항.
            SetCondition();

            // 지금 챕터 마크
            SetCurChapter();

            // 포커스 UI.
            SetFocus(false);
        }
    }

    /// <summary>
    /// The base scroll view scales whatever this returns; the placeholder has its own pivot because
    /// its visuals live under a different root.
    /// </summary>
    public override Transform GetScaleTarget()
    {
        if (realData.notReady == true) return pivotNotReady;

        return pivot;
    }

    public bool IsSame(int _chapterID)
    {
        return realData.chapterID == _chapterID;
    }

    /// <summary>
    /// The actor is hidden in Awake and must be active for its coroutine to run; it waits 0.5s,
    /// plays its particles, and calls _onEnd when its end checker reports.
    /// </summary>
    public void PlayUnlockAct(Action _onEnd)
    {
        unlockActor.gameObject.SetActive(true);

        unlockActor.Play(0.5f, _onEnd);
    }

    /// <summary>
    /// Focus shows the info panel and restarts both tweens from their start on every focus. The
    /// focus-out current-chapter mark is shown only when this item is unfocused and its chapter
    /// equals G.chapterId.
    /// </summary>
    public void SetFocus(bool _focus)
    {
        NGUITools.SetActive(objItemInfo, _focus);

        if (_focus == true)
        {
            tweenScaleForFocus.ResetToBeginning();
            tweenScaleForFocus.PlayForward();

            tweenAlphaForFocus.ResetToBeginning();
            tweenAlphaForFocus.PlayForward();
        }

        curChapterMarkWhenFocusOut.SetActive(_focus == false && IsCurChapter());
    }

    /// <summary>
    /// SetOnFinished replaces the tween's finish callbacks, so only the latest _onEnd runs;
    /// vfxSelect is turned on here and not turned off in this class.
    /// </summary>
    public void PlayAct_Select(Action _onEnd)
    {
        tweenScaleClick.SetOnFinished(() => { _onEnd(); });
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

        // Example: original center x 0.2 with _moveX 1.5 gives 1.7, and y and z stay at their
        // cached values, so the click area follows the visuals.
        float targetMoveX = colliderOriginCenter.x + _moveX;

        coll.center = new Vector3(
            x: targetMoveX,
            y: colliderOriginCenter.y,
            z: colliderOriginCenter.z
            );
    }

    void Awake()
    {
        // Hidden until PlayUnlockAct turns it on.
        unlockActor.gameObject.SetActive(false);

        conditionDescBase = Localization2.Get("@AD_0159");
        curChapterMarkWhenFocus.gameObject.SetActive(false);
        curChapterMarkWhenFocusOut.gameObject.SetActive(false);
        // Disabled so the click tween does not play on its own when enabled; PlayAct_Select starts
        // it explicitly.
        tweenScaleClick.enabled = false;

        colliderOriginCenter = coll.center;
    }

    void OnDestroy()
    {
        if (null != grayMaterial)
        {
            UnityEngine.Object.Destroy(grayMaterial);
        }
    }

    void SetGray()
    {
    }

    /// <summary>
    /// The chapter number label is filled for every real chapter; the chapter name is shown only
    /// once the chapter is open.
    /// </summary>
    void SetChapterName()
    {
        nameLabel.text = string.Format(Localization2.Get("@AD_0404"), realData.chapterID);

        if (realData.open == true)
        {
            lblChapterName.gameObject.SetActive(true);
            lblChapterName.text = realData.chapterName;
        }
        else lblChapterName.gameObject.SetActive(false);
    }

    void SetStarNum()
    {
        starNumLabel.text = string.Format("{0} / {1}", realData.starNum, MAX_STAR);
    }

    void SetCondition()
    {
        if (realData.open == true)
        {
            condition.SetActive(false);
            return;
        }

        condition.SetActive(true);
        // The required previous chapter is chapterID - 1 wrapped in NGUI color markup, e.g.
        // chapter 5 inserts "[F3E52C]4[-]" into the localized format.
        string prevChapterColorCode = string.Format("[F3E52C]{0}[-]", (realData.chapterID - 1));
        var text = string.Format(conditionDescBase, prevChapterColorCode);
        conditionText.text = text;
    }

    void SetCurChapter()
    {
        // The focus-state current-chapter mark is on whenever this card is the chapter in
        // G.chapterId.
        NGUITools.SetActive(curChapterMarkWhenFocus, IsCurChapter());
    }

    bool IsCurChapter()
    {
        return realData.chapterID == G.chapterId;
    }

    System.Collections.IEnumerator DoAfterDelay(Action _do, float _delay)
    {
        yield return new WaitForSeconds(_delay);
        _do();
    }

    /// <summary>
    /// Sends the dataID, not the chapterID. StageWorldList centers or selects on the open event,
    /// and on the lock event it only centers.
    /// </summary>
    void OnClick()
    {
        if (realData.open == true)
        {
            G.DispatchEvent(EventCreator.ClickStageWorldItem(realData.dataID));
        }
        else
        {
            G.DispatchEvent(EventCreator.ClickStageWorldItemLock(realData.dataID));
        }
    }
}
