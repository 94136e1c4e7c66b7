/*
 * Base pause panel with volume and quality bars and close and exit buttons. Quality changes from
 * the bar are held in gameQuality and written to user settings only when the panel closes or is
 * destroyed, and only if the value differs. Exit asks for confirmation before broadcasting the
 * exit request.
 */
using UnityEngine;

public abstract class PanelGamePauseBase : BasePanel
{
    [SerializeField]
    UIButton btnClose;
    [SerializeField]
    UIButton btnExit;
    [SerializeField]
    BgmBar bgmBar;
    [SerializeField]
    SfxBar sfxBar;
    [SerializeField]
    QualityBar gameQualityBar;

    float gameQuality = UserStorage.QUALITY_HIGH;

    void Awake()
    {
        EventDelegate.Set(btnClose.onClick, OnClick_Close);
        EventDelegate.Set(btnExit.onClick, OnClick_Exit);
    }

    /// <summary>
    /// Repeats the Close cleanup so that a panel destroyed without Close still saves its quality
    /// and removes its listener; after Close the stored value already matches, so nothing is
    /// rewritten.
    /// </summary>
    void OnDestroy()
    {
        if (G.ED != null)
        {
            G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CHANGE_GAME_QUALITY_BAR, OnUIEvent_ChangeGameQualityBar);
        }

        if (!MathUtil.IsSame(UserStorage.Setting.gameQuality, gameQuality))
        {
            UserStorage.Setting.gameQuality = gameQuality;
        }
    }

    public override void Close()
    {
        if (G.ED != null)
        {
            G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CHANGE_GAME_QUALITY_BAR, OnUIEvent_ChangeGameQualityBar);
        }

        if (!MathUtil.IsSame(UserStorage.Setting.gameQuality, gameQuality))
        {
            UserStorage.Setting.gameQuality = gameQuality;
        }

        DestroyWithTween();
    }

    protected override void InitPanel()
    {
        autoStartTween = false;

        gameQuality = UserStorage.Setting.gameQuality;

        bgmBar.Init();
        sfxBar.Init();
        gameQualityBar.Init();

        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CHANGE_GAME_QUALITY_BAR, OnUIEvent_ChangeGameQualityBar);

        base.InitPanel();

        StartTweenDelay(() =>
        {

        });
    }

    private void OnUIEvent_ChangeGameQualityBar(EUIEvent e)
    {
        gameQuality = e.quality;
    }

    #region Handler
    /// <summary>
    /// Clears becamePaused so that the game-start and battery-revive handlers do not reopen the
    /// pause panel.
    /// </summary>
    void OnClick_Close()
    {
        Game.becamePaused = false;
        Close();
    }

    public virtual void OnClick_Exit()
    {
        var panel = PopupControl.OpenPopup(TYPE_POPUP.gameExitConfirm) as PanelGameExitConfirm;
        panel.onClickConfirm = OnClick_Exit_Yes;
    }

    /// <summary>
    /// Broadcasts the exit request, then hides this panel without destroying it.
    /// </summary>
    protected virtual void OnClick_Exit_Yes()
    {
        G.DispatchEvent(EventCreator.ClickExitInGame());
        gameObject.SetActive(false);
    }
    #endregion
}
