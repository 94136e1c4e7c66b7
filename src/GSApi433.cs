/*
 * Maps each game-server operation onto a named command sent through RequestUtil.Api. Each override
 * turns its DRequestParam into form data with ToForm and passes onSuccess and onError on
 * unchanged, so the reply reaches the caller as a string-keyed dictionary or as a TYPE_ERROR_MSG.
 * Methods without an rp parameter send just the command name. A few methods choose between two
 * commands from a bool flag, and Ping alone accepts a null rp and takes no callbacks. The class
 * keeps no state, so it enforces no order between ready, start and result calls.
 */
using System;
using System.Collections.Generic;

/**
 * GSAPI実装
 */
public sealed class GSApi433 : GSApiImpl
{
	// public methods
	public override void Ping(DRequestParam rp = null)
	{
		// A null rp sends the bare command. GSHeartBeat433 relies on this for a normal heartbeat
		// and passes an rp with lout set to 1 when the heartbeat stands for a logout. With no
		// callbacks passed, nothing about the reply comes back to the caller.
		if (rp == null)
		{
			RequestUtil.Api ("PING");
		}
		else
		{
			RequestUtil.Api ("PING", rp.ToForm ());
		}
	}

	/// <summary>
	/// The four Report methods differ only in command name: abuse, debug log, ad watch and
	/// promotion records each go out as the caller's form data.
	/// </summary>
	public override void ReportAbusing (DRequestParam rp, Action<Dictionary<string, object>> onSuccess, Action<TYPE_ERROR_MSG> onError) 
	{
		RequestUtil.Api ("ABUSING_LOG", rp.ToForm (), onSuccess, onError);
	}

	public override void ReportLog (DRequestParam rp, Action<Dictionary<string, object>> onSuccess, Action<TYPE_ERROR_MSG> onError) 
	{
		RequestUtil.Api ("DEBUG_LOG", rp.ToForm (), onSuccess, onError);
	}

	public override void ReportWatchAd (DRequestParam rp, Action<Dictionary<string, object>> onSuccess, Action<TYPE_ERROR_MSG> onError) 
	{
		RequestUtil.Api ("WATCH_AD", rp.ToForm (), onSuccess, onError);
	}

	public override void ReportPromotion(DRequestParam rp, Action<Dictionary<string, object>> onSuccess, Action<TYPE_ERROR_MSG> onError) 
	{
		RequestUtil.Api ("X_PROMOTION", rp.ToForm (), onSuccess, onError);
	}

	/// <summary>
	/// CheckAccounts and InitAccount carry the account data in rp; which fields are needed is set
	/// by the server command and is not checked here.
	/// </summary>
	public override void CheckAccounts(DRequestParam rp, Action<Dictionary<string, object>> onSuccess, Action<TYPE_ERROR_MSG> onError) 
	{
		RequestUtil.Api ("CHECK", rp.ToForm (), onSuccess, onError);
	}

	public override void InitAccount(DRequestParam rp, Action<Dictionary<string, object>> onSuccess, Action<TYPE_ERROR_MSG> onError) 
	{
		RequestUtil.Api ("INIT", rp.ToForm (), onSuccess, onError);
	}

	/// <summary>
	/// Unregistering sends no form data, unlike the unregister and sleep cancellations below, which
	/// both pass rp.
	/// </summary>
	public override void Unregist(Action<Dictionary<string, object>> onSuccess, Action<TYPE_ERROR_MSG> onError) 
	{
		RequestUtil.Api ("USER_UNREG", onSuccess, onError);
	}

	public override void UnregistCancel (DRequestParam rp, Action<Dictionary<string, object>> onSuccess, Action<TYPE_ERROR_MSG> onError) 
	{
		RequestUtil.Api ("USER_UNREG_CANCEL", rp.ToForm (), onSuccess, onError);
	}

	public override void SleepCancel (DRequestParam rp, Action<Dictionary<string, object>> onSuccess, Action<TYPE_ERROR_MSG> onError) 
	{
		RequestUtil.Api ("USER_SLEEP_CANCEL", rp.ToForm (), onSuccess, onError);
	}

