/*
 * Keeps one prebuilt instance of each ready panel and opens them through static methods. Awake
 * stores itself in the static instance, deactivates every panel, gives each its popup type and
 * sets destroy to false. OpenPanel activates a panel, runs Initialize, and dispatches an OpenPopup
 * UI event. Every Open method reads the static instance, so Awake must have run first.
 */
using UnityEngine;

public class PanelGameReadyControl : MonoBehaviour
{
    [SerializeField] PanelGameReadyBase adv;
    [SerializeField] PanelGameReadyBase crazy;
    [SerializeField] PanelGameReadyBase race2;
    [SerializeField] PanelGameReadyBase race5;
    /// <summary>
    /// Typed as PanelGameReadyPvp5, the league picker, which derives from BasePanel rather than
    /// PanelGameReadyBase.
    /// </summary>
    [SerializeField] PanelGameReadyPvp5 race5Select;

    /// <summary>
    /// Assigned in Awake. A later Awake on another object replaces it.
    /// </summary>
    static PanelGameReadyControl instance = null;

    public static BasePanel OpenAdv()
    {
        return OpenPanel(instance.adv);
    }

    public static BasePanel OpenCrazy()
    {
        return OpenPanel(instance.crazy);
    }

    public static BasePanel OpenRace2()
    {
        return OpenPanel(instance.race2);
    }

    public static BasePanel OpenRace5()
    {
        return OpenPanel(instance.race5);
    }

    public static BasePanel OpenRace5Select()
    {
        return OpenPanel(instance.race5Select);
    }

    static BasePanel OpenPanel(BasePanel _panel)
    {
        // The panel is activated before Initialize runs.
        _panel.gameObject.SetActive(true);
        _panel.Initialize();

        // The open event carries the panel's popup type and transform.
        G.ED.DispatchEvent<EUIEvent>(EventCreator.OpenPopup(_panel.popupType, _panel.transform));

        return _panel;
    }

    void Awake()
    {
        instance = this;

        adv.gameObject.SetActive(false);
        adv.popupType = TYPE_POPUP.gameReadyStage;
        adv.destroy = false;

        crazy.gameObject.SetActive(false);
        crazy.popupType = TYPE_POPUP.gameReadyCrazy;
        crazy.destroy = false;

        race2.gameObject.SetActive(false);
        race2.popupType = TYPE_POPUP.gameReadyRace2B;
        race2.destroy = false;

        race5.gameObject.SetActive(false);
        race5.popupType = TYPE_POPUP.gameReadyRace5B;
        race5.destroy = false;

        race5Select.gameObject.SetActive(false);
        race5Select.popupType = TYPE_POPUP.gameReadyRace5;
        race5Select.destroy = false;
    }
}
