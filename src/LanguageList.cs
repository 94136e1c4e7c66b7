/*
 * Fills a scroll view with one row per available language code and decides what a row tap does.
 */
using System.Collections.Generic;
using UnityEngine;

public class LanguageList : ScrollViewBase
{
    System.Action onSelectSameLanguage = () => { };

    public void Init(System.Action onSelectSameLanguage)
    {
        this.onSelectSameLanguage = onSelectSameLanguage;

        List<string> allLang = LanguageSettings.instance.GetAvailableLanguageCodes();
        List<ScrollViewItemBase.DataBase> list = new List<ScrollViewItemBase.DataBase>();
        for (int i = 0; i < allLang.Count; i++)
        {
            // The data ID is the list index, so IDs run from 0 to Count-1 in the order returned by
            // GetAvailableLanguageCodes.
            var data = new ItemLanguageList.Data(i);
            data.languageName = allLang[i];
            list.Add(data);
        }

        Init("Scene/PanelItems/ItemLanguageList", list);
    }

    public override void OnClick_Item(int itemRealIndex, ScrollViewItemBase.DataBase data)
    {
        var realData = data as ItemLanguageList.Data;
        // The code is saved and the title scene reloaded if it differs from the current language
        // or the "Setting.language" pref is empty; tapping the current language while the pref is
        // set only runs onSelectSameLanguage.
        if (UserStorage.Setting.curLanguage != realData.languageName || string.IsNullOrEmpty(EncryptedPlayerPrefs.GetString("Setting.language")))
        {
            EncryptedPlayerPrefs.SetString("Setting.language", realData.languageName);
            SceneChanger.ChangeToTitle();
        }
        else
        {
            onSelectSameLanguage();
        }
    }
}