	/// <summary>
	/// Alarm, character and nickname changes each send rp to their own USER_ command, so the new
	/// value must already be in rp.
	/// </summary>
	public override void ChangeAlarmStatus(DRequestParam rp, Action<Dictionary<string, object>> onSuccess, Action<TYPE_ERROR_MSG> onError) 
	{
		RequestUtil.Api ("USER_ALARM", rp.ToForm (), onSuccess, onError);
	}

	public override void ChangeCharacter(DRequestParam rp, Action<Dictionary<string, object>> onSuccess, Action<TYPE_ERROR_MSG> onError) 
	{
		RequestUtil.Api ("USER_CPE", rp.ToForm (), onSuccess, onError);
	}

	public override void ChangeNickname(DRequestParam rp, Action<Dictionary<string, object>> onSuccess, Action<TYPE_ERROR_MSG> onError) 
	{
		RequestUtil.Api ("USER_NICK", rp.ToForm (), onSuccess, onError);
	}

	public override void GetFriends (DRequestParam rp, Action<Dictionary<string, object>> onSuccess, Action<TYPE_ERROR_MSG> onError) 
	{
		RequestUtil.Api ("FRIEND", rp.ToForm (), onSuccess, onError);
	}

	public override void InvateFriends (DRequestParam rp, Action<Dictionary<string, object>> onSuccess, Action<TYPE_ERROR_MSG> onError) 
	{
		RequestUtil.Api ("FRIEND_INVITE", rp.ToForm (), onSuccess, onError);
	}

	/// <summary>
	/// Key actions map onto battery commands: sending and asking here, and BuyKey and GetKeyStatus
	/// below, use FRIEND_SEND_BATTERY, FRIEND_REQUEST_BATTERY, BUY_BATTERY and BATTREY_CHECK.
	/// </summary>
	public override void SendKey (DRequestParam rp, Action<Dictionary<string, object>> onSuccess, Action<TYPE_ERROR_MSG> onError) 
	{
		RequestUtil.Api ("FRIEND_SEND_BATTERY", rp.ToForm (), onSuccess, onError);
	}

	public override void AskKey (DRequestParam rp, Action<Dictionary<string, object>> onSuccess, Action<TYPE_ERROR_MSG> onError) 
	{
		RequestUtil.Api ("FRIEND_REQUEST_BATTERY", rp.ToForm (), onSuccess, onError);
	}

	/// <summary>
	/// Adventure mode uses a separate command for each of its three steps: GAME_STAGE_READY here,
	/// an INIT command on start and a CLEAR or FAIL command for the result.
	/// </summary>
	public override void PrepareAdventureMode(DRequestParam rp, Action<Dictionary<string, object>> onSuccess, Action<TYPE_ERROR_MSG> onError) 
	{
		RequestUtil.Api ("GAME_STAGE_READY", rp.ToForm (), onSuccess, onError);
	}

	public override void StartAdventureMode(bool isTutorial, DRequestParam rp, Action<Dictionary<string, object>> onSuccess, Action<TYPE_ERROR_MSG> onError) 
	{
		// Both branches send the same form and only the command differs, so
		// StartAdventureMode(true, rp, ...) goes to GAME_TUTORIAL_INIT and false goes to
		// GAME_STAGE_INIT.
		if (isTutorial)
		{
			RequestUtil.Api ("GAME_TUTORIAL_INIT", rp.ToForm (), onSuccess, onError);
		}
		else
		{
			RequestUtil.Api ("GAME_STAGE_INIT", rp.ToForm (), onSuccess, onError);
		}
	}

	public override void ReportAdventureModeResult(bool isClear, DRequestParam rp, Action<Dictionary<string, object>> onSuccess, Action<TYPE_ERROR_MSG> onError)
	{
		// The outcome is carried by the command name rather than by a form field: isClear true
		// sends GAME_STAGE_CLEAR, and false sends GAME_STAGE_FAIL.
		if (isClear)
		{
			RequestUtil.Api ("GAME_STAGE_CLEAR", rp.ToForm (), onSuccess, onError);
		}
		else
		{
			RequestUtil.Api ("GAME_STAGE_FAIL", rp.ToForm (), onSuccess, onError);
		}
	}

