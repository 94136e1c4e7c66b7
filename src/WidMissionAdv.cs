/*
 * Holds the stage mission and star widgets used by the stage loading screens. MissionViewAdv shows
 * the stage's single mission in its first MissionViewAdvItem. When asked for an act, it slides in
 * with showTween and then steps through every item in order, so each can play its new-clear
 * animation before the final callback runs. StageStar builds three on/off star pairs from named
 * children and lights a given count. WidMissionAdv labels the stage and passes per-mission star
 * flags to its ItemMission entries.
 */
#region

using System.Collections.Generic;
using UnityEngine;

#endregion

public class ItemMission : MonoBehaviour
{
    public UILabel lblStat;
    public UISprite[] sprStar;

    //-------------------------------------------------------------------------------------
    // public
    //-------------------------------------------------------------------------------------

    public void Init(string _desc)
    {
        NGUITools.SetActive(gameObject, true);
        lblStat.text = _desc;
    }

    public void Hide()
    {
        NGUITools.SetActive(gameObject, false);
    }

    public void ToggleStar(bool _on)
    {
        NguiUtil.ToggleItems(sprStar, _on ? 1 : 0, true);
    }
}

//=========================================================================================

public class MissionViewAdv : MonoBehaviour
{
    [SerializeField] private List<MissionViewAdvItem> missionItems;
    [SerializeField] private TweenPosition showTween;
    
    /// <summary>
    /// Index of the item whose act is running. It starts at -1 so the first step lands on 0, and
    /// nothing here resets it.
    /// </summary>
    private int curActMissionIndex = -1;
    private System.Action onActEnd = () => { };

    //-------------------------------------------------------------------------------------
    // public
    //-------------------------------------------------------------------------------------

    public void Init()
    {
        // Without an act, the items are set up and the empty callback runs at once.
        Init(false, () => { });
    }

    public void InitWithAct(System.Action _onActEnd)
    {
        Init(true, _onActEnd);
    }

    private void Init(bool _showAct, System.Action _onActEnd)
    {
        onActEnd = _onActEnd;

        // all miss hide
        for (int i = 0; i < missionItems.Count; i++)
        {
            NGUITools.SetActive(missionItems[i].gameObject, false);
        }

        // miss info
        string desc = G.LOBBY_ADV.stage.descMission;
        // A new clear means the stage mission is cleared now while the first entry of
        // missionClearBeforeAdv is false. A null player or a null or empty list gives false, so
        // the item shows the ordinary cleared state.
        bool newClear = G.LOBBY_ADV.stage.mission.isClear && G.ME != null && !G.ME.missionClearBeforeAdv.IsNullOrEmpty() && false == G.ME.missionClearBeforeAdv[0];
        // Only the first item is shown and initialised; all the others stay hidden and are not
        // initialised.
        NGUITools.SetActive(missionItems[0].gameObject, true);
        missionItems[0].Init(G.LOBBY_ADV.stage.mission, desc, newClear);

        if (_showAct)
        {
            PlayAct_Show();
        }
        else
        {
            // Without an act, the caller's callback runs right here, before Init returns.
            onActEnd();
        }
    }

    public void SkipAct()
    {
    }

    //-------------------------------------------------------------------------
    // private : 연출 관련 처리
    //-------------------------------------------------------------------------

    // unity event handling
    private void Awake()
    {
        if (null != showTween)
        {
            showTween.enabled = false;
            // The tween stays disabled until PlayAct_Show; its finish event starts the chain of
            // per-item acts.
            EventDelegate.Set(showTween.onFinished, OnEndAct_Show);
        }
    }

    /// <summary> 보여지는 연출 시작 </summary>
    private void PlayAct_Show()
    {
        showTween.enabled = true;
        showTween.PlayForward();
    }

    /// <summary> 신규 항목에 대한 연출 시작 </summary>
    private void PlayAct_NewClear()
    {
        PlayAct_NewClearNextMission();
    }

    private void PlayAct_NewClearNextMission()
    {
        curActMissionIndex++;
        // Each item calls OnEndAct_NewClearAboutOneMission when its act ends, which steps again.
        // With three items the index goes 0, 1, 2, then 3 ≥ Count ends the chain with onActEnd.
        // Items with no new clear, including the hidden uninitialised ones, call back at once.
        if (missionItems.Count <= curActMissionIndex) //없다면
        {
            onActEnd();
            return;
        }
        missionItems[curActMissionIndex].PlayAct_NewClear(OnEndAct_NewClearAboutOneMission);
    }

