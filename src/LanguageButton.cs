/*
 * Shows the current language's localized name and opens the language-selection popup on tap; the
 * label is set only in Init, from UserStorage.Setting.curLanguage.
 */
using UnityEngine;

public class LanguageButton : MonoBehaviour
{
    [SerializeField] UILabel languageName;
    [SerializeField] UIButton btnLanguage;

    public void Init()
    {
        EventDelegate.Set(btnLanguage.onClick, OnClick_Language);
        UpdateLanguage(UserStorage.Setting.curLanguage);
    }

    void UpdateLanguage(string _languageName)
    {
        languageName.text = Localization2.Get("@LN_" + _languageName);
    }

    void OnClick_Language()
    {
        var panel = PopupControl.OpenPopup(TYPE_POPUP.LanguageSelection) as PanelLanguageSelection;
        panel.Init(true);
    }
}