	/// <summary>
	/// Crazy mode follows the same ready, init and clear-or-fail command pattern as adventure mode,
	/// but has no tutorial branch on start.
	/// </summary>
	public override void PrepareCrazyMode(DRequestParam rp, Action<Dictionary<string, object>> onSuccess, Action<TYPE_ERROR_MSG> onError) 
	{
		RequestUtil.Api ("GAME_CRAZY_READY", rp.ToForm (), onSuccess, onError);
	}

	public override void StartCrazyMode(DRequestParam rp, Action<Dictionary<string, object>> onSuccess, Action<TYPE_ERROR_MSG> onError) 
	{
		RequestUtil.Api ("GAME_CRAZY_INIT", rp.ToForm (), onSuccess, onError);
	}

	public override void ReportCrazyModeResult(bool isClear, DRequestParam rp, Action<Dictionary<string, object>> onSuccess, Action<TYPE_ERROR_MSG> onError)
	{
		if (isClear)
		{
			RequestUtil.Api ("GAME_CRAZY_CLEAR", rp.ToForm (), onSuccess, onError);
		}
		else
		{
			RequestUtil.Api ("GAME_CRAZY_FAIL", rp.ToForm (), onSuccess, onError);
		}
	}

	/// <summary>
	/// Race modes differ from the other modes: ready takes no parameters, and the result goes to
	/// one RESULT command with no clear flag, so any outcome has to be carried in rp.
	/// </summary>
	public override void PrepareRace2Mode(Action<Dictionary<string, object>> onSuccess, Action<TYPE_ERROR_MSG> onError)
	{
		RequestUtil.Api ("GAME_RACE2_READY", onSuccess, onError);
	}

	public override void StartRace2Mode(DRequestParam rp, Action<Dictionary<string, object>> onSuccess, Action<TYPE_ERROR_MSG> onError)
	{
		RequestUtil.Api ("GAME_RACE2_INIT", rp.ToForm (), onSuccess, onError);
	}

	public override void ReportRace2ModeResult(DRequestParam rp, Action<Dictionary<string, object>> onSuccess, Action<TYPE_ERROR_MSG> onError)
	{
		RequestUtil.Api ("GAME_RACE2_RESULT", rp.ToForm (), onSuccess, onError);
	}

	/// <summary>
	/// Race5 mirrors Race2 exactly, apart from the RACE5 command names.
	/// </summary>
	public override void PrepareRace5Mode(Action<Dictionary<string, object>> onSuccess, Action<TYPE_ERROR_MSG> onError)
	{
		RequestUtil.Api ("GAME_RACE5_READY", onSuccess, onError);
	}

	public override void StartRace5Mode(DRequestParam rp, Action<Dictionary<string, object>> onSuccess, Action<TYPE_ERROR_MSG> onError) 
	{
		RequestUtil.Api ("GAME_RACE5_INIT", rp.ToForm (), onSuccess, onError);
	}

	public override void ReportRace5ModeResult(DRequestParam rp, Action<Dictionary<string, object>> onSuccess, Action<TYPE_ERROR_MSG> onError) 
	{
		RequestUtil.Api ("GAME_RACE5_RESULT", rp.ToForm (), onSuccess, onError);
	}

	/// <summary>
	/// Lobby data for the normal chapters and for crazy mode come from separate commands, each with
	/// caller-supplied form data.
	/// </summary>
	public override void GetGameLobby (DRequestParam rp, Action<Dictionary<string, object>> onSuccess, Action<TYPE_ERROR_MSG> onError) 
	{
		RequestUtil.Api ("LOBBY_CHAPTER", rp.ToForm (), onSuccess, onError);
	}

	public override void GetCrazyLobby (DRequestParam rp, Action<Dictionary<string, object>> onSuccess, Action<TYPE_ERROR_MSG> onError) 
	{
		RequestUtil.Api ("LOBBY_CRAZY", rp.ToForm (), onSuccess, onError);
	}

	public override void GetKeyStatus (Action<Dictionary<string, object>> onSuccess, Action<TYPE_ERROR_MSG> onError) 
	{
		RequestUtil.Api ("BATTREY_CHECK", onSuccess, onError);
	}
	/// <summary>
	/// Listing mail sends no form data, while ReadMail needs rp.
	/// </summary>
	public override void GetMailList (Action<Dictionary<string, object>> onSuccess, Action<TYPE_ERROR_MSG> onError) 
	{
		RequestUtil.Api ("MAIL", onSuccess, onError);
	}

