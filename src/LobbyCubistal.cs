/*
 * Keeps the lobby cubistal label in step with G.MONEY.cube by polling in Update, formatting with
 * thousands separators. Init listens for ADD_CUBE, which animates an increase through the
 * NumberPlusActor, and for the skill reward start and gem end events, which pause and resume
 * polling. The plus actor is seeded with the first changed value.
 */
using UnityEngine;

/// <summary>
/// 큐비스탈 UI 표시 및 갱신을 담당하는 클래스.
/// </summary>
public class LobbyCubistal : MonoBehaviour
{
    [SerializeField]
    private UILabel textCube;

    [SerializeField]
    private UIButton btnShop;

    [SerializeField]
    private NumberPlusActor plusActor;

    [SerializeField]
    private UISprite icon;

    private int cube;
    private bool initPlusActor;


    /** Delegate & Events **/

    /** Public Method **/

    /** Protected & Private Method **/
    private bool update = true;
    #region Init

    public void Init()
    {
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.ADD_CUBE, OnAddCube);
        // 특별 보상에 따른 보상 수정
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.START_SKILL_REWARD_ACT, OnStartSkillRewardAct);
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.END_SKILL_REWARD_ACT_GEM, OnEndSkillRewardActGem);
    }

    public Vector3 GetIconPos()
    {
        return icon.transform.position;
    }

    void Awake()
    {
        // There is no null check, so btnShop must be assigned or Awake throws.
        EventDelegate.Set(btnShop.onClick, OnClick_Cubistal);

        this.cube = 0;
        this.textCube.text = "0";
    }

    void OnDestroy()
    {
        if (G.ED != null)
        {
            G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.ADD_CUBE, OnAddCube);
            G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.START_SKILL_REWARD_ACT, OnStartSkillRewardAct);
            G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.END_SKILL_REWARD_ACT_GEM, OnEndSkillRewardActGem);
        }
    }
    #endregion Init

    void Update()
    {
        if (!update)
        {
            return;
        }

        // Redraws only when G.MONEY exists and its cube value differs from the cached one.
        if (G.MONEY != null && G.MONEY.cube != cube)
        {
            this.cube = G.MONEY.cube;
            this.textCube.text = this.cube.ToString("N0");

            // Only the first change seeds the plus actor; later changes update the label only.
            if (!this.initPlusActor)
            {
                this.plusActor.Init(this.cube);
                this.initPlusActor = true;
            }
        }
    }

    void OnClick_Cubistal()
    {
        PopupControl.OpenPopup_Shop(TYPE_POPUP.cubeShop);
    }

    void OnAddCube(EUIEvent _e)
    {
        // The increase amount is taken from the event, with an empty completion action.
        this.plusActor.Plus(_e.num, () => { });
    }

    void OnStartSkillRewardAct(EUIEvent _e)
    {
        // Pausing stops Update from redrawing during a reward animation.
        update = false;
    }

    void OnEndSkillRewardActGem(EUIEvent _e)
    {
        update = true;
        // Caching the current value on resume keeps the label from jumping to the new total on the
        // next frame.
        this.cube = G.MONEY.cube;
    }
}
