using System;
using System.Collections.Generic;

// 스테이지 정보 요청

//Request/Get_GameLobby
//파라미터
//	chapter	adv 판 ID
//	crazy	cra 판 ID
//	friend	2016-06-01 00:00 이후 안 뽑힌 친구ID 리스트
//	fall	2016-06-01 00:00 이후 안 뽑힌 친구 뽑기용 값	friend가 있으면 안 들어옴
//	apps	2016-08-18 00:00 이강뒤 1회만 보상이 주어지고 목록에서 사라짐.
//리턴
//	cra		cra 판 정보
//	adv	adv	adv 판 정보
//	visit	visit	adv, cra 판 방문 보상 정보	없으면 없는 거에요.
//	friends	friends	친구 리스트 정보 갱신
//	invited	invited	초대한 친구 리스트 정보
//	rewardLeague	리그판 상위 1%	(갱신된 데이터/없음,  보상창 보여줄꺼/없음)

public class ChapterInfoRequest
{
	/// <summary>
	/// Kept so the success handler can record which adventure chapter was last entered.
	/// </summary>
	int advChapterID;
	/// <summary>
	/// Handlers default to no-ops so a late server reply never hits a null delegate.
	/// </summary>
	Action<DMap, DMap> onSuccess_RequestChapterInfo = (_stageMap, _crazyMap) => { };
	Action<DMap> onSuccess_RequestCrazyInfo = (_crazyMap) => { };
	Action onFail = () => { };

	/// <summary>
	/// Overwrites the stored callbacks, so a second request before the first returns routes both
	/// replies to the newer handlers.
	/// </summary>
	public void RequestInfo(int _advChapterID, int _crazyChapterID, Action<DMap /*_stageMap*/, DMap /*_crazyMap*/> _onSuccess, Action _onFail)
	{
		advChapterID = _advChapterID;
		onSuccess_RequestChapterInfo = _onSuccess;
		onFail = _onFail;

		var p = new DRequestParam();
		p.Add("chapter", _advChapterID);
		p.Add("crazy", _crazyChapterID);

		// The server takes either "friend" or "fall", never both; an empty local friend list asks
		// for the initial draw.
		if (G.FRIENDS.users.IsNullOrEmpty())
			p.Add("fall", "1");
		else
			p.Add("friend", G.FRIENDS.GetFriendIdListForUpdate());

        // 광고 클릭 설치 보상
        if (PromotionControl.hasData)
        {
            var targetList = PromotionControl.GetAll(PromotionControl.PromotionRewardActionType.Install, true);
            if (!targetList.IsNullOrEmpty())
            {
                var idList = new List<string>();
                foreach (var p0 in targetList)
                {
                    // Only apps not yet marked and actually installed are reported, since each
                    // install reward is granted once.
                    if (!PromotionControl.IsMarked(p0.appId) && PromotionControl.IsInstalled(p0))
                        idList.Add(p0.appId);
                }

                if (!idList.IsNullOrEmpty())
                    p.Add("apps", idList.ToArray().Join("|"));
            }
        }

		GSApi.impl.GetGameLobby(p, OnSuccess_ChapterInfoRequest, OnError);
	}

	public void RequestCrazyInfo(int _chapterID, Action<DMap> _onSuccess, Action _onFail) {
		onSuccess_RequestCrazyInfo = _onSuccess;
		onFail = _onFail;
		
		var p = new DRequestParam();
		p.Add("crazy", _chapterID);
		
		GSApi.impl.GetCrazyLobby(p, OnSuccess_CrazyInfoRequest, OnError);
	}

