/*
 * Keeps one action object per supported item type (score2x, magnet, giant) plus a list of the
 * currently active ones. Create sets the duration from settings scaled by itemTimeScale. It then
 * resets an already active action, or adds and executes a new one. Check removes actions flagged
 * finished and Clear rolls back and removes every action. Unsupported types make Create return -1.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class ItemActionManager {
	[NonSerialized] public GameModeBase ctlGame;
	[NonSerialized] public CarControl ctlCar;
	
	private List<ItemActionBase> actions;
	private Dictionary<int, ItemActionBase> itemActions;


	//===========================================================
	#region Initializer

	public ItemActionManager(GameModeBase _ctlGame, CarControl _ctlCar) {
		this.ctlGame = _ctlGame;
		this.ctlCar = _ctlCar;
		
		this.actions = new List<ItemActionBase> ();
		this.itemActions = new Dictionary<int, ItemActionBase>();
		
		itemActions.Add ((int)TYPE_ITEM.score2x, new IAScore2X (this));
		itemActions.Add ((int)TYPE_ITEM.magnet, new IAMagnet (this));
		itemActions.Add ((int)TYPE_ITEM.giant, new IAGiant (this));
	}

	#endregion

	private float GetItemDuration(TYPE_ITEM _type) {
		return ctlCar.ctlParam.setting.itemTime [(int)_type];
	}

	public float Create(TYPE_ITEM _type) {
		return Create (_type, GetItemDuration (_type));
	}

	/**
	 * 아이템에 대한 Action을 생성합니다.
	 */
	public float Create(TYPE_ITEM _type, float _duration) {
		// _duration이 0보다 작으면 셋팅된 Item Duration값을 취함
		if (_duration <= 0f) {
			// With itemTime 5 and itemTimeScale 2, a duration of 0 becomes 5 here and 10 after
			// scaling.
			_duration = GetItemDuration(_type);
		}


		// The duration lookup can run before this check, so itemTime needs an entry even for
		// unsupported types.
		if (!itemActions.ContainsKey ((int)_type)) {
			return -1f;
		}

		ItemActionBase iab = itemActions [(int)_type];
		iab.duration = _duration * ctlCar.ctlParam.setting.itemTimeScale;
		iab.elapsedTime = 0f;

		bool isNewItem = true;

		// 기존에 생성된 아이템이었다면, Reset 해줌
		for (int i = actions.Count - 1; i >= 0; i--) {
			// itemActions holds one instance per type, so a match is the same object whose
			// duration was just updated.
			if (actions[i].type == iab.type) {
				actions[i].Reset();
				isNewItem = false;
				break;
			}
		}
		
		if (isNewItem) {
			actions.Add (iab);
			iab.Execute();
		}

		return iab.time;
	}

	public void Clear() {
		if (actions.IsNullOrEmpty()) return;

		for (int i = actions.Count - 1; i >= 0; i--) {
			// Clear rolls back with true, whereas Check passes false for forced ends.
			actions [i].Rollback (true);
			actions.RemoveAt (i);
		}
	}

	public void Check() {
		if (actions.IsNullOrEmpty()) return;

		for (int i = actions.Count - 1; i >= 0; i--) {
			if (actions [i].isFinished) {
				// isFinished가 true라는 것은 강제 종료라는 의미이기 때문에 Finished: false 옵션으로 Rollback을 한다.
				actions[i].Rollback(false);
				actions.RemoveAt(i);
			}
		}
	}
}
