/*
 * Defines the game's server API as virtual methods for a subclass to override. Each method takes
 * an optional DRequestParam and reports back through an onSuccess callback with a dictionary or an
 * onError callback with a TYPE_ERROR_MSG. In this base, five methods call onSuccess with null at
 * once: UnlockAllStage and the four Report methods for abuse, logs, ad watching and promotion.
 * Every other method, Ping included, does nothing and calls neither callback. GSApi.impl holds the
 * subclass instance in use.
 */
using System.Collections.Generic;
using UnityEngine;

public class GSApiImpl
{

	public GSApiImpl()
	{
	}

	/// <summary>
	/// Reports success with a null payload before returning, so onSuccess must be non-null and
	/// handlers must accept a null dictionary; onError is never called here.
	/// </summary>
	public virtual void UnlockAllStage(System.Action<Dictionary<string, object>> onSuccess, System.Action<TYPE_ERROR_MSG> onError)
	{
		onSuccess(null);
	}

	/// <summary>
	/// The request parameter is optional, and the base sends nothing; there is no callback through
	/// which to report a result.
	/// </summary>
	public virtual void Ping(DRequestParam rp = null)
	{
	}

	/// <summary>
	/// Like UnlockAllStage, completes at once with onSuccess(null) and ignores rp.
	/// </summary>
	public virtual void ReportAbusing(DRequestParam rp, System.Action<Dictionary<string, object>> onSuccess, System.Action<TYPE_ERROR_MSG> onError)
	{
		onSuccess(null);
	}

	public virtual void ReportLog(DRequestParam rp, System.Action<Dictionary<string, object>> onSuccess, System.Action<TYPE_ERROR_MSG> onError)
	{
		onSuccess(null);
	}

	public virtual void ReportWatchAd(DRequestParam rp, System.Action<Dictionary<string, object>> onSuccess, System.Action<TYPE_ERROR_MSG> onError)
	{
		onSuccess(null);
	}

	public virtual void ReportPromotion(DRequestParam rp, System.Action<Dictionary<string, object>> onSuccess, System.Action<TYPE_ERROR_MSG> onError)
	{
		onSuccess(null);
	}

	/// <summary>
	/// From here on the base bodies are empty. Neither callback fires, so a caller that waits for
	/// one gets no reply unless a subclass overrides the method.
	/// </summary>
	public virtual void GetResources(DRequestParam rp, System.Action<Dictionary<string, object>> onSuccess, System.Action<TYPE_ERROR_MSG> onError)
	{
	}

	public virtual void CheckAccounts(DRequestParam rp, System.Action<Dictionary<string, object>> onSuccess, System.Action<TYPE_ERROR_MSG> onError)
	{
	}

	public virtual void InitAccount(DRequestParam rp, System.Action<Dictionary<string, object>> onSuccess, System.Action<TYPE_ERROR_MSG> onError)
	{
	}

	/// <summary>
	/// Unlike most calls this one takes no DRequestParam, so an override has to get any request
	/// data from elsewhere.
	/// </summary>
	public virtual void Unregist(System.Action<Dictionary<string, object>> onSuccess, System.Action<TYPE_ERROR_MSG> onError)
	{
	}

	public virtual void UnregistCancel(DRequestParam rp, System.Action<Dictionary<string, object>> onSuccess, System.Action<TYPE_ERROR_MSG> onError)
	{
	}

	public virtual void SleepCancel(DRequestParam rp, System.Action<Dictionary<string, object>> onSuccess, System.Action<TYPE_ERROR_MSG> onError)
	{
	}

	public virtual void ChangeAlarmStatus(DRequestParam rp, System.Action<Dictionary<string, object>> onSuccess, System.Action<TYPE_ERROR_MSG> onError)
	{
	}

	public virtual void ChangeCharacter(DRequestParam rp, System.Action<Dictionary<string, object>> onSuccess, System.Action<TYPE_ERROR_MSG> onError)
	{
	}

	public virtual void ChangeNickname(DRequestParam rp, System.Action<Dictionary<string, object>> onSuccess, System.Action<TYPE_ERROR_MSG> onError)
	{
	}

	public virtual void GetFriends(DRequestParam rp, System.Action<Dictionary<string, object>> onSuccess, System.Action<TYPE_ERROR_MSG> onError)
	{
	}

	/// <summary>
	/// The method is spelled InvateFriends, and an override must use that exact name to replace it.
	/// </summary>
	public virtual void InvateFriends(DRequestParam rp, System.Action<Dictionary<string, object>> onSuccess, System.Action<TYPE_ERROR_MSG> onError)
	{
	}

	public virtual void SendKey(DRequestParam rp, System.Action<Dictionary<string, object>> onSuccess, System.Action<TYPE_ERROR_MSG> onError)
	{
	}

