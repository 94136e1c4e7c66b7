/*
 * Drives a reward detail popup: it passes one reward to each sub-view, slides the panel in from
 * above, and on close can play a reward animation before sliding the panel back out. Open and
 * close use the same TweenPosition, played forward to open and in reverse to close. The tween's
 * finish callback deactivates the object and runs the close callback only while a close is in
 * progress. isClosing keeps overlapping Close calls from starting a second sequence. Without a
 * tween, closing completes at once.
 */
using UnityEngine;

public class ItemInfo : MonoBehaviour {

    public int baseDepth;
    private ItemRewardActControl rewardActControl;
    public TweenPosition tweenPos;
    public ItemTitle itemTitle;
    public ItemImage itemImage;
    public ItemIcon itemIcon;
    public ItemGrade itemGrade;
    public ItemDesc itemDesc;
    public ItemSkill itemSkill;
    public ItemZoom itemZoom;

    private bool isClosing;
    private DReward reward;
    private Transform tfBtnClose;

    /// <summary>
    /// Target handed to the reward animation as its final position; zero until the two-argument
    /// Init sets it.
    /// </summary>
    private Vector3 rewardActFinalTargetPos = Vector3.zero;

    private System.Action onClose = delegate {};

    public void Init(DReward _reward) {
        reward = _reward;

        this.itemTitle.Init(_reward);
        this.itemImage.Init(_reward);
        this.itemIcon.Init(this.reward.type);
        this.itemGrade.Init(_reward);
        this.itemDesc.Init(_reward);
        this.itemZoom.Init(_reward);
        // itemSkill is optional, so it is initialised only when assigned.
        if(null != this.itemSkill) {
            this.itemSkill.Init(_reward);
        }

        // The close button is looked up by child path and hidden; a missing button is ignored.
        this.tfBtnClose = this.transform.Find("TopBar/BtnClose");
        if(this.tfBtnClose != null) {
            this.tfBtnClose.gameObject.SetActive(false);
        }
    }

    public void Init(DReward _reward, Vector3 _rewardActFinalTargetPos) {
        this.Init(_reward);
        this.InitRewardActControl(_rewardActFinalTargetPos);
    }

    public void Open() {
        NGUITools.SetActive(this.gameObject, true);
        if(null != tweenPos) {
            tweenPos.enabled = true;
            // Resetting before PlayForward restarts the slide-in from the top on every Open.
            tweenPos.ResetToBeginning();
            tweenPos.PlayForward();
           
            G.DispatchEvent(EventCreator.ItemInfoOpen());
        }
    }

    public void Close(System.Action _onClose) {
        // Stored before the isClosing check, so a second Close during a running close replaces the
        // callback that runs at the end.
        this.onClose = _onClose;

        if(this.isClosing) {
            return;
        }

        this.isClosing = true;

        if(null != this.rewardActControl) {
            // The reward animation calls CloseFinally when it is done, so the slide-out waits for
            // it.
            rewardActControl.Play(this.reward.type, this.reward.amount, this.rewardActFinalTargetPos, CloseFinally);
        } else {
            CloseFinally();
        }
    }

    private void Awake() {
        // Tween endpoints are taken in Awake, so the position at Awake is where the panel rests
        // when open.
        this.InitTweenPos();
    }

    private void InitRewardActControl(Vector3 _rewardActFinalTargetPos) {
        // Created as a child at the panel's origin with unit scale, so it moves with the panel.
        this.rewardActControl = ResourceAssetService.CreateGameObject("LobbyKit/UI/ItemRewardActControl").GetComponent<ItemRewardActControl>();
        this.rewardActControl.transform.parent = this.transform;
        this.rewardActControl.transform.localPosition = Vector3.zero;
        this.rewardActControl.transform.localScale = Vector3.one;
        this.rewardActFinalTargetPos = _rewardActFinalTargetPos;
    }

    private void InitTweenPos() {
        if(null != tweenPos) {
            tweenPos.enabled = false;
            // Starts 1500 units up on y at the same x, with z set to 0.
            tweenPos.from = new Vector3(transform.localPosition.x, 1500.0f, 0.0f);
            tweenPos.to = this.transform.localPosition;
            EventDelegate.Set(tweenPos.onFinished, OnFinishTweenPos);    
        }
    }

    private void CloseFinally() {
        if(null != tweenPos) {
            tweenPos.enabled = true;
            tweenPos.PlayReverse();

            // isClosing stays true here; OnFinishTweenPos clears it when the reverse slide
            // finishes.
            G.DispatchEvent(EventCreator.ItemInfoClose());
        } else {
            this.isClosing = false;
            NGUITools.SetActive(this.gameObject, false);
            this.onClose();
        }
    }

    private void OnFinishTweenPos() {
        // The forward slide of Open also fires this callback, and this check makes it do nothing
        // then.
        if(this.isClosing) {
            this.isClosing = false;
            NGUITools.SetActive(this.gameObject, false);

            this.onClose();
        }
    }
}
