/*
 * Confirmation popup showing the received key type's icon and count. InitPanel fills the
 * type-to-sprite map for the normal, crazy and race key types.
 */
using System.Collections.Generic;
using UnityEngine;

public class PanelKeyPurchaseConfirm : PanelConfirmBase
{
    [SerializeField]
    private UISprite keyIcon;

    [SerializeField]
    private UILabel keyCount;

    private Dictionary<TYPE_BATTERY, string> keyIconNames = new Dictionary<TYPE_BATTERY, string>();

    public void Init(TYPE_BATTERY _keyType, int _keyCount, System.Action _onClose)
    {
        Init();
        // The key type has to be one of the three added in InitPanel, or the dictionary lookup
        // throws KeyNotFoundException.
        keyIcon.spriteName = keyIconNames[_keyType];
        keyCount.text = _keyCount.ToString();
        OnClosePanel = _onClose;
    }

    protected override void InitPanel()
    {
        base.InitPanel();

        keyIconNames.Add(TYPE_BATTERY.normal, "Icon_KeyAdventure");
        keyIconNames.Add(TYPE_BATTERY.crazy, "Icon_KeyCrazy");
        keyIconNames.Add(TYPE_BATTERY.race, "Icon_KeyRace");
    }
}