	public override void ReadMail (DRequestParam rp, Action<Dictionary<string, object>> onSuccess, Action<TYPE_ERROR_MSG> onError) 
	{
		RequestUtil.Api ("MAIL_READ", rp.ToForm (), onSuccess, onError);
	}

	public override void GetQuestProgress (DRequestParam rp, Action<Dictionary<string, object>> onSuccess, Action<TYPE_ERROR_MSG> onError) 
	{
		RequestUtil.Api ("QUEST", rp.ToForm (), onSuccess, onError);
	}

	/// <summary>
	/// Quest progress and quest reward claims are separate commands, and both are driven by rp.
	/// </summary>
	public override void ClaimQuestRewards (DRequestParam rp, Action<Dictionary<string, object>> onSuccess, Action<TYPE_ERROR_MSG> onError) 
	{
		RequestUtil.Api ("QUEST_GET", rp.ToForm (), onSuccess, onError);
	}

	public override void GetRaceReplay (DRequestParam rp, Action<Dictionary<string, object>> onSuccess, Action<TYPE_ERROR_MSG> onError) 
	{
		RequestUtil.Api ("GAME_RACE_REPLAY", rp.ToForm (), onSuccess, onError);
	}

	/// <summary>
	/// Replays take rp, while records and ranks take no parameters and send only the command name.
	/// </summary>
	public override void GetRaceRecords (Action<Dictionary<string, object>> onSuccess, Action<TYPE_ERROR_MSG> onError) 
	{
		RequestUtil.Api ("GAME_RACE_RECORD", onSuccess, onError);
	}

	public override void GetRaceRanks (Action<Dictionary<string, object>> onSuccess, Action<TYPE_ERROR_MSG> onError) 
	{
		RequestUtil.Api ("GAME_RACE_RANK", onSuccess, onError);
	}

	public override void GetResources (DRequestParam rp, Action<Dictionary<string, object>> onSuccess, Action<TYPE_ERROR_MSG> onError) 
	{
		RequestUtil.Api ("BUNDLE", rp.ToForm (), onSuccess, onError);
	}

	/// <summary>
	/// Event, spin and pot claims carry no form data. ClaimCollectionRewards below is the one claim
	/// in this group that passes rp.
	/// </summary>
	public override void ClaimEventRewards (Action<Dictionary<string, object>> onSuccess, Action<TYPE_ERROR_MSG> onError) 
	{
		RequestUtil.Api ("EVENT", onSuccess, onError);
	}

	public override void ClaimSpinRewards (Action<Dictionary<string, object>> onSuccess, Action<TYPE_ERROR_MSG> onError) 
	{
		RequestUtil.Api ("SPIN_GET", onSuccess, onError);
	}

	public override void ClaimPotRewards (Action<Dictionary<string, object>> onSuccess, Action<TYPE_ERROR_MSG> onError) 
	{
		RequestUtil.Api ("POT_GET", onSuccess, onError);
	}

	public override void ClaimCollectionRewards (DRequestParam rp, Action<Dictionary<string, object>> onSuccess, Action<TYPE_ERROR_MSG> onError) 
	{
		RequestUtil.Api ("COLLECTION_GET", rp.ToForm (), onSuccess, onError);
	}

	/// <summary>
	/// Shop listings take no parameters and each shop has its own command, whereas the Buy methods
	/// below all pass rp.
	/// </summary>
	public override void GetCubeShopProducts (Action<Dictionary<string, object>> onSuccess, Action<TYPE_ERROR_MSG> onError) 
	{
		RequestUtil.Api ("SHOP_CUBE", onSuccess, onError);
	}

	public override void GetCoinShopProducts (Action<Dictionary<string, object>> onSuccess, Action<TYPE_ERROR_MSG> onError) 
	{
		RequestUtil.Api ("SHOP_COIN", onSuccess, onError);
	}

	public override void GetEventShopProducts (Action<Dictionary<string, object>> onSuccess, Action<TYPE_ERROR_MSG> onError) 
	{
		RequestUtil.Api ("SHOP_EVENT", onSuccess, onError);
	}

