/*
 * Talks to the game's status web service. A service check can block the game with maintenance or
 * store-update popups, and on success it swaps in the API host, CDN host, data version and
 * localization version. The class also fetches notices, lobby notice counts and the exit-app
 * promotion, and it verifies coupons. Each request stores its caller's callback in a field for
 * that kind of request, builds a URL from the fixed constants and shared request defaults, and
 * passes it to a request utility whose handlers finish in a matching _Final method. Only one
 * callback per kind is held, so a second call before the first answers replaces it.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using MiniJSON;
using UnityEngine;

public sealed class GSStatus433 : GSStatusImpl
{
	public GSStatus433()
	{
	}

	const string SSN = "1007";
	const string FILE_NO = "0";
	const string ZONE_ID = "1";
	const string WORLD_ID = "1";

	/// <summary>
	/// Set only when a successful service check reports versionStatus 5; nothing shown resets it,
	/// and while it is set the notice list fetch is skipped.
	/// </summary>
	bool isReviewVersion = false;

	private string GetBundleId()
	{
		return CDSettings.config.aosBundleId;
	}

	public override bool IsReviewVersion()
	{
		return this.isReviewVersion;
	}

	public override string GetNoticePopupUrl()
	{
		// ftt_pusn is empty for guest logins, and ftt_fp is the MD5 of ssn, platform type, that
		// same pusn value, world id and user id concatenated in that order, so the hash covers
		// exactly the values sent in the query.
		return G.API_HOST_ROOT + string.Format("/udw/list.php?ssn={0}&market={1}&zone={2}&country={3}&lang={4}&ftt_ptype={5}&ftt_pusn={6}&ftt_world={7}&ftt_gusn={8}&ftt_fp={9}",
			SSN
			, StoreControl.marketId
			, ZONE_ID
			, DRequestDefaultParam.COUNTRY
			, DRequestDefaultParam.LANGUAGE
			, DRequestDefaultParam.PF_TYPE
			, (DRequestDefaultParam.PF_TYPE == SocialService.guest.platformCode ? string.Empty : DRequestDefaultParam.PF_ID)
			, WORLD_ID
			, G.ME.uid
			, ConvertUtil.MD5(SSN + DRequestDefaultParam.PF_TYPE + (DRequestDefaultParam.PF_TYPE == SocialService.guest.platformCode ? string.Empty : DRequestDefaultParam.PF_ID) + WORLD_ID + G.ME.uid));
	}

	public override string GetNoticeLobbyPopupUrl()
	{
		// Same query and hash as the notice popup URL; only the path differs.
		return G.API_HOST_ROOT + string.Format("/udw/lobbylist.php?ssn={0}&market={1}&zone={2}&country={3}&lang={4}&ftt_ptype={5}&ftt_pusn={6}&ftt_world={7}&ftt_gusn={8}&ftt_fp={9}",
			SSN
			, StoreControl.marketId
			, ZONE_ID
			, DRequestDefaultParam.COUNTRY
			, DRequestDefaultParam.LANGUAGE
			, DRequestDefaultParam.PF_TYPE
			, (DRequestDefaultParam.PF_TYPE == SocialService.guest.platformCode ? string.Empty : DRequestDefaultParam.PF_ID)
			, WORLD_ID
			, G.ME.uid
			, ConvertUtil.MD5(SSN + DRequestDefaultParam.PF_TYPE + (DRequestDefaultParam.PF_TYPE == SocialService.guest.platformCode ? string.Empty : DRequestDefaultParam.PF_ID) + WORLD_ID + G.ME.uid));
	}

	public override string GetFaqUrl(string uid, string name = "")
	{
		// The localized @LINK_HELPDESK text is the format string, so it must use placeholders 0 to
		// 5 for uid, escaped name, escaped device model, app version, escaped OS string and market
		// id; uid, version and market go in unescaped.
		return string.Format(Localization2.Get("@LINK_HELPDESK")
			, uid
			, WWW.EscapeURL(name)
			, WWW.EscapeURL(SystemInfo.deviceModel)
			, CDSettings.instance.version
			, WWW.EscapeURL(SystemInfo.operatingSystem)
			, StoreControl.marketId);
	}

	public override void ResetServiceStatus(GSStatus.ServiceStatusResetType type = GSStatus.ServiceStatusResetType.Default)
	{
		// Store pushes the next allowed check 60 seconds ahead; every other type only re-arms a
		// check after the first success.
		switch (type)
		{
			case GSStatus.ServiceStatusResetType.Store: ProcResetServiceStatus_Store(); break;
			default: ProcResetServiceStatus_Default(); break;
		}
	}

	public override void CheckServiceStatus(System.Action onComplete, GSStatus.ServiceStatusCheckType type = GSStatus.ServiceStatusCheckType.Default)
	{
		// A skipped check still calls onComplete at once, so callers carry on as if it had passed.
		if(CanCheckServiceStatus(type) == false)
		{
			onComplete();
			return;
		}

		ProcCheckServiceStatus(onComplete);
	}

	public override void GetNoticeData(System.Action onComplete)
	{
		ProcGetNoticeData(onComplete);
	}

	public override void GetNoticeDataLastUpdated(System.Action onComplete)
	{
		ProcGetNoticeDataLastUpdated(onComplete);
	}

	public override void GetEndingPromotionData(System.Action onComplete)
	{
		ProcGetEndingPromotionData(onComplete);
	}

	public override void VerifyCoupon(System.Action<int> onComplete, string coupon)
	{
		ProcVerifyCoupon(onComplete, coupon);
	}

	#region VERIFY_COUPON

	System.Action<int> onCompleteVerifyCoupon = null;
	private void ProcVerifyCoupon(System.Action<int> onComplete, string coupon)
	{
		// Only one pending coupon callback is kept; a second verify before the first answers
		// replaces it.
		this.onCompleteVerifyCoupon = onComplete;

		string platformType = string.Empty;
		string platformId = string.Empty;

		// Game login takes priority; friend-platform ids are used only when the friend platform is
		// logged in without the game, and device ids when neither is.
		if (SocialControl.isFriendLoggedIn && !SocialControl.isGameLoggedIn)
		{
			platformType = DRequestDefaultParam.PF_FRIEND_TYPE;
			platformId = DRequestDefaultParam.PF_FRIEND_ID;
		}
		else if (SocialControl.isGameLoggedIn)
		{
			platformType = DRequestDefaultParam.PF_GAME_TYPE;
			platformId = DRequestDefaultParam.PF_GAME_ID;
		}
		else
		{
			platformType = DRequestDefaultParam.PF_DEVICE_TYPE;
			platformId = DRequestDefaultParam.PF_DEVICE_ID;
		}

		// The configured udwCoupon format receives ssn, uid, platform type, platform id, zone and
		// coupon as placeholders 0 to 5; the result is sent web-safe Base64 encoded as verify,
		// with the raw coupon alongside.
		string plain = string.Format(CDSettings.current.udwCoupon
			, SSN
			, G.ME.uid
			, platformType
			, platformId
			, ZONE_ID
			, coupon);
		DRequestParam p = new DRequestParam();
		p.Add("verify", ConvertUtil.StringToWebSafeBase64(plain));
		p.Add("coupon", coupon);

		GSApi.impl.VerifyCoupon(p, this.ProcVerifyCoupon_Complete, this.ProcVerifyCoupon_Error);
	}

	private void ProcVerifyCoupon_Error(TYPE_ERROR_MSG type)
	{
		// A request error reports result 301 through the int overload, which also clears the
		// coupon callback.
		ProcGetEndingPromotionData_Final(301);
	}

	private void ProcVerifyCoupon_Complete(Dictionary<string, object> json)
	{
		// The reply must carry a numeric result, since neither the indexer nor int.Parse has a
		// fallback; the value is passed on unchanged.
		int result = int.Parse(json["result"].ToString());
		ProcGetEndingPromotionData_Final(result);
	}

	private void ProcGetEndingPromotionData_Final(int result)
	{
		// The field is cleared before the callback runs, so a callback that starts another verify
		// keeps its new callback; the other _Final methods follow the same order.
		Action<int> temp = this.onCompleteVerifyCoupon;
		this.onCompleteVerifyCoupon = null;
		if (temp != null) temp(result);
	}
	#endregion

	#region ENDING PROMOTION
	System.Action onCompleteGetEndingPromotionData = null;

	private void ProcGetEndingPromotionData(Action onComplete)
	{
		this.onCompleteGetEndingPromotionData = onComplete;
		string url = G.API_HOST_ROOT + string.Format("/udw/GetEndingInfo.php?ssn={0}&market={1}&zone={2}",
			SSN,
			StoreControl.marketId,
			ZONE_ID);

		RequestUtil.TextData(url, this.ProcGetEndingPromotionData_Complete, this.ProcGetEndingPromotionData_Error);
	}

	private void ProcGetEndingPromotionData_Error(TYPE_ERROR_MSG type)
	{
		// Errors still complete the caller and leave earlier promotion URLs unchanged.
		ProcGetEndingPromotionData_Final();
	}

	private void ProcGetEndingPromotionData_Complete(string data)
	{
		Dictionary<string, object> json = Json.Deserialize(data) as Dictionary<string, object>;

		// Keys missing from the reply leave the earlier PanelExitApp values in place.
		if (json.Has("ImageURL"))
		{
			PanelExitApp.urlImg = json["ImageURL"].ToString();
		}
		if (json.Has("PageURL"))
		{
			PanelExitApp.urlPage = json["PageURL"].ToString();
		}
		if (json.Has("LinkURL"))
		{
			PanelExitApp.urlLink = json["LinkURL"].ToString();
		}

		ProcGetEndingPromotionData_Final();
	}

	private void ProcGetEndingPromotionData_Final()
	{
		Action temp = this.onCompleteGetEndingPromotionData;
		this.onCompleteGetEndingPromotionData = null;
		if (temp != null) temp();
	}
	#endregion ENDING PROMOTION

	#region NOTICE DATA
	System.Action onCompleteGetNoticeData = null;

	private void ProcGetNoticeData(Action onComplete)
	{
		// is review version
		if (this.isReviewVersion == true)
		{
			// Review builds complete at once without a request, so G.NOTICE keeps whatever it
			// already held.
			onComplete();
			return;
		}

		// process
		this.onCompleteGetNoticeData = onComplete;
		string url = G.API_HOST_ROOT + string.Format("/udw/GetNoticeList.php?ssn={0}&market={1}&zone={2}&lang={3}&country={4}",
			SSN,
			StoreControl.marketId,
			ZONE_ID,
			DRequestDefaultParam.LANGUAGE,
			DRequestDefaultParam.COUNTRY);

		RequestUtil.TextData(url, this.ProcGetNoticeData_Complete, this.ProcGetNoticeData_Error);
	}

	private void ProcGetNoticeData_Error(TYPE_ERROR_MSG type)
	{
		// On error the previous notice list is kept and the caller still completes.
		ProcGetNoticeData_Final();
	}

	private void ProcGetNoticeData_Complete(string data)
	{
		// json parse
		G.NOTICE.infos.Clear();

		// The old list has already been cleared, so a reply with neither Event nor Notice leaves
		// it empty; events are added before notices.
		Dictionary<string, object> json = Json.Deserialize(data) as Dictionary<string, object>;

		if (json.Has("Event"))
		{
			Dictionary<string, object> eventDic = (json["Event"] as Dictionary<string, object>);

			if (eventDic.Has("List"))
			{
				foreach (object listData in (eventDic["List"] as List<object>))
				{
					// Entries are cast to dictionaries, so a list item of any other JSON type
					// arrives as null.
					G.NOTICE.Add(TYPE_NOTICE.events, listData as Dictionary<string, object>);
				}
			}
		}

		if (json.Has("Notice"))
		{
			Dictionary<string, object> eventDic = (json["Notice"] as Dictionary<string, object>);

			if (eventDic.Has("List"))
			{
				foreach (object listData in (eventDic["List"] as List<object>))
				{
					G.NOTICE.Add(TYPE_NOTICE.notice, listData as Dictionary<string, object>);
				}
			}
		}

		// finish
		ProcGetNoticeData_Final();
	}


	private void ProcGetNoticeData_Final()
	{
		Action temp = this.onCompleteGetNoticeData;
		this.onCompleteGetNoticeData = null;
		if (temp != null) temp();
	}
	#endregion

	#region NOTICE LAST UPDATED
	System.Action onCompleteGetNoticeDataLastUpdated = null;

	private void ProcGetNoticeDataLastUpdated(Action onComplete)
	{
		this.onCompleteGetNoticeDataLastUpdated = onComplete;
		string url = G.API_HOST_ROOT + string.Format("/udw/lobbyinfo.php?ssn={0}&market={1}&zone={2}&country={3}&lang={4}",
			SSN,
			StoreControl.marketId,
			ZONE_ID,
			DRequestDefaultParam.COUNTRY,
			DRequestDefaultParam.LANGUAGE);

		RequestUtil.TextData(url, this.ProcGetNoticeDataLastUpdated_Complete, this.ProcGetNoticeDataLastUpdated_Error);
	}

	private void ProcGetNoticeDataLastUpdated_Error(TYPE_ERROR_MSG type)
	{
		// On error the stored lobby count and stamp stay as they were.
		ProcGetNoticeDataLastUpdated_Final();
	}

	private void ProcGetNoticeDataLastUpdated_Complete(string data)
	{
		// json parse
		Dictionary<string, object> json = Json.Deserialize(data) as Dictionary<string, object>;

		// lobby_count and latest_stamp are each applied only when present under data, and both are
		// parsed as int.
		if (json.Has("data"))
		{
			Dictionary<string, object> dataInfo = json["data"] as Dictionary<string, object>;

			if (dataInfo.Has("lobby_count"))
			{
				G.NOTICE.SetLobbyNoticeCount(int.Parse(dataInfo["lobby_count"].ToString()));
			}

			if (dataInfo.Has("latest_stamp"))
			{
				G.NOTICE.SetLatestStamp(int.Parse(dataInfo["latest_stamp"].ToString()));
			}
		}

		// finish
		ProcGetNoticeDataLastUpdated_Final();
	}

	private void ProcGetNoticeDataLastUpdated_Final()
	{
		Action temp = this.onCompleteGetNoticeDataLastUpdated;
		this.onCompleteGetNoticeDataLastUpdated = null;
		if (temp != null) temp();
	}
	#endregion

	private void ProcResetServiceStatus_Default()
	{
		// Before the first successful check, updated is already false, so this reset only matters
		// after a success.
		if (this.isFirst == false)
		{
			this.updated = false;
		}
	}

	private void ProcResetServiceStatus_Store()
	{
		// Checks compare against the timestamp minus one, so a store reset at 2000 stores 2060,
		// and the first check is allowed at 2061.
		this.nextRequestTime = TimeUtil.GetTimeStamp() + 60f;
	}

	#region SERVICE STATUS CHECK
	/// <summary>
	/// isFirst turns false and updated turns true only on a successful check; after that, updated
	/// refuses checks until a default reset.
	/// </summary>
	bool isFirst = true;
	bool updated = false;
	/// <summary>
	/// A new check may run only once the timestamp minus one reaches this value; -1 lets the first
	/// check run immediately.
	/// </summary>
	float nextRequestTime = -1f;
	System.Action onCompleteCheckServiceStatus = null;

	private bool CanCheckServiceStatus(GSStatus.ServiceStatusCheckType type)
	{
		// Resume-triggered checks are ignored until one check has succeeded.
		if (type == GSStatus.ServiceStatusCheckType.Resume && this.isFirst == true)
		{
			return false;
		}

		if (this.updated == true)
		{
			return false;
		}

		float serverTimeStamp = TimeUtil.GetTimeStamp() - 1f;

		if (serverTimeStamp < this.nextRequestTime)
		{
			return false;
		}

		return true;
	}

	private void ProcCheckServiceStatus(System.Action onComplete)
	{
		// Stores the timestamp minus one plus 60. A check at 1000 stores 1059, so a check at 1059
		// is refused and one at 1060 runs.
		float serverTimeStamp = TimeUtil.GetTimeStamp() - 1f;
		this.nextRequestTime = serverTimeStamp + 60f;

		// process
		this.onCompleteCheckServiceStatus = onComplete;
		// The udw block screen closes only on the success path; every other outcome leaves it open
		// and never calls onComplete.
		PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.udw);

		// udwServiceCheck receives ssn, bundle id, market, app version, file number and zone as
		// placeholders 0 to 5.
		string url = string.Format(CDSettings.current.udwServiceCheck
			, SSN
			, GetBundleId()
			, StoreControl.marketId
			, CDSettings.instance.version
			, FILE_NO
			, ZONE_ID);
		RequestUtil.TextData(url, this.ProcCheckServiceStatus_Complete, this.ProcCheckServiceStatus_Error, true);
	}

	private void ProcCheckServiceStatus_Error(TYPE_ERROR_MSG type)
	{
	}

	private void ProcCheckServiceStatus_Complete(string data)
	{
		// A raw reply of -2 shows the maintenance popup without parsing.
		if (data == "-2")
		{
			PopupControl.OpenErrorPopup()
				.SetType(TYPE_ERROR_MSG.maintenance)
				.SetOkCallback(null)
				.Init();
			return;
		}
		Dictionary<string, object> json = Json.Deserialize(data) as Dictionary<string, object>;
		string message = string.Empty;
		// A reply without Code counts as -2, which takes the generic non-zero branch below.
		int code = int.Parse(json.Has("Code") ? json["Code"].ToString() : "-2");

		if (code == 2)	// store
		{
			message = ParseMessage(json, "marketUpdate");

			// Code 2 also replaces the app URL when the reply includes Url.
			if (json.Has("Url"))
			{
				Constants.APP_URL = json["Url"].ToString();
			}

			if (string.IsNullOrEmpty(message))	// is not exist server message? use device language
			{
				PopupControl.OpenErrorPopup()
				.SetType(TYPE_ERROR_MSG.store)
				.SetOkCallback(null)
				.Init();
			}
			else
			{
				PopupControl.OpenErrorPopup()
					.SetType(TYPE_ERROR_MSG.store)
					.SetOkCallback(null)
					.Init();
			}
		}
		else if (code == 1)	// maintenance
		{
			message = ParseMessage(json, "maintenance");
			if (string.IsNullOrEmpty(message))
			{
				PopupControl.OpenErrorPopup()
				.SetType(TYPE_ERROR_MSG.maintenance)
				.SetOkCallback(null)
				.Init();
			}
			else
			{
				PopupControl.OpenErrorPopup()
				.SetType(TYPE_ERROR_MSG.maintenance)
				.SetMessage(message)
				.SetOkCallback(null)
				.Init();
			}
		}
		else if (code != 0)
		{
			// Any other non-zero code is handled like maintenance.
			message = ParseMessage(json, "maintenance");
			if (string.IsNullOrEmpty(message))
			{
				PopupControl.OpenErrorPopup()
				.SetType(TYPE_ERROR_MSG.maintenance)
				.SetOkCallback(null)
				.Init();
			}
			else
			{
				PopupControl.OpenErrorPopup()
				.SetType(TYPE_ERROR_MSG.maintenance)
				.SetMessage(message)
				.SetOkCallback(null)
				.Init();
			}
		}
		else
		{
			// Success needs both Url and ext; without either, the maintenance popup shows and no
			// host or version is updated.
			if ((json.Has("Url") == false) || (json.Has("ext") == false))
			{
				PopupControl.OpenErrorPopup()
				.SetType(TYPE_ERROR_MSG.maintenance)
				.SetOkCallback(null)
				.Init();
				return;
			}

			if (json.Has("data"))
			{
				Dictionary<string, object> data01x = json["data"] as Dictionary<string, object>;

				if (data01x.Has("versionStatus"))
				{

					if (data01x["versionStatus"].ToString() == "4")
					{
						// 심사 아님
					}
					else if (data01x["versionStatus"].ToString() == "5")
					{
						this.isReviewVersion = true;
					}
				}
			}

			string url = json["Url"].ToString();
			// ext is split on '|'. It needs at least three parts: index 0 is the CDN host, and
			// indexes 1 and 2 must be integers for the DB and localization versions.
			string[] ext = json["ext"].ToString().Split(new char[] { '|' });

			G.API_HOST_ROOT = "https://" + url;
			G.API_HOST = G.API_HOST_ROOT + "/api/";
			G.CDN_HOST = ext[0];	// image cdn

			Constants.DB_VERSION = int.Parse(ext[1]);
			// The CDN host is joined without a separator, so ext[0] must end in one. For example,
			// a host of h/ and DB version 12 give h/ldb/12.png.
			Constants.DB_URL = string.Format("{0}ldb/{1}.png", G.CDN_HOST, Constants.DB_VERSION);

			Constants.L10N_VERSION = int.Parse(ext[2]);
			Constants.L10N_URL = string.Format("{0}loc/{1}.png", G.CDN_HOST, Constants.L10N_VERSION);
			Constants.L10N_ZIP_URL = string.Format("{0}loc/{1}.zip", G.CDN_HOST, Constants.L10N_VERSION);

			// Marking updated makes later checks return at once until a default reset.
			this.isFirst = false;
			this.updated = true;
			PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.udw);

			this.ProcCheckServiceStatus_Final();
		}
	}

	private void ProcCheckServiceStatus_Final()
	{
		Action temp = this.onCompleteCheckServiceStatus;
		this.onCompleteCheckServiceStatus = null;
		if (temp != null) temp();
	}
	#endregion

	private string ParseMessage(Dictionary<string, object> json, string globalMessageKey)
	{
		// Starts from Msg, then prefers globalMsg[key].messages in the player's saved language. It
		// uses the device language code when none is saved and falls back to en when that language
		// is missing, and it returns empty when no message exists.
		string result = (json.Has("Msg")) ? json["Msg"].ToString() : string.Empty;
		if (json.Has("globalMsg"))
		{
			Dictionary<string, object> globalMessagesDic = json["globalMsg"] as Dictionary<string, object>;

			if (globalMessagesDic.Has(globalMessageKey))
			{
				Dictionary<string, object> messagesDic = globalMessagesDic[globalMessageKey] as Dictionary<string, object>;

				if (messagesDic.Has("messages"))
				{
					Dictionary<string, object> messagesxDic = messagesDic["messages"] as Dictionary<string, object>;
					string localLanguageCode = EncryptedPlayerPrefs.GetString("Setting.language");

					if (string.IsNullOrEmpty(localLanguageCode))
					{
						localLanguageCode = DeviceService.impl.GetLanguageCode(false);
					}

					// language exist
					if (messagesxDic.Has(localLanguageCode))
					{
						result = messagesxDic[localLanguageCode].ToString();
					}
					// language not exist
					else if (messagesxDic.Has("en"))
					{
						result = messagesxDic["en"].ToString();
					}
				}
			}
		}

		return result;
	}
}
