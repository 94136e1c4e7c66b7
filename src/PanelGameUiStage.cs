/*
 * In-game HUD for a stage. Init writes the localized stage number on every stage label and sets
 * the lap timer to the mode's total laps; LazyInit scales the energy values for the gauge.
 */
#region

using UnityEngine;

#endregion

public class PanelGameUiStage : PanelGameUiBase
{
    [SerializeField] private UILabel[] lblStage;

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

    public void LazyInit(float _energy, float _energyLimit)
    {
        // Mathf.Max(0.0001f, 18) is always 18, so energy 36 with a limit of 54 becomes Init(2, 3).
        energyGauge.Init(_energy / Mathf.Max(0.0001f, 18), _energyLimit / Mathf.Max(0.0001f, 18));
    }
}