    private void OnEndAct_Show()
    {
        PlayAct_NewClear();
    }

    private void OnEndAct_NewClearAboutOneMission()
    {
        PlayAct_NewClearNextMission();
    }
}

//=========================================================================================

public class StageStar : MonoBehaviour
{
    /// <summary>
    /// Awake expects child objects SprStarOn01 to 03 and SprStarOff01 to 03 for these three slots.
    /// </summary>
    private readonly int STAR_NUM = 3;
    private List<StarInfo> starInfos = new List<StarInfo>();

    //-------------------------------------------------------------------------------------
    // public
    //-------------------------------------------------------------------------------------

    public void TurnOff()
    {
        for (int i = 0; i < starInfos.Count; i++)
        {
            starInfos[i].TurnOff();
        }
    }

    public void TurnOn(int _count)
    {
        // _count indexes starInfos directly, so it must be 0 to 3. Callers run TurnOff first so
        // slots past the count stay off: 2 stars gives on, on, off.
        for (int i = 0; i < _count; i++)
        {
            starInfos[i].TurnOn();
        }
    }

    public void Reset()
    {
        for (int i = 0; i < starInfos.Count; i++)
        {
            starInfos[i].Reset();
        }
    }

    //-------------------------------------------------------------------------------------
    // private : unity event handling
    //-------------------------------------------------------------------------------------

    private void Awake()
    {
        GameObject on = null;
        GameObject off = null;

        for (int i = 0; i < STAR_NUM; i++)
        {
            // The name puts a fixed "0" before i + 1, which gives SprStarOn01 to SprStarOn03 for
            // three stars.
            on = transform.Find($"SprStarOn0{i + 1}").gameObject;
            off = transform.Find($"SprStarOff0{i + 1}").gameObject;

            starInfos.Add(new StarInfo(on, off));
        }
    }

    //-------------------------------------------------------------------------------------
    // private class
    //-------------------------------------------------------------------------------------

    class StarInfo
    {
        private GameObject on;
        private GameObject off;
        private TweenScale onScale;
        private TweenScale offScale;

        public StarInfo(GameObject _on, GameObject _off)
        {
            on = _on;
            off = _off;

            // Each star object must carry a TweenScale; it is looked up once here.
            onScale = on.GetComponent<TweenScale>();
            offScale = off.GetComponent<TweenScale>();
        }

        public void Reset()
        {
            // Reset hides both sides with no tween.
            on.SetActive(false);
            off.SetActive(false);
        }

        public void TurnOn()
        {
            on.SetActive(true);
            onScale.enabled = true;
            // ResetToBeginning before PlayForward replays the scale tween from its start even if
            // it has already run.
            onScale.ResetToBeginning();
            onScale.PlayForward();

            off.SetActive(false);
        }

        public void TurnOff()
        {
            off.SetActive(true);
            offScale.enabled = true;
            offScale.ResetToBeginning();
            offScale.PlayForward();

            on.SetActive(false);
        }
    }
}

//=========================================================================================

public class WidMissionAdv : MonoBehaviour
{
    public UILabel lblStage;
    public UITexture sprIcon;
    public UILabel lblDesc;

    public UIWidget widHardMode;
    public UIWidget grpMission;
    public ItemMission[] widMission;

    //-------------------------------------------------------------------------------------
    // public
    //-------------------------------------------------------------------------------------

    public void Init()
    {
        // The localized word and the stage id are joined with one space.
        lblStage.text = Localization2.Get("@UI_0019") + " " + G.LOBBY_ADV.stage.id.ToString(); //모험
    }

    public void ToggleStars(bool[] _stars)
    {
        // Without the mission group, no star is toggled.
        if(grpMission == null)  return;
        for (int i = 0; i < widMission.Length; i++)
        {
            // Widgets past the end of the flag array keep their state, and extra flags are
            // ignored; e.g. 3 widgets and 2 flags update only the first two.
            if (i < _stars.Length) widMission[i].ToggleStar(_stars[i]);
        }
    }
}
