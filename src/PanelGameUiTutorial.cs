/*
 * Tutorial game HUD that sets up the lap display and, later, the energy gauge.
 */
using UnityEngine;

public class PanelGameUiTutorial : PanelGameUiBase
{
    public override void Init(GameModeBase _ctlGame)
    {
        base.Init(_ctlGame);

        this.lapTime.Init(this.ctlGame.mgrLap.totalLap);
    }

    public void LazyInit(float _energy, float _energyLimit)
    {
        // Both values are divided by 18, so energy 90 of 180 becomes 5 of 10.
        this.energyGauge.Init(_energy / 18f, _energyLimit / 18f);
    }
}