	void OnSuccess_ChapterInfoRequest(Dictionary<string, object> _json)
	{
		if (_json.Has("adv"))
			G.LOBBY_ADV.UpdateByJson(_json["adv"] as Dictionary<string, object>);

		if (_json.Has("cra"))
			G.LOBBY_CRA.UpdateByJson(_json["cra"] as Dictionary<string, object>);

		// 업데이트 되지 않으면 2주치 보상 body 가 주어지지 않는다
		if (_json.Has("rac"))
			G.LOBBY_RAC.UpdateByJson(_json["rac"] as Dictionary<string, object>);

		if (_json.Has("visit"))
			G.VISIT.UpdateByJson(_json["visit"] as Dictionary<string, object>);

		// 추가 : 맵 개장 이벤트.
		G.EVENT.isOpened = _json.Has("hasEvent") && _json["hasEvent"].ToString() == "1";

		if(_json.Has("aumr")) {
			var aumr = _json["aumr"] as Dictionary<string, object>;
			if(aumr != null) G.monthlyReward = new DReward(aumr);
		}

		// A missing "cpr" clears old promotion rewards instead of keeping stale ones.
		if(_json.Has("cpr")) {
			G.promotionRewards = new List<DPromotionReward>();
			foreach(var e in _json["cpr"] as List<object>) {
				G.promotionRewards.Add(new DPromotionReward(e as Dictionary<string, object>));
			}
		}
		else {
			G.promotionRewards = null;
		}

		if (_json.Has("friends"))
		{
			foreach (object friend in _json["friends"] as List<object>)
			{
				G.FRIENDS.AddByServer(friend as Dictionary<string, object>);
			}
		}

		if (_json.Has("invited"))
		{
			foreach (var f in _json["invited"] as List<object>)
			{
				G.FRIENDS.UpdateInvitedUser(f as Dictionary<string, object>);
			}
		}

        if (_json.Has("rewardLeague"))
        {
            var d = _json["rewardLeague"] as Dictionary<string, object>;
            if (d.Has("new"))
            {
                // 리그 재시작
                int leagueRestart = int.Parse(d["new"].ToString());
                // Any value other than 1, or no league play, turns the restart prompt off.
                if (UserStorage.Game.leaguePlay && leagueRestart == 1)
                {
	                // A new race week resets the "already shown" flag so the prompt can appear
	                // once more.
	                if (G.LOBBY_RAC.week != UserStorage.Game.leagueRestartWeek)
	                {
		                UserStorage.Game.leagueRestartOpen = false;
	                }

                    if (!UserStorage.Game.leagueRestartOpen)
                        G.leagueRestart = true;
                }
                else
                    G.leagueRestart = false;
            }

            if (d.Has("reward"))
            {
	            // 최상위 1% 리그 결과
	            if (G.LOBBY_RAC.week != UserStorage.Game.leagueRewardWeek)
	            {
		            UserStorage.Game.leagueRewardOpen = false;
	            }

	            if (UserStorage.Game.leaguePlay && !UserStorage.Game.leagueRewardOpen)
                {
                    G.leagueRewardOpen = true;
                    // Expects "score|rank|itemIndex"; fewer than three fields or non-numbers throw
                    // here.
                    var tmp1 = d["reward"].ToString().Split('|');
                    G.prevLeagueScore = int.Parse(tmp1[0]);
                    G.prevLeagueRank = int.Parse(tmp1[1]);
                    var itemIndex = int.Parse(tmp1[2]);
                    // An item index of 0 or less means no reward item.
                    G.prevLeagueReward = itemIndex > 0 ? TableRaceReward.instance.GetInfo(itemIndex) : null;
                }
                else
                    G.leagueRewardOpen = false;
            }
        }

		// 개장 pass 시 채널 밖 idx 가 0 으로 세팅되기 때문에 재설정
		if((G.ME.finalClearedStageId > 0 && UserStorage.Game.openedChapterIds.IsNullOrEmpty()) ||
		   (G.LOBBY_ADV.openedChapterId > 1 && UserStorage.Game.openedChapterIds.IsNullOrEmpty()) ||
		   (G.ME.finalClearedStageId >= 12 && UserStorage.Game.tutorial.IsNullOrEmpty())) {
			// Rebuilds opened chapters as 0..openedChapterId-1, e.g. openedChapterId 3 gives
			// {0,1,2}.
			var list = new List<int>();
			for(int i = 0; i < G.LOBBY_ADV.openedChapterId; ++i)
				list.Add(i);
			UserStorage.Game.openedChapterIds = list.ToArray();
		}

		// Saved only after all lobby state is applied, just before the caller is told.
		UserStorage.Game.lastEnteredChapterId = advChapterID;
		onSuccess_RequestChapterInfo.Invoke(G.LOBBY_ADV.map, G.LOBBY_CRA.map);
	}

	void OnSuccess_CrazyInfoRequest(Dictionary<string, object> _json) {
		// Assumes the reply always carries "cra"; without it this indexer throws.
		G.LOBBY_CRA.UpdateByJson(_json["cra"] as Dictionary<string, object>);
		onSuccess_RequestCrazyInfo.Invoke(G.LOBBY_CRA.map);
	}

	void OnError(TYPE_ERROR_MSG _type)
	{
		onFail.Invoke();
	}
}
