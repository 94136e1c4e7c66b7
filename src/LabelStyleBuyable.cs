/*
 * Turns a price label red with a black outline while the player holds less of the chosen currency
 * than the price, and restores the label's original style otherwise. Init captures the label's
 * starting look, and SetData chooses the currency and price. Update then runs a checker delegate
 * every frame; it is a no-op for cash and a balance comparison for coin, cube and bube.
 * setLackMark makes the label change only on transitions, not on every frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LabelStyleBuyable : MonoBehaviour {

	/// <summary>
	/// Snapshot of the label style that RestoreMoneyMark writes back.
	/// </summary>
	private struct MarkInfo {
		public Color color;
		public Color effectColor;
		public Vector2 effectDistance;
		public UILabel.Effect effectStyle;
	}

	/// <summary>
	/// Maps each non-cash currency to a read of the current balance; filled in Awake.
	/// </summary>
	private Dictionary<TYPE_MONEY, Func<int>> curMoneyGetter;
	private UILabel lblPrice;
	private TYPE_MONEY moneyType;
	private int price;
	private MarkInfo originMarkInfo;
	private bool setLackMark;
	private bool set;
	private Action moneyLackChecker = delegate {};

	public void Init(UILabel _lblPrice) {
		lblPrice = _lblPrice;

		// Init must run before a lack mark can be restored, because the snapshot is taken here.
		InitOriginMarkInfo();
	}

	public void SetCashData() {
		SetData(TYPE_MONEY.cash, 0);
	}

	public void SetData(TYPE_MONEY _moneyType, int _price) {
		// Restoring first returns a previously red label to its original style before the new
		// price is checked.
		RestoreMoneyMark();

		moneyLackChecker = delegate {};
		set = false;
		moneyType = _moneyType;
		// Cash prices are never compared, so the checker stays a no-op and set stays false.
		if(moneyType == TYPE_MONEY.cash) {
			return;
		}

		price = _price;
		moneyLackChecker = CheckMoneyLack;
		set = true;
	}

	private void Awake() {
		curMoneyGetter = new Dictionary<TYPE_MONEY, Func<int>>();
		curMoneyGetter.Add(TYPE_MONEY.coin, GetCurCoin);
		curMoneyGetter.Add(TYPE_MONEY.cube, GetCurGem);
		curMoneyGetter.Add(TYPE_MONEY.bube, GetCurBlackGem);
	}

	private void OnEnable() {
		// Only re-arms after a non-cash SetData; a later cash SetData clears set, so
		// the check is never re-armed for a cash type.
		if(set) {
			moneyLackChecker = CheckMoneyLack;
		}
	}

	private void Update() {
		moneyLackChecker();
	}

	private void InitOriginMarkInfo() {
		originMarkInfo = new MarkInfo();
		originMarkInfo.color = lblPrice.color;
		originMarkInfo.effectColor = lblPrice.effectColor;
		originMarkInfo.effectDistance = lblPrice.effectDistance;
		originMarkInfo.effectStyle = lblPrice.effectStyle;
	}

	private int GetCurCoin() {
		return G.MONEY.coin;
	}

	private int GetCurGem() {
		return G.MONEY.cube;
	}

	private int GetCurBlackGem() {
		return G.MONEY.bube;
	}

	private void CheckMoneyLack() {
		if(IsMoneyLack()) {
			SetMoneyLackMark();
		} else {
			RestoreMoneyMark();
		}
	}

	private bool IsMoneyLack() {
		// Strict comparison: with a price of 500, 300 coins marks the label and exactly 500
		// restores it. Currency types other than coin, cube and bube have no getter, so a non-cash
		// SetData must use one of those three.
		return curMoneyGetter[moneyType]() < price;
	}

	private void SetMoneyLackMark() {
		// The guard limits the style write to the frame where the balance first falls short.
		if(setLackMark) {
			return;
		}

		lblPrice.color = Color.red;
		lblPrice.effectColor = Color.black;
		lblPrice.effectDistance = new Vector2(4.0f, 4.0f);
		lblPrice.effectStyle = UILabel.Effect.Outline;
		setLackMark = true;
	}

	private void RestoreMoneyMark() {
		if(!setLackMark) {
			return;
		}

		lblPrice.color = originMarkInfo.color;
		lblPrice.effectColor = originMarkInfo.effectColor;
		lblPrice.effectDistance = originMarkInfo.effectDistance;
		lblPrice.effectStyle = originMarkInfo.effectStyle;
		setLackMark = false;
	}
}