	public virtual void AskKey(DRequestParam rp, System.Action<Dictionary<string, object>> onSuccess, System.Action<TYPE_ERROR_MSG> onError)
	{
	}

	public virtual void GetGameLobby(DRequestParam rp, System.Action<Dictionary<string, object>> onSuccess, System.Action<TYPE_ERROR_MSG> onError)
	{
	}

	public virtual void GetCrazyLobby(DRequestParam rp, System.Action<Dictionary<string, object>> onSuccess, System.Action<TYPE_ERROR_MSG> onError)
	{
	}

	public virtual void GetKeyStatus(System.Action<Dictionary<string, object>> onSuccess, System.Action<TYPE_ERROR_MSG> onError)
	{
	}

	/// <summary>
	/// The four shop product list calls take only callbacks and no request parameter.
	/// </summary>
	public virtual void GetCubeShopProducts(System.Action<Dictionary<string, object>> onSuccess, System.Action<TYPE_ERROR_MSG> onError)
	{
	}

	public virtual void GetCoinShopProducts(System.Action<Dictionary<string, object>> onSuccess, System.Action<TYPE_ERROR_MSG> onError)
	{
	}

	public virtual void GetEventShopProducts(System.Action<Dictionary<string, object>> onSuccess, System.Action<TYPE_ERROR_MSG> onError)
	{
	}

	public virtual void GetGatchaShopProducts(System.Action<Dictionary<string, object>> onSuccess, System.Action<TYPE_ERROR_MSG> onError)
	{
	}

	/// <summary>
	/// BuyKey through BuyRetryCrazyMode share one signature. None of them reports a result in the
	/// base, so a purchase flow needs an override to complete.
	/// </summary>
	public virtual void BuyKey(DRequestParam rp, System.Action<Dictionary<string, object>> onSuccess, System.Action<TYPE_ERROR_MSG> onError)
	{
	}

	public virtual void BuyGatcha(DRequestParam rp, System.Action<Dictionary<string, object>> onSuccess, System.Action<TYPE_ERROR_MSG> onError)
	{
	}

	public virtual void BuyEvent(DRequestParam rp, System.Action<Dictionary<string, object>> onSuccess, System.Action<TYPE_ERROR_MSG> onError)
	{
	}

	public virtual void BuyCoin(DRequestParam rp, System.Action<Dictionary<string, object>> onSuccess, System.Action<TYPE_ERROR_MSG> onError)
	{
	}

	public virtual void BuyCoinAmount(DRequestParam rp, System.Action<Dictionary<string, object>> onSuccess, System.Action<TYPE_ERROR_MSG> onError)
	{
	}

	public virtual void BuyRevive(DRequestParam rp, System.Action<Dictionary<string, object>> onSuccess, System.Action<TYPE_ERROR_MSG> onError)
	{
	}

	public virtual void BuyRetryCrazyMode(DRequestParam rp, System.Action<Dictionary<string, object>> onSuccess, System.Action<TYPE_ERROR_MSG> onError)
	{
	}

	/// <summary>
	/// GenPayload and VerifyPayload are empty here, so a flow that calls one and continues in its
	/// onSuccess stalls in the base.
	/// </summary>
	public virtual void GenPayload(DRequestParam rp, System.Action<Dictionary<string, object>> onSuccess, System.Action<TYPE_ERROR_MSG> onError)
	{
	}

	public virtual void VerifyPayload(DRequestParam rp, System.Action<Dictionary<string, object>> onSuccess, System.Action<TYPE_ERROR_MSG> onError)
	{
	}

	/// <summary>
	/// Unlike the Report methods near the top, ReportFailPurchase reports nothing back in the base.
	/// </summary>
	public virtual void ReportFailPurchase(DRequestParam rp, System.Action<Dictionary<string, object>> onSuccess, System.Action<TYPE_ERROR_MSG> onError)
	{
	}

	public virtual void VerifyCoupon(DRequestParam rp, System.Action<Dictionary<string, object>> onSuccess, System.Action<TYPE_ERROR_MSG> onError)
	{
	}

	public virtual void PrepareAdventureMode(DRequestParam rp, System.Action<Dictionary<string, object>> onSuccess, System.Action<TYPE_ERROR_MSG> onError)
	{
	}

	/// <summary>
	/// isTutorial is ignored in the base; only an override can act on it.
	/// </summary>
	public virtual void StartAdventureMode(bool isTutorial, DRequestParam rp, System.Action<Dictionary<string, object>> onSuccess, System.Action<TYPE_ERROR_MSG> onError)
	{
	}

