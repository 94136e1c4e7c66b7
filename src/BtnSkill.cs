/*
 * Drives the ability button for the car of the given game mode. Init stores the game, car and
 * ability, and hides the whole button when there is no ability. It also picks which of four
 * recharge widgets shows progress, based on the recharge type. UpdateStatus, called from outside
 * each time state changes, copies count and progress into that widget and the fever particles. It
 * also shows the full-charge sprite and enables the collider only while the ability is available.
 * A press on an available ability uses it through the car and shows the use effect.
 */
using Cubi;
using UnityEngine;

/// <summary>
/// スキルボタンクラス
/// </summary>
public class BtnSkill : MonoBehaviour
{
	public UIButton btn;
	public WidAbilityRecharge widArsCount;
	public WidAbilityRecharge widArsTime;
	public WidAbilityRecharge widArsComboMax;
	public WidAbilityRecharge widArsComboCount;
	// effect
	public  WidAbilityFeverParticle widArsEffect;
	// button
	public GameObject widBtnFullCharge;
	// use abilityed effect
	public GameObject widEffectUseAbs;

	private WidAbilityRecharge	widArsStatus;
    private GameModeBase ctlGame;
    private CarActor ctlCar;
    private AbilityBase ability;
	private BoxCollider col;
	

    private void Awake ()
    {
		// The collider starts disabled, so the button cannot be pressed before an UpdateStatus
		// call reports that the ability is available.
		col = gameObject.GetComponent<BoxCollider>();
		col.enabled = false;
		NGUITools.SetActive(widBtnFullCharge, false);
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Init (GameModeBase _ctlGame, AbilityBase _ability)
    {
		ctlGame = _ctlGame;
		ctlCar = ctlGame.ctlCar;
		ability = _ability;

		// This local col shadows the collider field and only means that an ability was given.
		bool col = ability != null ? true : false;
		NGUITools.SetActive(gameObject, col);
		NGUITools.SetActive(widEffectUseAbs.gameObject, false);

		widArsEffect.Init();

		if (col) {
			// The count, heartRemain, heartUse and comboFail recharge types all share the count
			// widget.
			switch (ability.rechargeType) {
				case TYPE_ABILITY_RECHARGE.count:
				case TYPE_ABILITY_RECHARGE.heartRemain:
				case TYPE_ABILITY_RECHARGE.heartUse:
				case TYPE_ABILITY_RECHARGE.comboFail:
					widArsStatus = widArsCount;
					break;
				case TYPE_ABILITY_RECHARGE.time:
					widArsStatus = widArsTime;
					break;
				case TYPE_ABILITY_RECHARGE.comboMax:
					widArsStatus = widArsComboMax;
					break;
				case TYPE_ABILITY_RECHARGE.comboCount:
					widArsStatus = widArsComboCount;
					break;
			}
			widArsStatus.Init(ability.count);
		}
    }

	/// <summary>
	/// 状態更新
	/// </summary>
	public void UpdateStatus ()
	{
		// With no ability the button was hidden in Init, so there is nothing to refresh.
		if (ability == null) {
		    return;
		}
		widArsStatus.UpdateCount (ability.count);
		widArsStatus.UpdateProgress (ability.progress);
		widArsEffect.UpdateEmission (ability.progress);
		NGUITools.SetActive(widBtnFullCharge, ability.available);
		col.enabled = ability.available;
	}

	/// <summary>
	/// ボタンを表示切替
	/// </summary>
	public void Toggle (bool _b)
	{
		if (btn == null) {
		    return;
		}
		btn.isEnabled = _b;
	}
	
	/// <summary>
	/// ボタンの状態変更イベント
	/// </summary>
	public void OnPress (bool _isDown)
	{
		if (ctlCar.blockTouch) { return; }
		
		FireAction(_isDown);
	}

    public void FireAction(bool _isDown)
    {
        if (Game.isPaused) return;
        if (ctlGame == null || !ctlGame.ready) return;
        if (!ctlCar.isReady || ctlCar.isDead) return;

        // Only the down event uses the ability; the release is ignored.
        if (_isDown && ability.available)
        {
            ctlCar.UseAbility();
            // The use effect stays active until the next Init hides it again.
            NGUITools.SetActive(widEffectUseAbs.gameObject, true);
        }
    }
}
