/*
 * Loading screen for an adventure stage. InitPanel fills the mission views at once, runs the base
 * setup, then resets the three star slots and lights as many as the stage's star count, e.g. 2
 * stars gives two on and one off. The StartTweenDelay callback is empty.
 */
#region

using DG.Tweening;
using UnityEngine;

#endregion

public class PanelGameLoadingStage : PanelGameLoadingBase
{
    [SerializeField] private MissionViewAdv missionView;
    [SerializeField] private WidMissionAdv ctlMission;
    [SerializeField] private StageStar stageStar;

    //-------------------------------------------------------------------------------------
    // protected : override or implement abstract methods
    //-------------------------------------------------------------------------------------

    protected override void InitPanel()
    {
        autoStartTween = false;

        // act camera
        missionView.Init();

        // after act camera
        ctlMission.Init();

        // panel
        base.InitPanel();

        // 스테이지 스타 갯수
        stageStar.TurnOff();
        stageStar.TurnOn(G.LOBBY_ADV.stage.star);

        StartTweenDelay(() =>
        {
            // after event
        });
    }
}
