/*
 * Default store behaviour. marketId is fixed at "12" unless overridden, Init marks payments
 * possible and completes synchronously with true, and CheckPendingPurchases completes with true.
 * Purchase sends the product id for payload verification and records the outcome in
 * lastPurchaseState before calling onComplete. isDirty is never set here, so it stays false.
 */
using System.Collections.Generic;
using UnityEngine;

public class StoreServiceImpl {
	public virtual string marketId {
		get {
			return "12";
		}
	}

	public bool canMakePayments {
		get;
		protected set;
	}
	public bool isDirty {
		get;
		protected set;
	}
	public TYPE_PURCHASE lastPurchaseState {
		get;
		protected set;
	}

	public virtual void Init(string[] storeProdIds, System.Action<bool> onComplete) {
		canMakePayments = true;
		onComplete.Invoke(true);
	}

	public virtual void CheckPendingPurchases(System.Action<bool> onComplete) {
		onComplete.Invoke(true);
	}

	public virtual void Purchase(string gameProdId, System.Action<bool> onComplete, string prodName = null) {
		System.Action<TYPE_ERROR_MSG> error = delegate(TYPE_ERROR_MSG type) {
			Debug.LogError(string.Format("[SOLVONOR::StoreServiceImpl] {0}:: {1}", "Purchase.onError", type));
			lastPurchaseState = TYPE_PURCHASE.fail;
			onComplete.Invoke(false);
		};

		System.Action<Dictionary<string, object>> success = delegate(Dictionary<string, object> json) {
			lastPurchaseState = TYPE_PURCHASE.success;
			onComplete.Invoke(true);
		};

		DRequestParam param = new DRequestParam();
		// The game product id itself is sent under the "receipts" key; the success payload is not
		// inspected.
		param.Add("receipts", gameProdId);

		GSApi.impl.VerifyPayload(param, success, error);
	}
}