	/// <summary>
	/// isClear is passed ahead of rp, and the base drops it along with the callbacks.
	/// </summary>
	public virtual void ReportAdventureModeResult(bool isClear, DRequestParam rp, System.Action<Dictionary<string, object>> onSuccess, System.Action<TYPE_ERROR_MSG> onError)
	{
	}

	/// <summary>
	/// The crazy-mode prepare, start and result calls mirror the adventure trio, with isClear only
	/// on the result call.
	/// </summary>
	public virtual void PrepareCrazyMode(DRequestParam rp, System.Action<Dictionary<string, object>> onSuccess, System.Action<TYPE_ERROR_MSG> onError)
	{
	}

	public virtual void StartCrazyMode(DRequestParam rp, System.Action<Dictionary<string, object>> onSuccess, System.Action<TYPE_ERROR_MSG> onError)
	{
	}

	public virtual void ReportCrazyModeResult(bool isClear, DRequestParam rp, System.Action<Dictionary<string, object>> onSuccess, System.Action<TYPE_ERROR_MSG> onError)
	{
	}

	/// <summary>
	/// The Race2 and Race5 Prepare calls take no request parameter, while their Start and Report
	/// calls do.
	/// </summary>
	public virtual void PrepareRace2Mode(System.Action<Dictionary<string, object>> onSuccess, System.Action<TYPE_ERROR_MSG> onError)
	{
	}

	public virtual void StartRace2Mode(DRequestParam rp, System.Action<Dictionary<string, object>> onSuccess, System.Action<TYPE_ERROR_MSG> onError)
	{
	}

	public virtual void ReportRace2ModeResult(DRequestParam rp, System.Action<Dictionary<string, object>> onSuccess, System.Action<TYPE_ERROR_MSG> onError)
	{
	}

	public virtual void PrepareRace5Mode(System.Action<Dictionary<string, object>> onSuccess, System.Action<TYPE_ERROR_MSG> onError)
	{
	}

	public virtual void StartRace5Mode(DRequestParam rp, System.Action<Dictionary<string, object>> onSuccess, System.Action<TYPE_ERROR_MSG> onError)
	{
	}

	public virtual void ReportRace5ModeResult(DRequestParam rp, System.Action<Dictionary<string, object>> onSuccess, System.Action<TYPE_ERROR_MSG> onError)
	{
	}

	/// <summary>
	/// GetRaceReplay needs rp, unlike GetRaceRecords and GetRaceRanks, which take only callbacks.
	/// </summary>
	public virtual void GetRaceReplay(DRequestParam rp, System.Action<Dictionary<string, object>> onSuccess, System.Action<TYPE_ERROR_MSG> onError)
	{
	}

	public virtual void GetRaceRecords(System.Action<Dictionary<string, object>> onSuccess, System.Action<TYPE_ERROR_MSG> onError)
	{
	}

	public virtual void GetRaceRanks(System.Action<Dictionary<string, object>> onSuccess, System.Action<TYPE_ERROR_MSG> onError)
	{
	}

	/// <summary>
	/// The event, spin and pot reward claims take only callbacks, while the collection claim below
	/// takes rp.
	/// </summary>
	public virtual void ClaimEventRewards(System.Action<Dictionary<string, object>> onSuccess, System.Action<TYPE_ERROR_MSG> onError)
	{
	}

	public virtual void ClaimSpinRewards(System.Action<Dictionary<string, object>> onSuccess, System.Action<TYPE_ERROR_MSG> onError)
	{
	}

	public virtual void ClaimPotRewards(System.Action<Dictionary<string, object>> onSuccess, System.Action<TYPE_ERROR_MSG> onError)
	{
	}

	public virtual void ClaimCollectionRewards(DRequestParam rp, System.Action<Dictionary<string, object>> onSuccess, System.Action<TYPE_ERROR_MSG> onError)
	{
	}

	/// <summary>
	/// The quest progress call and the quest reward claim both take rp, and both stay silent in the
	/// base.
	/// </summary>
	public virtual void GetQuestProgress(DRequestParam rp, System.Action<Dictionary<string, object>> onSuccess, System.Action<TYPE_ERROR_MSG> onError)
	{
	}

	public virtual void ClaimQuestRewards(DRequestParam rp, System.Action<Dictionary<string, object>> onSuccess, System.Action<TYPE_ERROR_MSG> onError)
	{
	}

	/// <summary>
	/// GetMailList takes only callbacks while ReadMail takes rp, and neither answers in the base.
	/// </summary>
	public virtual void GetMailList(System.Action<Dictionary<string, object>> onSuccess, System.Action<TYPE_ERROR_MSG> onError)
	{
	}

	public virtual void ReadMail(DRequestParam rp, System.Action<Dictionary<string, object>> onSuccess, System.Action<TYPE_ERROR_MSG> onError)
	{
	}
}
