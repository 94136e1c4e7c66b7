/*
 * Keeps one inactive instance of each popup panel, keyed by a popup type parsed from serialized
 * strings in Awake. On request it reactivates and initializes that panel, then dispatches an
 * open-popup event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class InGamePanelControl : MonoBehaviour {
    private static InGamePanelControl instance;

    [SerializeField] private List<PanelInfo> panelInfos;
    private Dictionary<TYPE_POPUP, BasePanel> cache;

    /// <summary>
    /// Returns null for a type with no registered panel. It relies on Awake having already set the
    /// static instance.
    /// </summary>
    public static BasePanel OpenPanel (TYPE_POPUP type) {
        if (!instance.cache.ContainsKey (type)) {
            return null;
        }

        BasePanel panel = instance.cache[type];
        panel.gameObject.SetActive (true);
        panel.Initialize ();

        G.ED.DispatchEvent<EUIEvent> (EventCreator.OpenPopup (panel.popupType, panel.transform));

        return panel;
    }

    void Awake () {
        instance = this;
        this.cache = new Dictionary<TYPE_POPUP, BasePanel> ();

        for (int i = 0; i < this.panelInfos.Count; i++) {
            BasePanel panel = this.panelInfos[i].panel;
            // Enum.Parse throws if the string matches no popup type name. A later entry with the
            // same type replaces the earlier one in the cache.
            TYPE_POPUP popupType = (TYPE_POPUP) System.Enum.Parse (typeof (TYPE_POPUP), this.panelInfos[i].type);

            panel.gameObject.SetActive (false);
            panel.popupType = popupType;
            panel.destroy = false;

            this.cache[popupType] = panel;
        }
    }

    [System.Serializable]
    struct PanelInfo {
        public string type;
        public BasePanel panel;
    }
}
