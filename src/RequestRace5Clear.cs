/*
 * Sends a five-player race result to the server with the same fields as the two-player request,
 * except that league replaces raceType and rtid; GetRankResult_race5 builds the ranks field.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using UnityEngine;

/// <summary>
/// 경주게임 5인 요청.
/// </summary>
public class RequestRace5Clear
{
    public static void Request(Action<Dictionary<string, object>> _onSuccess, Action<TYPE_ERROR_MSG> _onError)
    {
        PopupControl.ToggleMiniLoadingPopup(true);

        DRequestParam _param = new DRequestParam();

        _param.Add("tx", Game.txData);
        _param.Add("pm", (int)Game.gameMode);		                            // 게임 모드 (레거시)
        _param.Add("stage", G.LOBBY_RAC.stage.id);                              // 스테이지 아이디
        _param.Add("car", G.ME.car.pid);				                        // 선택한 자동차
        _param.Add("pet", G.ME.pet.pid);				                        // 선택한 펫
        _param.Add("boost", Game.usedBoost);			                        // 인게임 부스터 사용 카운트 0 사용안함 1 사용
        _param.Add("score", Game.result.score);			                        // 획득 점수
        _param.Add("time", Game.result.time.ToString("0.000"));		            // 레이스의 기록
        _param.Add("coin", Game.result.coin);                                   // 획득 코인
        _param.Add("league", G.LOBBY_RAC.stage.leagueId);                       // 리그 아이디
        _param.Add("rank", Game.result.rank);		                            // 나의 순위
        _param.Add("ranks", GetRankResult_race5());		                        // 순위 결과
        // Ghost bytes are attached as a text file with a random six-character uppercase name, only
        // when present.
        if (!ArrayExtensions.IsNullOrEmpty(Game.result.ghost))
        {
            string _filename = Path.GetRandomFileName().Substring(0, 6).ToUpper() + ".txt";
            _param.form.AddBinaryData("ghost", Game.result.ghost, _filename, "text/plain");
        }
        _param.Add("lc", Game.result.logCount);                                 // 로그 셀 갯수
        _param.form.AddField("al", Game.result.actionLog);                      // 액션로그

        GSApi.impl.ReportRace5ModeResult(_param, _onSuccess, _onError);
    }

    private static string GetRankResult_race5()
    {
        List<string> _resultList = new List<string>();
        int _idx = 0;
        // Ghosts fill the non-player slots in stored stage order, with no sorting; ghostMax 4 and
        // rank 3 give ghost0, ghost1, player, ghost2, ghost3, joined by "|".
        int _ghostMax = G.LOBBY_RAC.stage.ghostMax + 1;
        for (int i = 0; i < 6; i++)
        {
            int _order = i + 1;
            if (_order > _ghostMax)
            {
                continue;
            }
            if (_order == Game.result.rank)
            {
                // Same entry format as the two-player request: uid, finished flag, time to three
                // decimals and filename, with the player marked 1 and "-".
                _resultList.Add(string.Format(CultureInfo.InvariantCulture, "{0},{1},{2:0.000},{3}", G.ME.uid, 1, Game.result.time, "-"));
            }
            else
            {
                if (_idx < G.LOBBY_RAC.stage.ghostUsers.Count)
                {
                    DUserGhost _ghost = G.LOBBY_RAC.stage.ghostUsers[_idx];
                    _resultList.Add(string.Format(CultureInfo.InvariantCulture, "{0},{1},{2:0.000},{3}", _ghost.uid, _ghost.finished ? 1 : 0, _ghost.time, _ghost.filename));
                }
                // Counts each non-player slot whether or not a ghost filled it.
                _idx += 1;
            }
        }
        return (_resultList.ToArray()).Join("|");
    }
}
