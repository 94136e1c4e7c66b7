/*
 * Translates game events into calls on JallaVexControl.instance. Most tracking methods build a
 * string-keyed dictionary, usually with a "cid" identifier plus extra fields. They pass it with an
 * inherited event-tag constant to _CustomEvent, which serializes it to JSON with MiniJSON and
 * reports it as custom data. Init, TrackLogin and TrackPurchasing call the SDK directly and skip
 * the CanLogging check. SetUserId and the purchase methods read the inherited user and purchase
 * objects rather than their own arguments.
 */
using System.Collections.Generic;
using System.Diagnostics;

using MiniJSON;

/// <summary>
/// Reports game events to the JallaVex SDK. Most events pass through _CustomEvent, which drops them
/// while CanLogging is false.
/// </summary>
public sealed class AnalyticServiceJallaVex : AnalyticServiceImpl
{
	public AnalyticServiceJallaVex() : base() { }

	/// <summary>
	/// Returns false as written, so _CustomEvent, SetUserId and TrackPurchaseComplete all return
	/// before reaching the SDK.
	/// </summary>
	private bool CanLogging() { return false; }

	private void _CustomEvent(string eventTag, Dictionary<string, object> parameters)
	{
		if (!CanLogging()) return;
		// Json.Serialize keeps int values as JSON numbers and strings as quoted strings, so fields
		// such as "score" and "amount" differ in type on the wire.
		JallaVexControl.instance.ReportCustomData(eventTag, Json.Serialize(parameters));
	}

	public override void Init() 
	{
		JallaVexControl.instance.InitDataSDK();
		JallaVexControl.instance.ReportLaunchApplition();
	}
    
    /// <summary>
    /// Ignores uid and name and reads the inherited user instead. A registration is sent only when
    /// user is non-null and flagged isNew.
    /// </summary>
    public override void SetUserId(string uid, string name=null)
	{
		if (!CanLogging()) return;
		
		if (user != null && user.isNew)
		{
			JallaVexControl.instance.TrackRegist(user.uid);
		}
	}
    
  	public override void TrackPage(string page)
	{
		var parameters = new Dictionary<string, object>();
		parameters["cid"] = page;
		
		_CustomEvent(EVENT_PAGE_VIEW, parameters);
	}

    #region [ Errors ]
	/// <summary>
	/// The description key is added only for a non-empty desc, so null and "" both leave it out of
	/// the payload.
	/// </summary>
	public override void TrackClientError(string code, string where, string desc="")
	{
		var parameters = new Dictionary<string, object>();
		parameters["cid"] = code;
		parameters["where"] = where;
		if (!string.IsNullOrEmpty(desc))
			parameters["description"] = desc;
		
		_CustomEvent(EVENT_ERROR_CLIENT, parameters);
	}

	public override void TrackServerError(string code, string where, string desc="")
	{
		var parameters = new Dictionary<string, object>();
		parameters["cid"] = code;
		parameters["where"] = where;
		if (!string.IsNullOrEmpty(desc))
			parameters["description"] = desc;
		
		_CustomEvent(EVENT_ERROR_SEREVR, parameters);
	}

	public override void RecordCustomException(string name, string reason, string stackTrace)
	{
		// Sends custom exceptions as client errors: the EVENT_CUSTOM_EXCEPTION tag becomes the
		// code and "name: reason" becomes where. For example, name "IOException" and reason "Disk
		// full" give where "IOException: Disk full".
		TrackClientError(EVENT_CUSTOM_EXCEPTION, name + ": " + reason, AnalyticService.ParseStackTraceToString(stackTrace));
	}

	public override void RecordCustomException(string name, string reason, StackTrace stackTrace)
	{
		// Converts the StackTrace to text and delegates to the string overload, so both overloads
		// produce the same event.
		RecordCustomException(name, reason, stackTrace.ToString());
	}
    #endregion

	/// <summary>
	/// Ignores platformType and is not gated by CanLogging. It calls ReportServerLogin before
	/// TrackLogin with gameId.
	/// </summary>
	public override void TrackLogin(string platformType, string gameId)
	{
		JallaVexControl.instance.ReportServerLogin();
		JallaVexControl.instance.TrackLogin(gameId);
	}
	public override void TrackPromotionClickDownload(string appId)
	{
		var parameters = new Dictionary<string, object>();
		parameters["appId"] = appId;
		
		_CustomEvent(EVENT_PROMOTION_CLICK, parameters);
	}
	public override void TrackPromotionInstalled(string appId)
	{
		var parameters = new Dictionary<string, object>();
		parameters["appId"] = appId;
		
		_CustomEvent(EVENT_PROMOTION_INSTALLED, parameters);
	}

