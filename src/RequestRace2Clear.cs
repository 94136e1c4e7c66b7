/*
 * Sends a two-player race result to the server. Request turns on the mini loading popup, packs run
 * data, an optional ghost file and the action log into form fields, and hands the caller's success
 * and error callbacks to the API. GetRankResult builds the ranks field with one entry per
 * finishing slot.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using UnityEngine;

/// <summary>
/// 경주게임 2인 요청.
/// </summary>
public class RequestRace2Clear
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
        _param.Add("raceType", (int)G.LOBBY_RAC.stage.type);                     // vs 타입 | 2vs, 5vs | 레이스 멀티 입장하기 응답값 확인
        // rtid is sent only when the stage carries one.
        if (!string.IsNullOrEmpty(G.LOBBY_RAC.stage.rtid))
        {
            _param.Add("rtid", G.LOBBY_RAC.stage.rtid);                         // 2대 2 매칭시 받은 rtid
        }
        _param.Add("rank", Game.result.rank);		                            // 나의 순위
        _param.Add("ranks", GetRankResult());		                            // 순위 결과
        // The ghost is attached only when bytes exist, under a random six-character uppercase name
        // ending in .txt.
        if (!ArrayExtensions.IsNullOrEmpty(Game.result.ghost))
        {
            string _filename = Path.GetRandomFileName().Substring(0, 6).ToUpper() + ".txt";
            _param.form.AddBinaryData("ghost", Game.result.ghost, _filename, "text/plain");
        }
        _param.Add("lc", Game.result.logCount);                                 // 로그 셀 갯수
        _param.form.AddField("al", Game.result.actionLog);                      // 액션로그

        GSApi.impl.ReportRace2ModeResult(_param, _onSuccess, _onError);
    }

    private static string GetRankResult()
    {
        List<DUserGhost> _usersSortedAsRank = new List<DUserGhost>();
        for (int i = 0; i < G.LOBBY_RAC.stage.ghostUsers.Count; i++)
        {
            _usersSortedAsRank.Add(G.LOBBY_RAC.stage.ghostUsers[i]);
        }
        // Finished ghosts sort before unfinished ones, then by time in milliseconds ascending;
        // 10.25 s against 10.5 s gives -250, so the faster ghost comes first.
        _usersSortedAsRank.Sort((DUserGhost _a, DUserGhost _b) =>
        {
            if (_a.finished != _b.finished)
            {
                if (_a.finished)
                {
                    return -1;
                }
                else if (_b.finished)
                {
                    return 1;
                }
            }
            return Mathf.RoundToInt(_a.time * 1000f - _b.time * 1000f);
        });

        List<string> _resultList = new List<string>();
        int _idx = 0;
        // _ghostMax counts the player too, and slots beyond it are skipped; with ghostMax 1 and
        // rank 2, slot 1 gets the fastest ghost, slot 2 the player, and slots 3 to 6 are skipped.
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
                // Each entry is uid, finished flag, time to three decimals and filename; the
                // player is always 1 with "-". Invariant culture keeps the decimal point apart
                // from the comma separator.
                _resultList.Add(string.Format(CultureInfo.InvariantCulture, "{0},{1},{2:0.000},{3}", G.ME.uid, 1, Game.result.time, "-"));
            }
            else
            {
                if (_idx < _usersSortedAsRank.Count)
                {
                    DUserGhost _ghost = _usersSortedAsRank[_idx];
                    _resultList.Add(string.Format(CultureInfo.InvariantCulture, "{0},{1},{2:0.000},{3}", _ghost.uid, _ghost.finished ? 1 : 0, _ghost.time, _ghost.filename));
                }
                // Advances for every non-player slot even when no ghost is left, so missing ghosts
                // leave no entry.
                _idx += 1;
            }
        }
        return (_resultList.ToArray()).Join("|");
    }
}