	public override void GetGatchaShopProducts (Action<Dictionary<string, object>> onSuccess, Action<TYPE_ERROR_MSG> onError) 
	{
		RequestUtil.Api ("SHOP_GATCHA", onSuccess, onError);
	}

	public override void BuyKey (DRequestParam rp, Action<Dictionary<string, object>> onSuccess, Action<TYPE_ERROR_MSG> onError) 
	{
		RequestUtil.Api ("BUY_BATTERY", rp.ToForm (), onSuccess, onError);
	}

	public override void BuyGatcha (DRequestParam rp, Action<Dictionary<string, object>> onSuccess, Action<TYPE_ERROR_MSG> onError) 
	{
		RequestUtil.Api ("BUY_GATCHA", rp.ToForm (), onSuccess, onError);
	}

	public override void BuyEvent (DRequestParam rp, Action<Dictionary<string, object>> onSuccess, Action<TYPE_ERROR_MSG> onError) 
	{
		RequestUtil.Api ("BUY_EVENT", rp.ToForm (), onSuccess, onError);
	}

	public override void BuyCoin (DRequestParam rp, Action<Dictionary<string, object>> onSuccess, Action<TYPE_ERROR_MSG> onError) 
	{
		RequestUtil.Api ("BUY_COIN", rp.ToForm (), onSuccess, onError);
	}

	public override void BuyCoinAmount (DRequestParam rp, Action<Dictionary<string, object>> onSuccess, Action<TYPE_ERROR_MSG> onError) 
	{
		RequestUtil.Api ("BUY_COIN_AMOUNT", rp.ToForm (), onSuccess, onError);
	}

	/// <summary>
	/// The two retry purchases use ITEM_BUY_RETRY_ commands, one for revive and one for retrying
	/// crazy mode.
	/// </summary>
	public override void BuyRevive (DRequestParam rp, Action<Dictionary<string, object>> onSuccess, Action<TYPE_ERROR_MSG> onError) 
	{
		RequestUtil.Api ("ITEM_BUY_RETRY_REVIVE", rp.ToForm (), onSuccess, onError);
	}

	public override void BuyRetryCrazyMode (DRequestParam rp, Action<Dictionary<string, object>> onSuccess, Action<TYPE_ERROR_MSG> onError) 
	{
		RequestUtil.Api ("ITEM_BUY_RETRY_CRAZY", rp.ToForm (), onSuccess, onError);
	}

	/// <summary>
	/// GenPayload, VerifyPayload and ReportFailPurchase use the three STORE_ commands. Nothing here
	/// links them, so the order of generating, verifying and reporting a failure is left to the
	/// caller.
	/// </summary>
	public override void GenPayload (DRequestParam rp, Action<Dictionary<string, object>> onSuccess, Action<TYPE_ERROR_MSG> onError) 
	{
		RequestUtil.Api ("STORE_PAYLOAD", rp.ToForm (), onSuccess, onError);
	}

	public override void VerifyPayload (DRequestParam rp, Action<Dictionary<string, object>> onSuccess, Action<TYPE_ERROR_MSG> onError) 
	{
		RequestUtil.Api ("STORE_VERIFY", rp.ToForm (), onSuccess, onError);
	}

	public override void ReportFailPurchase (DRequestParam rp, Action<Dictionary<string, object>> onSuccess, Action<TYPE_ERROR_MSG> onError) 
	{
		RequestUtil.Api ("STORE_FAIL", rp.ToForm (), onSuccess, onError);
	}

	/// <summary>
	/// The coupon is checked through the COUPON command, with the coupon data passed in rp.
	/// </summary>
	public override void VerifyCoupon (DRequestParam rp, Action<Dictionary<string, object>> onSuccess, Action<TYPE_ERROR_MSG> onError) 
	{
		RequestUtil.Api ("COUPON", rp.ToForm (), onSuccess, onError);
	}

	/// <summary>
	/// Unlocks stages through a DEBUG_ command with no parameters; nothing here restricts when it
	/// may be called.
	/// </summary>
	public override void UnlockAllStage (Action<Dictionary<string, object>> onSuccess, Action<TYPE_ERROR_MSG> onError) 
	{
		RequestUtil.Api ("DEBUG_STAGE_OPEN", onSuccess, onError);
	}
}