	#region [ TUTORIAL ]
	public override void TrackUIFlowTutorial(int tutorialId)
	{
		var parameters = new Dictionary<string, object>();
		// For example, tutorialId 3 gives cid "TUTO_UF_S_3".
		parameters["cid"] = string.Format("TUTO_UF_S_{0}", tutorialId);
		parameters["success"] = "1";
		
		_CustomEvent(EVENT_TUTORIAL_COMPLETE, parameters);
	}
	public override void TrackUIStageTutorial(int stageId)
	{
		var parameters = new Dictionary<string, object>();
		parameters["cid"] = string.Format("TUTO_US_S_{0}", stageId);
		parameters["success"] = "1";
		
		_CustomEvent(EVENT_TUTORIAL_COMPLETE, parameters);
	}
	public override void TrackInGameTutorial(int stageId, int tutorialId)
	{
		var parameters = new Dictionary<string, object>();
		// For example, stage 4 with tutorial 2 gives "TUTO_IG_S_4_2".
		parameters["cid"] = string.Format("TUTO_IG_S_{0}_{1}", stageId, tutorialId);
		parameters["success"] = "1";
		
		_CustomEvent(EVENT_TUTORIAL_COMPLETE, parameters);
	}
	public override void TrackInGameTutorialStart(int stageId, int tutorialId)
	{
		var parameters = new Dictionary<string, object>();
		// Start and End build the same "TUTO_IG_L_" cid and use the same event tag. Only success
		// tells them apart: "0" for start, "1" for end.
		parameters["cid"] = string.Format("TUTO_IG_L_{0}_{1}", stageId, tutorialId);
		parameters["success"] = "0";
		
		_CustomEvent(EVENT_TUTORIAL_COMPLETE, parameters);
	}
	public override void TrackInGameTutorialEnd(int stageId, int tutorialId)
	{
		var parameters = new Dictionary<string, object>();
		parameters["cid"] = string.Format("TUTO_IG_L_{0}_{1}", stageId, tutorialId);
		parameters["success"] = "1";
		
		_CustomEvent(EVENT_TUTORIAL_COMPLETE, parameters);
	}
	#endregion

	#region [ ADVENTURE ]
	public override void TrackAdventurePlaying(int stageId)
	{
		var parameters = new Dictionary<string, object>();
		parameters["cid"] = string.Format("ADV_{0}", stageId);
		
		_CustomEvent(EVENT_ADV_PLAYING, parameters);
	}
	public override void TrackAdventureClear(int stageId, bool clear, int score, int time, int star, string mission)
	{
		var parameters = new Dictionary<string, object>();
		parameters["cid"] = string.Format("ADV_{0}", stageId);
		// success is the string "1" or "0", while score, time and stars stay ints and serialize as
		// numbers.
		parameters["success"] = clear ? "1" : "0";
		parameters["score"] = score;
		parameters["time"] = time;
		parameters["stars"] = star;
		parameters["mission"] = mission;
		
		_CustomEvent(EVENT_ADV_CLEAR, parameters);
	}
	#endregion

	#region [ CRAZY ]
	public override void TrackCrazyPlaying(int crazyId, int step)
	{
		var parameters = new Dictionary<string, object>();
		// For example, crazyId 7 at step 3 gives cid "CRA_7_3". The Clear variant builds the same
		// cid.
		parameters["cid"] = string.Format("CRA_{0}_{1}", crazyId, step);
		
		_CustomEvent(EVENT_CRA_PLAYING, parameters);
	}
	public override void TrackCrazyClear(int crazyId, int step, bool clear, int score, int time)
	{
		var parameters = new Dictionary<string, object>();
		parameters["cid"] = string.Format("CRA_{0}_{1}", crazyId, step);
		parameters["success"] = clear ? "1" : "0";
		parameters["score"] = score;
		parameters["time"] = time;
		
		_CustomEvent(EVENT_CRA_CLEAR, parameters);
	}
	#endregion

	#region [ RACE5 ]
	public override void TrackRace5Playing(int leagueId, int stageId)
	{
		var parameters = new Dictionary<string, object>();
		// leagueId is not part of cid, so the same stage in different leagues shares a cid and
		// differs only in the "league" field.
		parameters["cid"] = string.Format("RAC5_{0}", stageId);
		parameters["league"] = leagueId;
		
		_CustomEvent(EVENT_RAC5_PLAYING, parameters);
	}
	public override void TrackRace5Clear(int leagueId, int stageId, bool clear, int score, int time, int rank)
	{
		var parameters = new Dictionary<string, object>();
		parameters["cid"] = string.Format("RAC5_{0}", stageId);
		parameters["success"] = clear ? "1" : "0";
		parameters["league"] = leagueId;
		parameters["score"] = score;
		parameters["time"] = time;
		parameters["rank"] = rank;
		
		_CustomEvent(EVENT_RAC5_CLEAR, parameters);
	}
	#endregion

