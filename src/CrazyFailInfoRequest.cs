/*
 * Reports a failed crazy-mode run to the server with the success flag false, after showing the
 * mini loading popup. The caller's callback receives the server reply; on error the popup is
 * hidden and the scene returns to the crazy lobby.
 */
using System;
using System.Collections.Generic;

public class CrazyFailInfoRequest
{
    public static void Request(Action<Dictionary<string, object>> _onSuccess)
    {
        PopupControl.ToggleMiniLoadingPopup(true);

        DRequestParam form = new DRequestParam();
        form.Add("tx", Game.txData);
        form.Add("pm", (int)Game.gameMode);
        form.Add("stage", G.LOBBY_CRA.stage.id);
        form.Add("car", G.ME.car.pid);
        form.Add("pet", G.ME.pet.pid);
        form.Add("boost", Game.usedBoost);
        form.Add("score", Game.result.score);
        // Time is sent as text with three decimals, so 12.3456 becomes "12.346".
        form.Add("time", Game.result.time.ToString("0.000"));
        form.Add("coin", Game.result.coin);
        form.Add("crazy", G.LOBBY_CRA.id);
        form.Add("rvw", Game.result.reviveWatch);
        form.Add("rvm", Game.result.reviveMoney);
        form.Add("lc", Game.result.logCount);        
        form.form.AddField("al", Game.result.actionLog);


        GSApi.impl.ReportCrazyModeResult(false, form, _onSuccess, OnError);
    }
        
    static void OnError(TYPE_ERROR_MSG _type)
    {
        PopupControl.ToggleMiniLoadingPopup(false);

        SceneChanger.ChangeIntoLobby(LobbySceneType.Crazy);
    }
}
