/*
 * Base for a bonus offered for watching an ad after a result. Init reads the rewards from the
 * result data, and PlayAct slides the offer in only when rewards exist and the ad request has not
 * failed; otherwise it ends at once. Clicking the ad button blocks the screen and watches an ad.
 * On success it reports the watch to the server with the subclass's scene id. A server success
 * hides the offer and runs the subclass's reward animation, with a skip button shown until that
 * animation ends. Subclasses supply the scene id, the tracking id and the play and skip reward
 * steps.
 */
using System.Collections.Generic;
using UnityEngine;


public abstract class ResultRewardAdBase : MonoBehaviour
{
	#region Inspector
	[SerializeField] GameObject root;
	[SerializeField] UIButton btnAd;
	[SerializeField] UIButton btnSkipRewardAct;
	[SerializeField] TweenPosition tweenAct;
	#endregion


	#region Field
	protected List<DReward> rewardList;
	#endregion


	#region AbstractMethod
	protected abstract int GetRequestID();

	protected abstract void PlayRewardAct(System.Action _onEnd);
	protected abstract void SkipRewardAct(System.Action _onEnd);

	protected abstract string GetTrackID();
	#endregion


	#region Public
	public virtual void Init(Dictionary<string, object> _json)
	{
		rewardList = new List<DReward>();

		// Without a "lucky" entry the list stays empty and the buttons stay unhooked, so PlayAct
		// and SkipAct just end.
		if (!_json.Has("lucky"))
		{
			return;
		}

		List<object> _luckyList = _json["lucky"] as List<object>;
		for (int ii = 0; ii < _luckyList.Count; ++ii)
		{
			rewardList.Add(new DReward(_luckyList[ii] as Dictionary<string, object>));
		}

		if (0 < rewardList.Count)
		{
			// Buttons get handlers only when there is something to award.
			EventDelegate.Set(btnAd.onClick, OnClick_Ad);
			EventDelegate.Set(btnSkipRewardAct.onClick, OnClick_SkipRewardAct);
		}
	}


	public void Disable()
	{
		root.SetActive(false);

		tweenAct.enabled = false;
	}


	public void PlayAct(System.Action _onEnd)
	{
		// Same guard as SkipAct, so the panel stays hidden whenever nothing can be awarded.
		if (AdService.impl.IsFailedRequest() || rewardList.Count == 0)
		{
			_onEnd();
			return;
		}

		root.SetActive(true);

		tweenAct.enabled = true;
		tweenAct.SetOnFinished(
			() => 
			{
				_onEnd();
			});
		tweenAct.ResetToBeginning();
		tweenAct.PlayForward();
	}


	public void SkipAct(System.Action _onEnd)
	{
		if (AdService.impl.IsFailedRequest() || rewardList.Count == 0)
		{
			_onEnd();
			return;
		}

		root.SetActive(true);

		tweenAct.enabled = false;
		tweenAct.transform.localPosition = tweenAct.to;

		_onEnd();
	}
	#endregion


	#region UnityCallback
	void Awake()
	{
		Disable();

		btnSkipRewardAct.gameObject.SetActive(false);
	}
	#endregion


	#region PrivateMethod
	void OnClick_SkipRewardAct()
	{
		btnSkipRewardAct.gameObject.SetActive(false);

		SkipRewardAct(
			() => 
			{ 
				
			});
	}

	void OnClick_Ad()
	{
		PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.normal);

		AnalyticService.impl.TrackWatch(GetTrackID(), string.Empty);

		bool _isAvailable = AdService.impl.available;
		if (!_isAvailable)
		{
			AdService.impl.Reset();
		}

		AdService.impl.WatchAd(OnComplete_WatchAd);
	}
	#endregion


	#region Callback
	void OnComplete_WatchAd(AdService.AdResultType _result)
	{
		PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);

		// Results other than Success and Error only remove the screen block.
		if (_result == AdService.AdResultType.Success)
		{
			RequestReward();
		}
		else if (_result == AdService.AdResultType.Error)
		{
			PopupControl.OpenPopup(TYPE_POPUP.adError);
		}
	}
	#endregion


	#region Request
	void RequestReward()
	{
		PopupControl.ToggleMiniLoadingPopup(true);

		DRequestParam _param = new DRequestParam();
		_param.Add("scene", GetRequestID());

		GSApi.impl.ReportWatchAd(_param, OnSuccess_RequestReward, OnError_RequestReward);
	}

	void OnSuccess_RequestReward(Dictionary<string, object> _json)
	{
		PopupControl.ToggleMiniLoadingPopup(false);

		AnalyticService.impl.TrackWatchComplete(GetTrackID(), string.Empty);

		Disable();

		// The skip button is visible only while the reward animation runs; clicking it also hides
		// it.
		btnSkipRewardAct.gameObject.SetActive(true);

		PlayRewardAct(
			() => 
			{
				btnSkipRewardAct.gameObject.SetActive(false);
			});
	}

	void OnError_RequestReward(TYPE_ERROR_MSG _type)
	{
		PopupControl.ToggleMiniLoadingPopup(false);
	}
	#endregion
}
