/*
 * In-game UI for crazy mode, adding a stage label and an energy gauge to the base UI.
 */
using UnityEngine;

public class PanelGameUiCrazy : PanelGameUiBase
{
    public UILabel[] lblStage;
    
    public override void Init(GameModeBase _ctlGame)
    {
        base.Init(_ctlGame);

        // The stage is shown one-based, e.g. stageToClear 0 with limit 5 reads "name 1/5".
        NguiUtil.SetText(lblStage, string.Format("{0} {1}/{2}", G.LOBBY_CRA.name, G.LOBBY_CRA.stageToClear + 1, G.LOBBY_CRA.stageLimit));
        lapTime.Init(ctlGame.mgrLap.totalLap);
    }

    public void LazyInit(float _energy, float _energyLimit)
    {
        // Both energy values are divided by 18 before they reach the gauge.
        energyGauge.Init(_energy / 18f, _energyLimit / 18f);
    }
}
