/*
 * Same star setup as the regular stage loading screen, except that the mission views are filled
 * only inside the StartTweenDelay callback, after the base setup and the star display.
 */
#region

using DG.Tweening;
using UnityEngine;

#endregion

public class PanelGameLoadingStage10 : PanelGameLoadingBase
{
    [SerializeField] private MissionViewAdv missionView;
    [SerializeField] private WidMissionAdv ctlMission;
    [SerializeField] private StageStar stageStar;

    protected override void InitPanel()
    {
        autoStartTween = false;

        // panel
        base.InitPanel();

        // 스테이지 스타 갯수
        stageStar.TurnOff();
        stageStar.TurnOn(G.LOBBY_ADV.stage.star);

        StartTweenDelay(() =>
        {
            missionView.Init();
            ctlMission.Init();
        });
    }
}
