/*
 * Wraps RequestManager calls for asset bundles, raw bytes, textures, text, JSON and game API
 * posts, and attaches analytics logging and error popups to each. Most wrappers build two
 * closures. The first is a retry-confirm handler: it records the error, shows a popup through
 * OnRetryConfirm, then retries, gives up, or returns to the title scene. The second is a failure
 * handler that records the error and routes it to OnFailure. Api also reads the server response on
 * success and updates global state such as the user id, server time, token, prices and account
 * data before calling the caller's callback. Textures are cached in persistent storage at a path
 * built by GetCacheFilepath.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

public class RequestUtil
	{
		/// <summary>
		/// Shared, static record of recent Api calls as "requestId:apiKey" entries. Api caps it at
		/// seven entries and sends it with every post as the ZRF field.
		/// </summary>
		private static List<string> apiHistory = new List<string>();

		#region AssetBundle

		/// <summary>
		/// Starts an asset-bundle download and returns the Request so the caller can track it. On a
		/// retry prompt, declining while _restartOnFail is set sends the player to the title scene.
		/// In every other case _req.Retry receives the player's choice, so a decline without
		/// _restartOnFail reaches Retry with false.
		/// </summary>
		public static Request AssetBundle(string _url, int _version, Action<AssetBundle> _successCallback = null, Action<TYPE_ERROR_MSG> _failureCallback = null, bool _restartOnFail = false)
		{
			Action<Request> onRetryConfirmCallback = delegate(Request _req)
			{
				// Records the numeric error code, a label and the URL with the request's error
				// description before the player is asked.
				AnalyticService.impl.RecordCustomException(((int) _req.error).ToString(), "RequestUtil.AssetBundle: internal onRetryConfirm", _url + "\n" + _req.errorDescription);

				OnRetryConfirm(_req.error, delegate(bool _confirm)
				{
					if (_restartOnFail && !_confirm)
						SceneChanger.ChangeToTitle();
					else
						_req.Retry(_confirm);
				});
			};

			// A null callback here makes OnFailure return without showing any popup.
			Action<TYPE_ERROR_MSG> onFailureCallback = _failureCallback;
			Action<Request.HttpError> onFailure = delegate(Request.HttpError _error)
			{
				AnalyticService.impl.RecordCustomException(((int) _error).ToString(), "RequestUtil.AssetBundle: internal onFailure", _url);

				OnFailure(_error, onFailureCallback);
			};

			return RequestManager.GetAssetBundle(_url, _version, _successCallback, onFailure, onRetryConfirmCallback);
		}

		#endregion

		#region Byte

		/// <summary>
		/// Uses the same retry and failure wiring as AssetBundle, for a raw byte download, but
		/// returns nothing.
		/// </summary>
		public static void Byte(string _url, Action<byte[]> _successCallback = null, Action<TYPE_ERROR_MSG> _failureCallback = null, bool _restartOnFail = false)
		{
			Action<Request> onRetryConfirmCallback = delegate(Request _req)
			{
				AnalyticService.impl.RecordCustomException(((int) _req.error).ToString(), "RequestUtil.Byte: internal onRetryConfirm", _url + "\n" + _req.errorDescription);

				OnRetryConfirm(_req.error, delegate(bool _confirm)
				{
					if (_restartOnFail && !_confirm)
						SceneChanger.ChangeToTitle();
					else
						_req.Retry(_confirm);
				});
			};

			Action<TYPE_ERROR_MSG> onFailureCallback = _failureCallback;
			Action<Request.HttpError> onFailure = delegate(Request.HttpError _error)
			{
				AnalyticService.impl.RecordCustomException(((int) _error).ToString(), "RequestUtil.Byte: internal onFailure", _url);

				OnFailure(_error, onFailureCallback);
			};

			RequestManager.GetByte(_url, _successCallback, onFailure, onRetryConfirmCallback);
		}

		#endregion

		#region Texture

		/// <summary>
		/// Loads an image into _uiTexture from one of three sources, checked in order: a non-http
		/// path that exists in persistent storage, the cache file for the URL, or a network
		/// download that is then written to the cache. _callback runs after every outcome,
		/// including a failed download. Nothing runs for a null or empty _url.
		/// </summary>
		public static void Texture(string _url, UITexture _uiTexture, Action _callback = null)
		{
			if (string.IsNullOrEmpty(_url))
				return;

			// 로컬에 있는 파일
			if (!_url.StartsWith("http") && PersistentAssetService.impl.IsExists(_url))
			{
				// The 2x2 size is only a starting size; LoadImage resizes the texture to the
				// decoded image.
				Texture2D tex = new Texture2D(2, 2);
				tex.LoadImage(PersistentAssetService.impl.ReadBytes(_url));

				_uiTexture.mainTexture = tex;

				if (_callback != null)
					_callback();
				return;
			}
			
			// The cache path is derived from the whole URL string, so the same image at two
			// different URLs is cached twice.
			string localPath = GetCacheFilepath(_url);
			if (PersistentAssetService.impl.IsExists(localPath))
			{
				Texture2D tex = new Texture2D(2, 2);
				tex.LoadImage(PersistentAssetService.impl.ReadBytes(localPath));

				_uiTexture.mainTexture = tex;

				if (_callback != null)
					_callback();
			}
			else
			{
				// A failed download still fires the callback so callers waiting on it can
				// continue; the texture is left unchanged.
				Action<Request.HttpError> onFailure = delegate(Request.HttpError _error)
				{
					if (_callback != null)
						_callback();
				};

				Action<Texture2D> onSuccessCallback = delegate(Texture2D _texture)
				{
					_uiTexture.mainTexture = _texture;

					// Re-encodes the downloaded texture as PNG for the cache, so later calls read
					// it through the cached-file branch above.
					PersistentAssetService.impl.WriteBytes(localPath, _texture.EncodeToPNG());

					if (_callback != null)
						_callback();
				};
				RequestManager.GetTexture(Request.HttpMethod.Get, _url, onSuccessCallback, onFailure);
			}
		}

		#endregion

		#region Misc

		/// <summary>
		/// Returns false without touching the texture for empty or non-http URLs, and true once a
		/// load has been started.
		/// </summary>
		public static bool Profile(string _profileUrl, UITexture _uiTexture)
		{
			if(string.IsNullOrEmpty(_profileUrl) || !_profileUrl.StartsWith("http"))
				return false;
			
			string localPath = GetCacheFilepath(_profileUrl);
			// Passing the cache path lets Texture take its local-file branch directly. Otherwise
			// the URL goes through Texture's own cache check and download.
			if(IsCached(localPath))
				Texture(localPath, _uiTexture);
			else
				Texture(_profileUrl, _uiTexture);

			return true;
		}

		/// <summary>
		/// Joins the root (Constants.RES_PATH when _root is null or empty), a slash, and
		/// ConvertUtil.MD5 of the URL.
		/// </summary>
		public static string GetCacheFilepath(string _url, string _root = "")
		{
			return ((string.IsNullOrEmpty(_root)) ? Constants.RES_PATH : _root) + "/" + ConvertUtil.MD5(_url);
		}
		
		/// <summary>
		/// Returns false for empty or non-http input; otherwise reports whether the cache file for
		/// that URL exists.
		/// </summary>
		public static bool IsCached(string _url)
		{
			if(string.IsNullOrEmpty(_url))
				return false;
			if(!_url.StartsWith("http"))
				return false;

			return PersistentAssetService.impl.IsExists(GetCacheFilepath(_url));
		}

		#endregion

		#region TextData

		/// <summary>
		/// Sends a single text GET with no retry-confirm handler, so every error goes straight to
		/// the failure path.
		/// </summary>
		public static void TextDataOnce(string _url, Action<string> _successCallback = null, Action<TYPE_ERROR_MSG> _failureCallback = null)
		{
			Action<TYPE_ERROR_MSG> onFailureCallback = _failureCallback;
			Action<Request.HttpError> onFailure = delegate(Request.HttpError _error)
			{
				AnalyticService.impl.RecordCustomException(((int) _error).ToString(), "RequestUtil.TextDataOnce: internal onFailure", _url);

				OnFailure(_error, onFailureCallback);
			};

			RequestManager.GetText(Request.HttpMethod.Get, _url, _successCallback, onFailure);
		}

		/// <summary>
		/// Like TextDataOnce, but passes a null form, 3 and the same retry-confirm handler used by
		/// AssetBundle and Byte.
		/// </summary>
		public static void TextData(string _url, Action<string> _successCallback = null, Action<TYPE_ERROR_MSG> _failureCallback = null, bool _restartOnFail = false)
		{
			Action<Request> onRetryConfirmCallback = delegate(Request _req)
			{
				AnalyticService.impl.RecordCustomException(((int) _req.error).ToString(), "RequestUtil.TextData: internal onRetryConfirm", _url + "\n" + _req.errorDescription);

				OnRetryConfirm(_req.error, delegate(bool _confirm)
				{
					if (_restartOnFail && !_confirm)
						SceneChanger.ChangeToTitle();
					else
						_req.Retry(_confirm);
				});
			};

			Action<TYPE_ERROR_MSG> onFailureCallback = _failureCallback;
			Action<Request.HttpError> onFailure = delegate(Request.HttpError _error)
			{
				AnalyticService.impl.RecordCustomException(((int) _error).ToString(), "RequestUtil.TextData: internal onFailure", _url);

				OnFailure(_error, onFailureCallback);
			};

			RequestManager.GetText(Request.HttpMethod.Get, _url, null, 3, _successCallback, onFailure, onRetryConfirmCallback);
		}

		/// <summary>
		/// Convenience overload that sends a GET with no form.
		/// </summary>
		public static void TextJson(string _url, Action<Dictionary<string, object>> _successCallback = null, Action<TYPE_ERROR_MSG> _failureCallback = null, bool _restartOnFail = false)
		{
			TextJson(_url, Request.HttpMethod.Get, null, _successCallback, _failureCallback, _restartOnFail);
		}

		/// <summary>
		/// JSON request with the caller's method and form. It uses the same retry and failure
		/// wiring as TextData and hands the dictionary from GetJson to _successCallback.
		/// </summary>
		public static void TextJson(string _url, Request.HttpMethod _method, WWWForm _params, Action<Dictionary<string, object>> _successCallback = null, Action<TYPE_ERROR_MSG> _failureCallback = null, bool _restartOnFail = false)
		{
			Action<Request> onRetryConfirmCallback = delegate(Request _req)
			{
				AnalyticService.impl.RecordCustomException(((int) _req.error).ToString(), "RequestUtil.TextJson: internal onRetryConfirm", _url + "\n" + _req.errorDescription);

				OnRetryConfirm(_req.error, delegate(bool _confirm)
				{
					if (_restartOnFail && !_confirm)
						SceneChanger.ChangeToTitle();
					else
						_req.Retry(_confirm);
				});
			};

			Action<TYPE_ERROR_MSG> onFailureCallback = _failureCallback;
			Action<Request.HttpError> onFailure = delegate(Request.HttpError _error)
			{
				AnalyticService.impl.RecordCustomException(((int) _error).ToString(), "RequestUtil.TextJson: internal onFailure", _url);
				
				OnFailure(_error, onFailureCallback);
			};

			RequestManager.GetJson(_method, _url, _params, false, 3, _successCallback, onFailure, onRetryConfirmCallback);
		}

		#endregion

		#region Api

		/// <summary>
		/// Posts a debug line tagged with the platform, the user id and the current Unix timestamp.
		/// It passes no callbacks, so any result or error is ignored here.
		/// </summary>
		public static void ApiDebug(string _data)
		{
			var param = new WWWForm();
			param.AddField("device-type", Application.platform.ToString());
			param.AddField("uid", UserStorage.User.userId);
			param.AddField("dd", _data + " :: " + TimeUtil.GetTimeStamp());

			RequestManager.GetJson(Request.HttpMethod.Post, "DEBUG", param, false, 0, null, null, null);
		}

		/// <summary>
		/// Sends the shared default parameters, converted to a form, as the request body.
		/// </summary>
		public static void Api(string _apiKey, Action<Dictionary<string, object>> _successCallback = null, Action<TYPE_ERROR_MSG> _failureCallback = null)
		{
			Api(_apiKey, DRequestParam.defaultParam.ToForm(), _successCallback, _failureCallback);
		}

		/// <summary>
		/// Posts to a game API. A key found in Constants.API is appended to G.API_HOST; an unknown
		/// key is used as the URL itself. When G.API_HOST is empty nothing is sent and no callback
		/// runs.
		/// </summary>
		public static void Api(string _apiKey, WWWForm _data, Action<Dictionary<string, object>> _successCallback = null, Action<TYPE_ERROR_MSG> _failureCallback = null)
		{
			if (string.IsNullOrEmpty(G.API_HOST))
			{
				Debug.LogWarning(string.Format("[SOLVONOR::RequestUtil] {0}:: G.API_HOST = NULL , api = {1}", "Api", _apiKey));
				return;
			}
			string url = (Constants.API.Has(_apiKey)) ? G.API_HOST + Constants.API[_apiKey] : _apiKey;

			// Unlike the other wrappers, declining here always returns to the title scene. The
			// popup receives the request's retry count minus one.
			Action<Request> onRetryConfirmCallback = delegate(Request _req)
			{
				AnalyticService.impl.RecordCustomException(((int) _req.error).ToString(), "RequestUtil.Api: internal onRetryConfirm", url + "\n" + _apiKey + "\n" + _req.errorDescription);
				OnRetryConfirm(_req.error, delegate(bool _confirm)
				{
					if (_confirm)
						_req.Retry(_confirm);
					else
						SceneChanger.ChangeToTitle();
				}, _req.retryCount - 1);
			};

			Action<TYPE_ERROR_MSG> onFailureCallback = _failureCallback;
			Action<Request.HttpError> onFailure = delegate(Request.HttpError _error)
			{
				AnalyticService.impl.RecordCustomException(((int) _error).ToString(), "RequestUtil.Api: internal onRetryConfirm", url + "\n" + _apiKey);
				
				OnFailure(_error, onFailureCallback);
			};

			Action<Dictionary<string, object>> onSuccessCallback = _successCallback;
			// Handles the response in a fixed order. A non-zero status code or a kick flag opens a
			// popup and returns before any state is updated or callbacks run.
			Action<Dictionary<string, object>> onSuccess = delegate(Dictionary<string, object> _json)
			{
				// http status
				if (_json.Has("status"))
				{
					var status = _json["status"] as Dictionary<string, object>;

					// status.msg
					if (status.Has("msg"))
					{
						Debug.LogWarning(string.Format("[SOLVONOR::RequestUtil] {0}:: json.status.msg = {1}", "Api", status["msg"].ToString()));
						PopupControl.ShowGameNotification(status["msg"].ToString(), 2.0f);
					}
					// Codes are compared as strings, so a missing code or "0" passes. Any other
					// value is treated as maintenance.
					if (status.Has("code") && status["code"].ToString() != "0")
					{
						Debug.LogWarning(string.Format("[SOLVONOR::RequestUtil] {0}:: {1}", "Api", "json.status.code != 0"));
						PopupControl.OpenErrorPopup().SetType(TYPE_ERROR_MSG.maintenance).SetOkCallback(null).Init();
						return;
					}
				}

				// kick
				if (_json.Has("kick") && _json["kick"].ToString() == "1")
				{
					// Reached only when kick equals "1". The restart popup has no OK callback, and
					// processing stops here.
					Debug.LogWarning(string.Format("[SOLVONOR::RequestUtil] {0}:: json.kick = {1}", "Api", _json["kick"].ToString()));
					PopupControl.OpenErrorPopup().SetType(TYPE_ERROR_MSG.restart).SetOkCallback(null).Init();
					return;
				}

				// FFPP
				if (_json.Has("FFPP") && _json["FFPP"].ToString() == "1")
					G.forceFinishPendingPurchases = true;

				// INIT
				if (_apiKey == "INIT")
				{
					// INIT resets the heartbeat and checks whether local storage belongs to
					// another account. Storage is cleared when the server reports a new user, when
					// no user id is stored, or when the stored id differs from uid.
					SingletonMB<GSHeartBeatControl>.instance.Reset(GSHeartBeat.HeartBeatResetType.All);
					G.isFirstAccessRegist = _json["new"].ToString() == "1";
					if (G.isFirstAccessRegist || string.IsNullOrEmpty(UserStorage.User.userId) || UserStorage.User.userId != _json["uid"].ToString())	
						UserStorage.Clear();
					UserStorage.User.userId = _json["uid"].ToString();

					// G.ME is rebuilt after userId is assigned, so it uses the server's uid.
					G.ME = new DUserMe(UserStorage.User.userId);

					if (_json.Has("lastChapter"))
					{
						// spc is read only together with lastChapter; int.Parse throws if either
						// value is not an integer string.
						DAdventureLobby.CHAPTER_LIMIT = int.Parse(_json["lastChapter"].ToString());
						DAdventureLobby.STAGE_PER_CHAPTER = int.Parse(_json["spc"].ToString());
					}
				}

				// timer
				if (_json.Has("_tm"))
				{
					// The server time in seconds is set before SpeedHackDetector checks against
					// it.
					G.SERVER_TIME.SetTime(int.Parse(_json["_tm"].ToString()));
					SpeedHackDetector.CheckTime(G.SERVER_TIME.time);
				}
				
				// token
				if (_json.Has("tk"))
				{
					// tk holds "token|nonce": for example "abc|42" sets TOKEN to "abc" and NONCE
					// to 42, and the default parameters are then flagged dirty.
					string[] ret = _json["tk"].ToString().Split('|');
					DRequestDefaultParam.TOKEN = ret[0];
					DRequestDefaultParam.NONCE = int.Parse(ret[1]);
					DRequestParam.defaultParam.isDirty = true;
				}

				// gameinfo
				if (_json.Has("_cui"))
				{
					// user_type and device are each optional, but the default parameters are reset
					// whenever _cui is present.
					var gameInfo = _json["_cui"] as Dictionary<string, object>;
					if (gameInfo.Has("user_type"))
						DRequestDefaultParam.USER_TYPE = gameInfo["user_type"].ToString();
					if (gameInfo.Has("device"))
						DRequestDefaultParam.DEVICE = gameInfo["device"].ToString();
					DRequestParam.defaultParam.Reset();
				}

				// ppt
				if (_json.Has("ppt"))
					G.PRICE.UpdateByJson(_json["ppt"] as Dictionary<string, object>);

				// badge
				if (_json.Has("badge"))
					G.BADGE.UpdateByJson(_json["badge"] as Dictionary<string, object>);

				// nqc
				if (_json.Has("nqc"))
					SocialControl.instance.UpdateAchievements(_json["nqc"].ToString().Split(','));


				// account
				if (_json.Has("account"))
				{
					// The account block updates G.ME first and copies its sms, push and public
					// flags into saved settings. It then updates money, battery, ad-ticket and
					// spin state from the same dictionary.
					var account = _json["account"] as Dictionary<string, object>;
					G.ME.UpdateByJson(account);
					UserStorage.Setting.smsStatus = G.ME.smsStatus;
					UserStorage.Setting.pushStatus = G.ME.pushStatus;
					UserStorage.Setting.publicStatus = G.ME.publicStatus;

					G.MONEY.UpdateByJson(account);
					G.BATTERY.UpdateByJson(account);
					G.AD_TICKET.UpdateByJson(account);
					G.SPIN.UpdateByJson(account);
				}
				// kmx arrives as a list and is converted to an int array for the battery.
				if (_json.Has("kmx"))
					G.BATTERY.UpdateByJson((_json["kmx"] as List<object>).ToIntArray());
				// spin
				if (_json.Has("spin"))
					G.SPIN.UpdateByJson(_json["spin"] as List<object>);

				// event
				if (_json.Has("evdata"))
					G.EVENT.UpdateByJson((_json["evdata"] as List<object>)[0] as Dictionary<string, object>);

				// error
				if (_json.Has("error"))
				{
					// error takes precedence over success: storage is cleared, a restart popup is
					// shown, and the success callback does not run.
					Debug.LogWarning(string.Format("[SOLVONOR::RequestUtil] {0}:: json.error = {1}", "Api", _json["error"].ToString()));
					UserStorage.Clear();
					PopupControl.OpenErrorPopup().SetType(TYPE_ERROR_MSG.restart).SetOkCallback(null).Init();
				}
				// error
				else if (_json.Has("success") && _json["success"].ToString() != "0")
				{
					// A non-zero success field shows a bad-request popup whose OK button invokes
					// the caller's failure callback.
					Debug.LogWarning(string.Format("[SOLVONOR::RequestUtil] {0}:: json.success = {1}", "Api", _json["success"].ToString()));
					PopupControl.OpenErrorPopup().SetType(TYPE_ERROR_MSG.badRequest).SetOkCallback(_failureCallback).Init();
				}
				// success
				else
				{
					// Only this branch dispatches the completion event and calls the success
					// callback. The state updates above have already been applied for every
					// response that got this far.
					G.DispatchEvent<EUIEvent>(EventCreator.CompleteNetworkRequest());

					if (onSuccessCallback != null)
						onSuccessCallback(_json);
				}
			};

			// CHECK and INIT bracket a latency measurement. CHECK turns RTT recording on; INIT
			// sends the measured latency as rtt and turns recording off, so INIT needs to follow
			// CHECK.
			if (_apiKey == "CHECK")	// first api for latency
				RequestManager.useRecordRTT = true;
			if (_apiKey == "INIT")	// second api for latency
			{
				_data.AddField("rtt", RequestManager.GetLatency());
				RequestManager.useRecordRTT = false;
			}
			if (_apiKey == "PING")
				SingletonMB<GSHeartBeatControl>.instance.Reset(GSHeartBeat.HeartBeatResetType.All);

			// Appends this call to the shared history before sending. Once an eighth entry is
			// added the oldest is dropped, leaving seven. The joined list, such as
			// "12:CHECK,13:INIT", goes out as ZRF.
			apiHistory.Add(string.Format("{0}:{1}", Request.getLastRequestID(), _apiKey));
			if (apiHistory.Count > 7)
				apiHistory.RemoveAt(0);	
			_data.AddField("ZRF", apiHistory.ToStringArray().Join(","));

			// Keys not in Constants.SYS_API_KEYS are sent with -1 and the retry handler. System
			// keys are sent with 1 and no retry handler, so their errors reach only onFailure.
			if (Constants.SYS_API_KEYS.IndexOf(_apiKey) == -1)
				RequestManager.GetJson(Request.HttpMethod.Post, url, _data, true, -1, onSuccess, onFailure, onRetryConfirmCallback);
			else
				RequestManager.GetJson(Request.HttpMethod.Post, url, _data, true,  1, onSuccess, onFailure, null);
		}

		#endregion

		#region Util

		/**
		 * \brief		현재 실패에 대한 팝업을 띄우는 메서드로
		 * 				Request Class의 threadAbort에서 Passive 방식으로 호출됨 (콜라보 코드 제외)
		 */
		private static void OnRetryConfirm(Request.HttpError _error, Action<bool> _onRetryConfirmCallback, int _retryCount = 0)
		{
			// Maps the HTTP error to a popup type whose confirm button reports the player's choice
			// to _onRetryConfirmCallback. Both server errors and every unlisted error show the
			// server popup, and _retryCount goes to Init.
			switch(_error)
			{
				case Request.HttpError.Offline:
					PopupControl.OpenErrorPopup().SetType(TYPE_ERROR_MSG.offline).SetConfirmCallback(_onRetryConfirmCallback, false).Init(_retryCount);
					break;
				case Request.HttpError.Maintenance:
					PopupControl.OpenErrorPopup().SetType(TYPE_ERROR_MSG.maintenance).SetConfirmCallback(_onRetryConfirmCallback, false).Init(_retryCount);
					break;
				case Request.HttpError.Unauthorized:
					PopupControl.OpenErrorPopup().SetType(TYPE_ERROR_MSG.unauthorized).SetConfirmCallback(_onRetryConfirmCallback, false).Init(_retryCount);
					break;
				case Request.HttpError.Forbidden:
					PopupControl.OpenErrorPopup().SetType(TYPE_ERROR_MSG.badRequest).SetConfirmCallback(_onRetryConfirmCallback, false).Init(_retryCount);
					break;
				case Request.HttpError.RequestTimeout:
					PopupControl.OpenErrorPopup().SetType(TYPE_ERROR_MSG.reqTimeout).SetConfirmCallback(_onRetryConfirmCallback, false).Init(_retryCount);
					break;
				case Request.HttpError.InternalServerError:
				case Request.HttpError.ServiceUnavailable:
				default:
					PopupControl.OpenErrorPopup().SetType(TYPE_ERROR_MSG.server).SetConfirmCallback(_onRetryConfirmCallback, false).Init(_retryCount);
					break;
			}
		}

		/**
		 * \brief		현재 실패에 대한 팝업을 띄우는 메서드
		 * \details		OnRetryConfirm을 제외한 Callback에서의 onSuccess, onFail을 처리해준다.
		 */
		private static void OnFailure(Request.HttpError _error, Action<TYPE_ERROR_MSG> _failureCallback)
		{
			// A null failure callback suppresses every popup, so callers that pass none see no
			// error UI from this path.
			if(_failureCallback == null)
				return;

			// Offline, maintenance and unauthorized popups have no OK callback, so the caller's
			// callback runs only for forbidden, timeout and server errors. Any other error shows
			// the restart popup.
			switch(_error)
			{
				case Request.HttpError.Offline:
					PopupControl.OpenErrorPopup().SetType(TYPE_ERROR_MSG.offline).SetOkCallback(null).Init();
					break;
				case Request.HttpError.Maintenance:
					PopupControl.OpenErrorPopup().SetType(TYPE_ERROR_MSG.maintenance).SetOkCallback(null).Init();
					break;
				case Request.HttpError.Unauthorized:
					PopupControl.OpenErrorPopup().SetType(TYPE_ERROR_MSG.unauthorized).SetOkCallback(null).Init();
					break;
				case Request.HttpError.Forbidden:
					PopupControl.OpenErrorPopup().SetType(TYPE_ERROR_MSG.badRequest).SetOkCallback(_failureCallback).Init();
					break;
				case Request.HttpError.RequestTimeout:
					PopupControl.OpenErrorPopup().SetType(TYPE_ERROR_MSG.reqTimeout).SetOkCallback(_failureCallback).Init();
					break;
				case Request.HttpError.InternalServerError:
				case Request.HttpError.ServiceUnavailable:
					PopupControl.OpenErrorPopup().SetType(TYPE_ERROR_MSG.server).SetOkCallback(_failureCallback).Init();
					break;
				default:
					PopupControl.OpenErrorPopup().SetType(TYPE_ERROR_MSG.restart).SetOkCallback(null).Init();
					break;
			}
		}

		#endregion
}
