/*
 * League picker for race 5. It shows lock overlays for silver and gold, and each of its three
 * buttons opens the race-5 ready panel through PanelGameReadyControl with league 1, 2 or 3. The
 * global bronze event is routed to league 1. That listener is removed on both Close and OnDestroy.
 * A guide tutorial opens once the open tween finishes.
 */
using UnityEngine;

public class PanelGameReadyPvp5 : BasePanel
{
    [SerializeField] UIButton btnLeague1;
    [SerializeField] UIButton btnLeague2;
    [SerializeField] UIButton btnLeague3;

    [SerializeField] GameObject widLockSilver;
    [SerializeField] GameObject widLockGold;

    //================================================================
    public override void Close()
    {
        if (G.ED != null)
        {
            // Only the bronze listener is registered, so it is the only one removed.
            G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CLICK_GAME_READY_BTN_RACE_BRONZE, OnClickBronze);
        }

        DestroyWithTween();
    }

    protected override void InitPanel()
    {
        autoStartTween = false;

        EventDelegate.Set(btnLeague1.onClick, OnClick_League1);
        EventDelegate.Set(btnLeague2.onClick, OnClick_League2);
        EventDelegate.Set(btnLeague3.onClick, OnClick_League3);

        // The lock overlay is shown while that league is locked.
        NGUITools.SetActive(widLockSilver.gameObject, TG.IsLocked(LOCK_NAV.RaceSilver));
        NGUITools.SetActive(widLockGold.gameObject, TG.IsLocked(LOCK_NAV.RaceGold));

        // Lets a global UI event choose the bronze league, as the first button does.
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CLICK_GAME_READY_BTN_RACE_BRONZE, OnClickBronze);

        base.InitPanel();
        StartTweenDelay(() => { });

        // The tutorial waits until the open tween has completed.
        DoAfterTweenCompleted(() =>
        {
            TG.OpenFlowTutorial(TG.TUTO_FLOW.guideRaceModeSelect);
        });
    }

    void OnDestroy()
    {
        if (G.ED != null)
        {
            G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CLICK_GAME_READY_BTN_RACE_BRONZE, OnClickBronze);
        }
    }

    void OnClick_League1()
    {
		// OpenRace5 has already activated and initialised the panel. SetLeague then fills in the
		// league details.
		PanelGameReadyPvp5B panel = PanelGameReadyControl.OpenRace5() as PanelGameReadyPvp5B;
        panel.SetLeague(1);
    }

    void OnClick_League2()
    {
		PanelGameReadyPvp5B panel = PanelGameReadyControl.OpenRace5() as PanelGameReadyPvp5B;
        panel.SetLeague(2);
    }

    void OnClick_League3()
    {
		PanelGameReadyPvp5B panel = PanelGameReadyControl.OpenRace5() as PanelGameReadyPvp5B;
        panel.SetLeague(3);
    }

    //--UI Event --
    public void OnClick_Close()
    {
		Close();
    }

    void OnClickBronze(EUIEvent _e)
    {
        // Routes the event to the same path as the first league button.
        OnClick_League1();
    }
}
