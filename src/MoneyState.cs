/*
 * Shows one currency balance in a label, polling the global money data every half second and
 * rewriting the label only when the value changes. The shown balance starts at 0 and follows
 * G.MONEY once that exists. Currency types other than the three listed read as 0.
 */
using System.Collections;
using UnityEngine;

public class MoneyState : MonoBehaviour {

	[SerializeField]
	private UILabel lbMoney;
	[SerializeField]
	protected TYPE_MONEY moneyType;

	private int curMoney;
	private Coroutine moneyUpdater;

	private void Awake() {
		Init();
	}

	private void OnEnable() {
		// Deactivating the object stops its coroutines, so the poll restarts on each enable once
		// Init has started it.
		if(moneyUpdater != null) {
			StopCoroutine(moneyUpdater);
			moneyUpdater = StartCoroutine(UpdateMoney());
		}
	}

	protected virtual void Init() {
		SetCurMoney(0);
		moneyUpdater = StartCoroutine(UpdateMoney());
	}

	private void SetCurMoney(int money) {
		curMoney = money;
		// "N0" groups thousands with no decimals, e.g. 12500 becomes 12,500 in an English culture.
		lbMoney.text = curMoney.ToString("N0");
	}

	private int GetMoney() {
		switch(moneyType) {
			case TYPE_MONEY.bube:
				return G.MONEY.bube;
			case TYPE_MONEY.coin:
				return G.MONEY.coin;
			case TYPE_MONEY.cube:
				return G.MONEY.cube;
		}
		return 0;
	}

	private IEnumerator UpdateMoney() {
		while(true) {
			if(G.MONEY != null && GetMoney() != curMoney){
				SetCurMoney(GetMoney());
			}
			yield return new WaitForSeconds(0.5f);
		}
	}

}
