/*
 * Static facade over StoreService.impl, forwarding the market id, payment availability, dirty flag
 * and last purchase state. The price and priceAdjust dictionaries belong to this class. They are
 * null before Init and replaced with empty ones on every Init.
 */
using System.Collections.Generic;

public class StoreControl : SingletonMB<StoreControl> {
	public static string marketId {
		get {
			return StoreService.impl.marketId;
		}
	}

	public static bool canMakePayments {
		get {
			return StoreService.impl.canMakePayments;
		}
	}

	public static Dictionary<string, string> price {
		get;
		protected set;
	}

	public static Dictionary<string, float> priceAdjust {
		get;
		protected set;
	}

	public static bool isDirty {
		get {
			return StoreService.impl.isDirty;
		}
	}

	public static TYPE_PURCHASE lastPurchaseState {
		get {
			return StoreService.impl.lastPurchaseState;
		}
	}

	public static void Init(string[] storeProdIds, System.Action<bool> onComplete) {
		// Resetting both dictionaries here drops any prices gathered earlier before the store
		// reinitializes.
		price = new Dictionary<string, string>();
		priceAdjust = new Dictionary<string, float>();
		StoreService.impl.Init(storeProdIds, onComplete);
	}

	public static void CheckPendingPurchases(System.Action<bool> onComplete) {
		StoreService.impl.CheckPendingPurchases(onComplete);
	}

	public static void Purchase(string _gameProdId, System.Action<bool> onComplete, string _prodName = null) {
		StoreService.impl.Purchase(_gameProdId, onComplete, _prodName);
	}
}
