/*
 * In-race interface for a ghost race that shows the league name, lap time, energy gauge and live
 * ranking. Init sets up the labels, lap count and ranking widget from the race's cars, and
 * LazyInit fills the gauge and decides whether ranking updates run. UpdateStatus refreshes the
 * ranking after the base status, except in the challenge case.
 */
using System.Collections.Generic;
using UnityEngine;

public class PanelGameUiRace : PanelGameUiBase
{
    public UILabel[] lblStage;
    public WidPvpRank pvpRank;

    private bool showRank;

    public void Init(GameModeBase _ctlGame, List<CarControl> _userCars)
    {
        base.Init(_ctlGame);

        NguiUtil.SetText(lblStage, G.LOBBY_RAC.stage.leagueName);
        lapTime.Init(ctlGame.mgrLap.totalLap);
        pvpRank.Init(_userCars);
    }

    public void LazyInit(float _energy, float _energyLimit)
    {
        // Both values are divided by 18 before reaching the gauge, e.g. 36 energy and 54 limit
        // become 2 and 3.
        energyGauge.Init(_energy / 18f, _energyLimit / 18f);        
        // False only for a challenge stage whose first ghost has no ghost data, so the ranking is
        // never refreshed there.
        showRank = G.LOBBY_RAC.stage.type == TYPE_PVP.challenge && G.LOBBY_RAC.stage.ghostUsers[0].ghostData.Count == 0 ? false : true;
    }

    public override void UpdateStatus()
    {
        base.UpdateStatus();

        if (showRank == false)
            return;

        pvpRank.UpdateRank();
    }
}
