/*
 * Stage HUD variant with a boss energy widget. Besides the stage label and the lap timer, LazyInit
 * keeps the BossControl, and UpdateStatus passes its hp to bossEnergy after the base update.
 */
#region

using UnityEngine;

#endregion

public class PanelGameUiStage10 : PanelGameUiBase
{
    [SerializeField] private UILabel[] lblStage;

    public WidBossEnergy bossEnergy;

    private BossControl ctlBoss;

    //-------------------------------------------------------------------------------------
    // public
    //-------------------------------------------------------------------------------------

    public override void Init(GameModeBase _ctlGame)
    {
        base.Init(_ctlGame);

        if (lblStage != null)
        {
            NguiUtil.SetText(lblStage, string.Format(Localization.Get("@UI_DYN_STAGE", true), G.LOBBY_ADV.stage.id));
        }

        lapTime.Init(ctlGame.mgrLap.totalLap);
    }

    public void LazyInit(float _energy, float _energyLimit, BossControl _ctlBoss)
    {
        // Both values are divided by 18, as in the regular stage HUD.
        energyGauge.Init(_energy / Mathf.Max(0.0001f, 18), _energyLimit / Mathf.Max(0.0001f, 18));
        ctlBoss = _ctlBoss;
    }

    public override void UpdateStatus()
    {
        base.UpdateStatus();
        // ctlBoss stays null until LazyInit, so UpdateStatus calls made before it skip the boss
        // gauge.
        if (ctlBoss != null)
        {
            bossEnergy.UpdateEnergy(ctlBoss.hp);
        }
    }
}
