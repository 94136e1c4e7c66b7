using System;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

/// <summary>
/// The list of promoted apps, fetched once at start-up (PanelUpdate) from @LINK_PROMOTION. The list
/// is a JSON array with one object per app:
///   [{"appId":"com.example.game","action":"Install","imgPopup":"http://…/popup.png",
///     "imgThumb":"http://…/thumb.png","extra":"10,20,30"}]
/// appId is the app's bundle id (store page, install check), action names a
/// PromotionRewardActionType, imgPopup and imgThumb are the images of the lobby popup and of the
/// reward popup, and extra holds the cleared-stage ids after which the lobby shows the popup.
/// </summary>
public static class PromotionControl {
	public enum PromotionRewardActionType {
		Install,
	}

	public class PromotionData {
		public string appId;
		public PromotionRewardActionType action;
		public string imgPopup;
		public string imgThumb;
		public string extra;
	}

	// appIds whose install reward was shown, joined by '|'
	private const string MARKED_KEY = "_PROMOTION_IDS_";

	private static List<PromotionData> datas;

	public static bool hasData {
		get { return !datas.IsNullOrEmpty(); }
	}

	/// <summary>
	/// Calls back true when the list was read, false when the download or the JSON failed (the
	/// list held before stays then).
	/// </summary>
	public static void FetchData(string _url, Action<bool> _onComplete) {
		RequestUtil.TextData(_url, delegate(string _text) {
			_onComplete(Parse(_text));
		}, delegate(TYPE_ERROR_MSG _type) {
			Debug.LogError(string.Format("[PromotionControl] FetchData:: {0}", _type));
			_onComplete(false);
		});
	}

	private static bool Parse(string _text) {
		List<object> list = Json.Deserialize(_text) as List<object>;
		if (list == null) {
			return false;
		}

		List<PromotionData> result = new List<PromotionData>();
		try {
			foreach (object e in list) {
				Dictionary<string, object> json = (Dictionary<string, object>)e;
				PromotionData data = new PromotionData();
				data.appId = json["appId"].ToString();
				data.action = (PromotionRewardActionType)Enum.Parse(typeof(PromotionRewardActionType), json["action"].ToString());
				data.imgPopup = json["imgPopup"].ToString();
				data.imgThumb = json["imgThumb"].ToString();
				data.extra = json["extra"].ToString();
				result.Add(data);
			}
		} catch (Exception ex) {
			Debug.LogError(string.Format("[PromotionControl] Parse:: {0}", ex.Message));
			return false;
		}

		datas = result;
		return true;
	}

	public static PromotionData Get(string _appId) {
		return datas == null ? null : datas.Find(e => e.appId == _appId);
	}

	/// <summary>
	/// The apps promoted with _type, in list order. With _excludeSelf the running app is left out:
	/// being installed, it would otherwise claim its own install reward.
	/// </summary>
	public static List<PromotionData> GetAll(PromotionRewardActionType _type, bool _excludeSelf) {
		List<PromotionData> result = new List<PromotionData>();
		if (datas == null) {
			return result;
		}
		string selfId = _excludeSelf ? DeviceService.impl.GetApplicationID() : null;
		foreach (PromotionData data in datas) {
			if (data.action == _type && data.appId != selfId) {
				result.Add(data);
			}
		}
		return result;
	}

	public static bool IsMarked(string _appId) {
		string[] marks = PlayerPrefs.GetString(MARKED_KEY, string.Empty).Split('|');
		return Array.IndexOf(marks, _appId) > -1;
	}

	public static void MarkApp(string _appId) {
		if (IsMarked(_appId)) {
			return;
		}
		string marks = PlayerPrefs.GetString(MARKED_KEY, string.Empty);
		PlayerPrefs.SetString(MARKED_KEY, string.IsNullOrEmpty(marks) ? _appId : marks + "|" + _appId);
	}

	/// <summary>
	/// Asks the device (DeviceService) whether the app is installed.
	/// </summary>
	public static bool IsInstalled(PromotionData _data) {
		return DeviceService.impl.IsInstalled(_data.appId);
	}
}
