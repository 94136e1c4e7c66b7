/*
 * Shows the lobby battery (key) widget for the current lobby screen. A CHANGE_LOBBY_SCENE event
 * picks a battery type: it shows or hides the root and swaps batteryUpdater to that type's update.
 * Update calls the delegate each frame once G.BATTERY reports ready. Each update shows one of
 * three icons (infinite for all types, infinite for this type, or the plain type icon) and either
 * the "count/max" label or a countdown. When the countdown reaches zero it requests key status
 * from the server and pauses updates until the request ends.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class LobbyBattery : MonoBehaviour
{
    /// <summary>
    /// Show and Hide toggle only this child, so this component keeps receiving Update while hidden.
    /// </summary>
    private GameObject root;

    private UILabel textBatteryNum;
    private UILabel textRemainTime;
    private List<GameObject> batteryBtnIcons;
    private List<GameObject> infinityIconList;
    private GameObject infinityAllIcon;
    private UIButton btnPurchase;

    /// <summary>
    /// Holds the per-frame work for the current type. The none type gets a no-op, so Update can
    /// call it without a null check.
    /// </summary>
    private System.Action batteryUpdater;

    /// <summary>
    /// Stays false until G.BATTERY is ready, and is cleared again while a key status request is
    /// pending.
    /// </summary>
    private bool isReady;

    /// <summary>
    /// The last remaining time read from G.BATTERY, formatted by TimeUtil.ConvertTime.
    /// </summary>
    private int remainTime;
    /// <summary>
    /// Blocks a second key status request while one is pending.
    /// </summary>
    private bool isKeyRequesting;

    private TweenPosition batteryTween;

    /// <summary>
    /// Keyed by the int value of TYPE_BATTERY (1 to 3), holding the last count drawn. A value of -1
    /// means nothing is cached, so the next positive count is always written.
    /// </summary>
    private Dictionary<int, int> batteryCount;

    public LobbyBattery()
    {
        batteryUpdater = () => { };

        // -1: invalid
        var dict = new Dictionary<int, int>();
        dict.Add(1, -1);
        dict.Add(2, -1);
        dict.Add(3, -1);
        this.batteryCount = dict;
    }

    public void Init()
    {
        AddListeners();
    }

    /// <summary>
    /// Any type not listed below, such as all, leaves visibility and the updater unchanged.
    /// </summary>
    public void SetBatteryType(TYPE_BATTERY _type)
    {
        switch (_type)
        {
            case TYPE_BATTERY.none:
                Hide();
                batteryUpdater = () => { };
                break;
            case TYPE_BATTERY.normal:
                Show(_type);
                batteryUpdater = UpdateNormal;
                break;
            case TYPE_BATTERY.crazy:
                Show(_type);
                batteryUpdater = UpdateCrazy;
                break;
            case TYPE_BATTERY.race:
                Show(_type);
                batteryUpdater = UpdateRace;
                break;
        }
    }

    /// <summary>
    /// Always returns the first type icon's position, whichever type is shown. It throws if called
    /// before Awake fills the list.
    /// </summary>
    public Vector3 GetIconWorldPos()
    {
        return batteryBtnIcons[0].transform.position;
    }

    /** Protected & Private Method **/

    #region Init
    void Awake()
    {
        // Every child is found by a fixed path, and a missing child throws NullReferenceException
        // here.
        root = transform.Find("Root").gameObject;

        textBatteryNum = transform.Find("Root/Lbl").GetComponent<UILabel>();
        textRemainTime = transform.Find("Root/LblRemainTime").GetComponent<UILabel>();
        btnPurchase = transform.Find("Root/Btn").GetComponent<UIButton>();
        EventDelegate.Set(btnPurchase.onClick, OnClick_Battery);

        GameObject rootHead = transform.Find("Root/BtnHead").gameObject;
        batteryBtnIcons = new List<GameObject>();
        infinityIconList = new List<GameObject>();
        // i runs from 1 to 3 and is cast to TYPE_BATTERY to build the child names. List index i-1
        // therefore matches type value i, which SetBatteryIcon relies on.
        for (int i = 1; i <= 3; ++i)
        {
            GameObject go = rootHead.transform.Find(string.Format("Battery_{0}", ((TYPE_BATTERY)i).ToString())).gameObject;
            batteryBtnIcons.Add(go);
            GameObject rewardGo = rootHead.transform.Find(string.Format("BatteryInfinity_{0}", ((TYPE_BATTERY)i).ToString())).gameObject;
            infinityIconList.Add(rewardGo);
        }
        infinityAllIcon = rootHead.transform.Find("BatteryInfinity_All").gameObject;

        batteryTween = GetComponent<TweenPosition>();
    }

    void OnDestroy()
    {
        RemoveListeners();
    }

    void Update()
    {
        // After the first ready frame this check is skipped until ProcCheckBattery clears isReady.
        if (!isReady)
        {
            if (G.BATTERY == null || !G.BATTERY.ready)
            {
                return;
            }

            isReady = true;
        }

        batteryUpdater();
    }

    private void AddListeners()
    {
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CHANGE_LOBBY_SCENE, OnChangeLobbyScene);
    }

    private void RemoveListeners()
    {
        // G.ED may already be null during teardown.
        if (G.ED != null)
        {
            G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CHANGE_LOBBY_SCENE, OnChangeLobbyScene);
        }
    }
    #endregion Init

    void OnChangeLobbyScene(EUIEvent _e)
    {
        switch (_e.lobbySceneType)
        {
            case LobbySceneType.Home:
                // The Home screen hides the widget and stops per-frame updates.
                SetBatteryType(TYPE_BATTERY.none);
                break;
            case LobbySceneType.Stage:
                SetBatteryType(TYPE_BATTERY.normal);
                // Clearing the cache after the switch forces the label to be redrawn on the next
                // update, even if the count equals the one shown earlier.
                this.batteryCount[(int)TYPE_BATTERY.normal] = -1;
                break;
            case LobbySceneType.Crazy:
                SetBatteryType(TYPE_BATTERY.crazy);
                this.batteryCount[(int)TYPE_BATTERY.crazy] = -1;
                break;
            case LobbySceneType.Race:
                SetBatteryType(TYPE_BATTERY.race);
                this.batteryCount[(int)TYPE_BATTERY.race] = -1;
                break;
        }
    }

    void Show(TYPE_BATTERY _batteryType)
    {
        NGUITools.SetActive(root, true);

        SetBatteryIcon(_batteryType);

        if (null != batteryTween)
        {
            batteryTween.ResetToBeginning();
            batteryTween.PlayForward();
        }
    }

    void Hide()
    {
        NGUITools.SetActive(root, false);
    }

    void SetBatteryIcon(TYPE_BATTERY _type)
    {
        // reset all of ability icon
        for (int i = 0; i < this.batteryBtnIcons.Count; ++i)
        {
            this.batteryBtnIcons[i].SetActive(false);
        }
        for (int i = 0; i < this.infinityIconList.Count; ++i)
        {
            this.infinityIconList[i].SetActive(false);
        }
        this.infinityAllIcon.SetActive(false);

        // set ability icon
        if (G.BATTERY.HasFT(TYPE_BATTERY.all))
        {
            // 무제한 배터리 있으면 '무한아이콘' 표시
            this.infinityAllIcon.SetActive(true);
        }
        else if (G.BATTERY.HasFT(_type))
        {
            // Type values start at 1, so normal (1) maps to index 0.
            int idx = (int)_type - 1;
            this.infinityIconList[idx].SetActive(true);
        }
        else
        {
            // 해당 레벨 배터리 아이콘
            int idx = (int)_type - 1;
            this.batteryBtnIcons[idx].SetActive(true);
        }
    }

    void UpdateNormal()
    {
        UpdateBattery(TYPE_BATTERY.normal, G.BATTERY.GetMax(TYPE_BATTERY.normal));
    }

    void UpdateCrazy()
    {
        UpdateBattery(TYPE_BATTERY.crazy, G.BATTERY.GetMax(TYPE_BATTERY.crazy));
    }

    void UpdateRace()
    {
        UpdateBattery(TYPE_BATTERY.race, G.BATTERY.GetMax(TYPE_BATTERY.race));
    }

    void UpdateBattery(TYPE_BATTERY _type, int _maxKey)
    {
        SetBatteryIcon(_type);

        // 배터리 없을 경우 lbl 변경
        if (G.BATTERY.HasFT(_type) || G.BATTERY.HasFT(TYPE_BATTERY.all))
        {
            //배터리 무제한의 경우
            NGUITools.SetActive(textBatteryNum.gameObject, false);
            // With unlimited batteries the label shows the remaining free time instead of a count,
            // and purchase is hidden.
            NGUITools.SetActive(textRemainTime.gameObject, true);
            btnPurchase.gameObject.SetActive(false);
        }
        else
        {
            //배터리 무제한 아닐 경우
            btnPurchase.gameObject.SetActive(true);

            int c = G.BATTERY.GetCount(_type);
            if (c > 0)
            {
                // The text is rewritten only when the count changes. For example, with a cached 3
                // and a count of 3 nothing happens; a count of 2 with a max of 5 writes "2/5".
                if (this.batteryCount[(int)_type] != c)
                {
                    this.batteryCount[(int)_type] = c;

                    NGUITools.SetActive(textBatteryNum.gameObject, true);
                    NGUITools.SetActive(textRemainTime.gameObject, false);
                    textBatteryNum.text = $"{this.batteryCount[(int)_type]}/{_maxKey}";
                }
            }
            else
            {
                // A zero count resets the cache to -1, so a count that returns (for example to 1)
                // is drawn again.
                this.batteryCount[(int)_type] = -1;
                NGUITools.SetActive(textBatteryNum.gameObject, false);
                NGUITools.SetActive(textRemainTime.gameObject, true);
            }
        }

        UpdateRemainTime(_type, _maxKey);
    }

    private void UpdateRemainTime(TYPE_BATTERY _type, int _maxKey)
    {
        // 타임 갱신
        if (G.BATTERY.HasFT(TYPE_BATTERY.all))
        {
            // The all-types free time takes precedence over a per-type free time.
            remainTime = G.BATTERY.GetRemainFreeTime(TYPE_BATTERY.all);
        }
        else if (G.BATTERY.HasFT(_type))
        {
            remainTime = G.BATTERY.GetRemainFreeTime(_type);
        }
        else
        {
            int c = G.BATTERY.GetCount(_type);
            if (c > 0)
            {
                // With keys left and no free time, the countdown is not refreshed, since
                // UpdateBattery hides that label once the count is drawn.
                return;
            }

            remainTime = G.BATTERY.GetRemainTime(_type);
        }

        // 남은 시간에 따른 ui 갱신
        if (remainTime <= 0)
        {
            textRemainTime.text = "00:00";

            // This flag lets only the first frame that reaches zero send a request. The request is
            // not sent again until G.BATTERY.ready is true once more.
            if (G.BATTERY.ready)
            {
                G.BATTERY.ready = false;

                ProcCheckBattery();
            }
        }
        else
        {
            textRemainTime.text = TimeUtil.ConvertTime(remainTime);
        }
    }

    void ProcCheckBattery()
    {
        if (isKeyRequesting)
        {
            return;
        }

        // Clearing both flags makes Update return early until one of the callbacks sets isReady
        // back.
        isReady = false;
        G.BATTERY.ready = false;
        isKeyRequesting = true;

        GSApi.impl.GetKeyStatus(ProcCheckBattery_Complete, ProcCheckBattery_Error);
    }

    void ProcCheckBattery_Error(TYPE_ERROR_MSG _type)
    {
        // An error also resumes updates, so the widget does not stay frozen.
        isReady = true;
        isKeyRequesting = false;
    }

    void ProcCheckBattery_Complete(Dictionary<string, object> _json)
    {
        // The response is not read here; this callback only resumes updates and allows the next
        // request.
        isReady = true;
        isKeyRequesting = false;
    }

    void OnClick_Battery()
    {
        // Chooses the popup by G.batteryType, not by the type last passed to SetBatteryType.
        switch (G.batteryType)
        {
            case TYPE_BATTERY.normal:
                PanelKeyAdventure panelKeyPlay = PopupControl.OpenPopup(TYPE_POPUP.batteryNormal) as PanelKeyAdventure;
                panelKeyPlay.Init();
                break;
            case TYPE_BATTERY.crazy:
                PanelKeyBase panelKeyCrazy = PopupControl.OpenPopup(TYPE_POPUP.batteryCrazy) as PanelKeyBase;
                panelKeyCrazy.Init();
                break;
            case TYPE_BATTERY.race:
                PanelKeyBase panelKeyRace = PopupControl.OpenPopup(TYPE_POPUP.batteryRace) as PanelKeyBase;
                panelKeyRace.Init();
                break;
        }
    }
}
