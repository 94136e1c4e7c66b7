/*
 * Reports a cleared crazy-mode run to the server with the success flag true and keeps the reply in
 * a static property that callers poll. On success the lobby stage data is updated before the reply
 * is published; on error the scene returns to the crazy lobby and response stays null.
 */
using System.Collections.Generic;

public class RequestCrazyClear
{
    /// <summary>
    /// Stays null until the server answers; it is cleared when a new request is sent.
    /// </summary>
    public static Dictionary<string, object> response 
    { get; private set; }

    public static void RequestInfo()
    {
        // Cleared first so a poller never sees the previous run's reply.
        response = null;
        PopupControl.ToggleMiniLoadingPopup(true);
        DRequestParam form = new DRequestParam();
        form.Add("tx", Game.txData);
        form.Add("pm", (int)Game.gameMode);
        form.Add("stage", G.LOBBY_CRA.stage.id);
        form.Add("car", G.ME.car.pid);
        form.Add("pet", G.ME.pet.pid);
        form.Add("boost", Game.usedBoost);
        form.Add("score", Game.result.score);
        form.Add("time", Game.result.time.ToString("0.000"));
        form.Add("coin", Game.result.coin);
        form.Add("crazy", G.LOBBY_CRA.id);
        form.Add("rvw", Game.result.reviveWatch);
        form.Add("rvm", Game.result.reviveMoney);
        form.Add("lc", Game.result.logCount);
        form.form.AddField("al", Game.result.actionLog);

        GSApi.impl.ReportCrazyModeResult(true, form, OnComplete, OnError);
    }

    static void OnError(TYPE_ERROR_MSG _type)
    {
        PopupControl.ToggleMiniLoadingPopup(false);
        SceneChanger.ChangeIntoLobby(LobbySceneType.Crazy);
    }

    static void OnComplete(Dictionary<string, object> _json)
    {
        // The stage data is updated before response is set, so whoever reads response sees the
        // updated lobby data.
        G.LOBBY_CRA.UpdateByJson(_json["stage"] as Dictionary<string, object>);
        PopupControl.ToggleMiniLoadingPopup(false);
        response = _json;
    }
}
