/*
 * Loading popup for a crazy stage that adds stage progress and the stage name to the base loading
 * panel.
 */
using UnityEngine;

public class PanelGameLoadingCrazy : PanelGameLoadingBase
{
    [SerializeField]
    private ProgressState_Crazy state;
    [SerializeField]
    private WidMissionCrazy ctlMission;


    protected override void InitPanel()
    {
        base.InitPanel();

        state.Init(G.LOBBY_CRA.stageToClear);
        ctlMission.Init();
    }

}
