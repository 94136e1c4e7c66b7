/*
 * Keeps the lobby coin label in step with G.MONEY.coin by polling in Update and formatting the
 * value with thousands separators. Init registers for ADD_COIN, which animates an increase through
 * the NumberPlusActor. It also registers for the skill reward start and coin end events, which
 * pause polling during a reward animation. The plus actor is seeded with the first changed coin
 * value seen.
 */
using UnityEngine;

/// <summary>
/// UI 상에서 coin을 갱신하고, 증감 결과를 연출해주는 클래스.
/// </summary>
public class LobbyCoin : MonoBehaviour
{
    [SerializeField]
    private UILabel textCoin;

    [SerializeField]
    private UIButton btnShop;

    [SerializeField]
    private NumberPlusActor plusActor;

    [SerializeField]
    private UISprite icon;

    private int coin;
    /// <summary>
    /// Ensures the plus actor is seeded only once, with the first changed value Update sees.
    /// </summary>
    private bool initPlusActor;


    /** Delegate & Events **/

    /** Public Method **/

    /** Protected & Private Method **/
    private bool update = true;
    #region Init

    public void Init()
    {
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.ADD_COIN, OnAddCoin);
        // 특별 보상에 따른 보상 수정
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.START_SKILL_REWARD_ACT, OnStartSkillRewardAct);
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.END_SKILL_REWARD_ACT_COIN, OnEndSkillRewardActCoin);
    }

    public Vector3 GetIconPos()
    {
        return icon.transform.position;
    }

    void Awake()
    {
        // The shop button is optional, so the click is wired only when it is assigned.
        if (btnShop != null)
        {
            EventDelegate.Set(btnShop.onClick, OnClick_Coin);
        }

        this.coin = 0;
        this.textCoin.text = "0";
    }

    void OnDestroy()
    {
        if (G.ED != null)
        {
            G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.ADD_COIN, OnAddCoin);
            G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.START_SKILL_REWARD_ACT, OnStartSkillRewardAct);
            G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.END_SKILL_REWARD_ACT_COIN, OnEndSkillRewardActCoin);
        }
    }
    #endregion Init

    void Update()
    {
        if (!update)
        {
            return;
        }

        // Polls every frame and redraws only when the cached value differs, for example 1200 to
        // 1500 shows "1,500".
        if (G.MONEY != null && G.MONEY.coin != coin)
        {
            coin = G.MONEY.coin;
            textCoin.text = coin.ToString("N0");

            if (!initPlusActor)
            {
                this.plusActor.Init(coin);
                this.initPlusActor = true;
            }
        }
    }

    void OnClick_Coin()
    {
        PopupControl.OpenPopup_Shop(TYPE_POPUP.coinShop);
    }

    void OnAddCoin(EUIEvent _e)
    {
        // The amount comes from the event, and no completion action is supplied.
        this.plusActor.Plus(_e.num, () => { });
    }

    void OnStartSkillRewardAct(EUIEvent _e)
    {
        // Pausing keeps Update from overwriting the label while a reward animation runs.
        update = false;
    }

    void OnEndSkillRewardActCoin(EUIEvent _e)
    {
        update = true;
        // Caching the current total on resume means the next Update sees no difference and keeps
        // the label as it is.
        coin = G.MONEY.coin;
    }

}
