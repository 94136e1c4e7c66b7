/*
 * Shows a loading screen once SetRandomStyle styles it. The screen holds a tutorial prefab picked
 * from the stage in play, or from a random cleared stage, plus fixed localized tip and loading
 * text and a randomly chosen background color. SetStyle parents the created tutorial object under
 * pivot, and OnDisable destroys pivot's first child so the next showing starts empty. GetRange
 * reseeds Unity's random generator before each draw.
 */
using System;

using UnityEngine;

using Random = UnityEngine.Random;

public class CommonLoadingPanel : BasePanel
{
    /// <summary>
    /// Each value from 1 to BG_COUNT needs its own case in SetStyle's switch; cases 1 and 3 use the
    /// same color.
    /// </summary>
    readonly int BG_COUNT = 4;

    [SerializeField]
    private UISprite sprBg;
    [SerializeField]
    private UILabel lblMessage;
    [SerializeField]
    private UILabel lblTip;
    [SerializeField]
    private UILabel lblLoading;
    [SerializeField]
    private Transform pivot;

    protected override void InitPanel()
    {
        autoStartTween = false;

        base.InitPanel();

        // before LazyStart
        BeforeLazyStart();

        SetActiveChildren();

        // lazy start
        LazyStart();
    }

    public CommonLoadingPanel SetRandomStyle()
    {
        return SetStyle();
    }

    void OnDisable()
    {
        // The childCount guard keeps GetChild(0) from being called on an empty pivot.
        if (pivot.childCount == 0)
        {
            return;
        }

        Transform child = pivot.GetChild(0);
        if (null != child)
        {
            Destroy(child.gameObject);
        }
    }

    CommonLoadingPanel SetStyle()
    {
        LoadingTutorial tutorialInfo = GetTutorialInfo();
        // If the prefab or its component is missing, lblMessage and pivot are left untouched, but
        // the labels and color below are still set.
        if (null != tutorialInfo)
        {
            lblMessage.text = tutorialInfo.GetTip();
            // Parenting under pivot is what lets OnDisable find and destroy this object. Position
            // and scale are reset so the prefab sits at pivot's origin at unit size.
            tutorialInfo.transform.parent = pivot;
            tutorialInfo.transform.localPosition = Vector3.zero;
            tutorialInfo.transform.localScale = Vector3.one;
        }

        lblTip.text = Localization2.Get("@AD_0211");
        lblLoading.text = Localization2.Get("@AD_0275");

        switch (NGUITools.RandomRange(1, BG_COUNT))
        {
            case 1:
                SetBgColor(ColorUtil.GetColor(68f, 178f, 229f));
                break;
            case 2:
                SetBgColor(ColorUtil.GetColor(140f, 194f, 70f));
                break;
            case 3:
                SetBgColor(ColorUtil.GetColor(68f, 178f, 229f));
                break;
            case 4:
                SetBgColor(ColorUtil.GetColor(255f, 192f, 0f));
                break;
        }

        return this;
    }

    LoadingTutorial GetTutorialInfo()
    {
        LoadingTutorial res = null;

        var fbTutorial = new System.Collections.Generic.List<string>()
        {
            "Loading/Combo",
            "Loading/CheckPoint",
            "Loading/Monster1",
            "Loading/RandomBox",
            "Loading/DoubleJump",
            "Loading/BossAttack",
            "Loading/SuperJump",
            "Loading/Pause",
            "Loading/Chaser",
            "Loading/SafeArea",
        };

        int obj = 0;

        int stageIdx = G.curPlayingAdvStage;
        // Zero means no stage is in play, so a stage is drawn from 1 to finalClearedStageId. For
        // example, 6 gives Range(1, 7), which yields 1 through 6.
        if (stageIdx == 0)
        {
            stageIdx = GetRange(1, G.ME.finalClearedStageId + 1);
        }

        // Stages map to prefab indices in list order. Stages 5, 8–9, 12, 14 and 16 draw among the
        // indices already reached, so stage 5 picks from 0–2. Any stage outside the listed cases
        // picks from all ten.
        switch (stageIdx)
        {
            case 1:
            case 2:
                obj = 0;
                break;
            case 3:
                obj = 1;
                break;
            case 4:
                obj = 2;
                break;
            case 5:
                obj = GetRange(0, 3);
                break;
            case 6:
                obj = 3;
                break;
            case 7:
                obj = 4;
                break;
            case 8:
            case 9:
                obj = GetRange(0, 5);
                break;
            case 10:
                obj = 5;
                break;
            case 11:
                obj = 6;
                break;
            case 12:
                obj = GetRange(0, 7);
                break;
            case 13:
                obj = 7;
                break;
            case 14:
                obj = GetRange(0, 8);
                break;
            case 15:
                obj = 8;
                break;
            case 16:
                obj = GetRange(0, 9);
                break;
            case 17:
                obj = 9;
                break;
            default:
                obj = GetRange(0, 10);
                break;
        }

        // obj is always between 0 and 9 here, which is within the ten-entry list.
        GameObject tutorialObj = ResourceAssetService.CreateGameObject(fbTutorial[obj]);
        if (null != tutorialObj)
        {
            res = tutorialObj.GetComponent<LoadingTutorial>();
        }

        return res;
    }

    int GetRange(int _min, int _max)
    {
        // The tick count is truncated to 32 bits. Reseeding changes the shared UnityEngine.Random
        // state used by any later draw, and the int max passed to Range is exclusive.
        Random.InitState((int)DateTime.Now.Ticks);

        return Random.Range(_min, _max);
    }

    void SetBgColor(Color _c)
    {
        sprBg.color = _c;
    }
}