	#region [ RACE2 ]
	public override void TrackRace2Playing(TYPE_PVP type, int stageId)
	{
		var parameters = new Dictionary<string, object>();
		parameters["cid"] = string.Format("RAC2_{0}", stageId);
		// The enum is cast to int so it serializes as a JSON number.
		parameters["vs"] = (int)type;
		
		_CustomEvent(EVENT_RAC2_PLAYING, parameters);
	}

	public override void TrackRace2Clear(TYPE_PVP type, int stageId, bool clear, int score, int time, int rank, int turn)
	{
		var parameters = new Dictionary<string, object>();
		parameters["cid"] = string.Format("RAC2_{0}", stageId);
		parameters["success"] = clear ? "1" : "0";
		parameters["vs"] = (int)type;
		parameters["score"] = score;
		parameters["time"] = time;
		parameters["rank"] = rank;
		parameters["turn"] = turn;
		
		_CustomEvent(EVENT_RAC2_CLEAR, parameters);
	}
	#endregion

	public override void TrackSocial(string action, int amount=1)
	{
		var parameters = new Dictionary<string, object>();
		parameters["cid"] = action;
		// amount is sent as a string here, unlike the int score fields, so the default 1
		// serializes as "1".
		parameters["amount"] = amount.ToString();
		
		_CustomEvent(EVENT_SOCIAL, parameters);
	}
	
	public override void TrackWatch(string scene, string code="")
	{
		var parameters = new Dictionary<string, object>();
		parameters["cid"] = scene;
		if (!string.IsNullOrEmpty(code))
			parameters["code"] = code;
		
		_CustomEvent(EVENT_WATCH, parameters);
	}

	public override void TrackWatchComplete(string scene, string code="")
	{
		var parameters = new Dictionary<string, object>();
		parameters["cid"] = scene;
		if (!string.IsNullOrEmpty(code))
			parameters["code"] = code;
		
		_CustomEvent(EVENT_WATCH_COMPLETE, parameters);
	}

	/// <summary>
	/// where is optional and is left out when empty. amount is sent as a string.
	/// </summary>
	public override void TrackBuy(string name, int amount=1, string where="")
	{
		var parameters = new Dictionary<string, object>();
		parameters["cid"] = name;
		if (!string.IsNullOrEmpty(where))
			parameters["where"] = where;
		parameters["amount"] = amount.ToString();
		
		_CustomEvent(EVENT_BUY, parameters);
	}

	public override void TrackBuyComplete(string name, int amount=1, string where="")
	{
		var parameters = new Dictionary<string, object>();
		parameters["cid"] = name;
		// Unlike TrackBuy, the completion event always carries success "1".
		parameters["success"] = "1";
		if (!string.IsNullOrEmpty(where))
			parameters["where"] = where;
		parameters["amount"] = amount.ToString();
		
		_CustomEvent(EVENT_BUY_COMPLETE, parameters);
	}

	public override void TrackUse(string name, int amount=1, string where="")
	{
		var parameters = new Dictionary<string, object>();
		parameters["cid"] = name;
		parameters["success"] = "1";
		if (!string.IsNullOrEmpty(where))
			parameters["where"] = where;
		parameters["amount"] = amount.ToString();
		
		_CustomEvent(EVENT_USE, parameters);
	}
    
    #region [ BILLING ]
	/// <summary>
	/// Ignores productId, price and payload and reports fields of the inherited purchase. It is not
	/// gated by CanLogging and is skipped only when purchase is null.
	/// </summary>
	public override void TrackPurchasing(string productId, float price, string payload)
	{
		if (purchase == null) return;

		JallaVexControl.instance.TrackPayStart(purchase.orderId, purchase.store, purchase.currency, purchase.price);
	}
	
	public override void TrackPurchaseComplete(string productId, float price)
	{
		// Both guards must pass. The three SDK calls then share purchase.orderId, and ReportPay
		// receives the price as a string.
		if (!CanLogging()) return;
		if (purchase == null) return;
		JallaVexControl.instance.ReportPay(purchase.orderId, purchase.price.ToString());
		JallaVexControl.instance.TrackPay(purchase.orderId, purchase.store, purchase.currency, purchase.price);
		JallaVexControl.instance.TrackDD(purchase.orderId, purchase.currency, purchase.price);
	}
    #endregion
}
