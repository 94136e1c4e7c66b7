/*
 * Retry dialog for an adventure stage: Retry asks the server to start the same stage again, and on
 * success refreshes the stage data and switches to the stage scene. On error the loading popup is
 * hidden and the panel closes.
 */
using System.Collections.Generic;
using UnityEngine;

public class PanelGameRetry : BasePanel
{
    [SerializeField]
    UIButton btnClose;
    [SerializeField]
    UIButton btnRetry;

    public override void Close()
    {
        DestroyWithTween();
    }

    protected override void InitPanel()
    {
        autoStartTween = false;

        CheckField();
        InitButtons();

        base.InitPanel();

        StartTweenDelay(() =>
        {

        });
    }

    /// <summary>
    /// Logs an error for each button reference that is not assigned.
    /// </summary>
    void CheckField()
    {
        if (null == btnClose)
        {
            Debug.LogError("btnClose is null");
        }

        if (null == btnRetry)
        {
            Debug.LogError("btnRetry is null");
        }
    }

    void InitButtons()
    {
        EventDelegate.Set(btnClose.onClick, OnClick_Close);
        EventDelegate.Set(btnRetry.onClick, OnClick_Retry);
    }

    void OnClick_Close()
    {
        Close();
    }

    /// <summary>
    /// The mini loading popup stays up until one of the two callbacks hides it; the request names
    /// the current stage and marks it as a retry.
    /// </summary>
    void OnClick_Retry()
    {
        PopupControl.ToggleMiniLoadingPopup(true);

        var param = new DRequestParam();
        param.Add("stage", G.LOBBY_ADV.stage.id);
        param.Add("retry", 1);

        GSApi.impl.StartAdventureMode(false, param, OnSuccess_RequestGameRetry, OnError_RequestGameRetry);
    }

    void OnError_RequestGameRetry(TYPE_ERROR_MSG _type)
    {
        PopupControl.ToggleMiniLoadingPopup(false);
        DestroyWithTween();
    }

    /// <summary>
    /// Stage data is updated from the response's stage object before Game.InitData reads its map
    /// and heart values.
    /// </summary>
    void OnSuccess_RequestGameRetry(Dictionary<string, object> _json)
    {
        G.LOBBY_ADV.stage.UpdateByJson(_json["stage"] as Dictionary<string, object>);
        Game.InitData(G.LOBBY_ADV.stage.map, G.LOBBY_ADV.stage.heart, _json);

        PopupControl.ToggleMiniLoadingPopup(false);
        SceneChanger.ChangeToStageGame();
    }
}
