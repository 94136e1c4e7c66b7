/*
 * Turns jump-button input into either a sign action or a jump for the car of the game mode passed
 * to Init. OnPress drops touches while the car blocks them and hands the rest to FireAction, which
 * can also be called directly. FireAction ignores input while the game is paused, while the game
 * or car is not ready, after the car dies, during an effect tween, or when the press state has not
 * changed. A press while a sign is triggered runs that sign's action if the sign has not been used
 * yet, or if it is a pause sign while the car is paused; any other press tries a single or a multi
 * jump.
 */
using UnityEngine;

/// <summary>
/// ジャンプボタンクラス
/// </summary>
public class BtnJump : MonoBehaviour
{
	public UIButton btn;

	private GameModeBase ctlGame;
	private CarActor ctlCar;
	private bool pressedKey = false;
	
	/// <summary>
	/// 初期化
	/// </summary>
	public void Init (GameModeBase _ctlGame)
	{
		ctlGame = _ctlGame;
		// Init must run before any press, because ctlCar is cached here from the game mode.
		ctlCar = ctlGame.ctlCar;
	}

	/// <summary>
	/// リセット
	/// </summary>
	public void Reset()
	{
		// Clearing the shared last-used sign lets the same sign be triggered again after a reset.
		Game.lastTriggeredSign = null;
		pressedKey = false;
	}

	public void Toggle (bool _b)
	{
		if (btn == null) {
		    return;
		}
		btn.isEnabled = _b;
	}
	
	public void OnPress (bool _isDown)
	{
		if (ctlCar.blockTouch) { return; }
		
		FireAction(_isDown);
	}
	
	public void FireAction (bool _isDown)
	{
		if (Game.isPaused) { return; }
		
		if (ctlGame == null || !ctlGame.ready) { return; }
		
		if (!ctlCar.isReady || ctlCar.isDead) {
			return;
		}

		if (ctlCar.ctlParam.effect.hasTween) {
			return;
		}
		
		// Repeated down or repeated up events are dropped, so one touch acts once.
		if (pressedKey == _isDown) {return;}
		
		if (_isDown) {
			pressedKey = true;
		} else {
			pressedKey = false;
		}
		
		bool isTriggerSign = false;
		if (pressedKey) {
			if(Game.triggeredSign != null) {
				if (Game.triggeredSign != Game.lastTriggeredSign ||
				    (Game.triggeredSign.GetType() == typeof(SignPause) && (Game.carPaused)))
				{
					Game.lastTriggeredSign = Game.triggeredSign;
					isTriggerSign = true;
				}
			}
		}
		
		if (isTriggerSign) {
			DoPressSign();
		} else {
			DoJump();
		}
	}
	
	private void DoPressSign ()
	{
		Game.lastTriggeredSign.OnSignAction(ctlCar);
	}
	
	private void DoJump ()
	{
		// A release still reaches this point, and it stops here because pressedKey is false.
		if (!pressedKey || !ctlCar.jumpAvailable || ctlCar.ctlParam.teleport.active) {
			return;
		}
		
		bool jumpSingle = false;
		bool jumpMulti = false;
		
		// A single jump happens only when no jump is active and the jump count is zero or less;
		// every other case is a multi jump.
		if (!ctlCar.ctlParam.jump.active) {
			if (ctlCar.ctlParam.jump.count <= 0) {
				jumpSingle = true;
			} else {
				jumpMulti = true;
			}
		} else {
			jumpMulti = true;
		}

		if (jumpSingle) {
			ctlCar.JumpSingle ();
		} else if (jumpMulti) {
			ctlCar.JumpMulti ();
		}
	}
}
