/*
 * Holds per-language font settings as a singleton asset and switches the game's language and
 * fonts. Init must run first: it loads the header and normal UIFont prefabs and remembers their
 * original dynamic fonts as fallbacks. SetCurLanguage validates and stores the language code, then
 * SetFonts resolves both fonts through GetFont. GetFont reuses an already assigned font, skips a
 * font that failed last time, or loads the font from embedded resources or an asset bundle. Failed
 * font names are persisted so that a failing font is not attempted again on the next switch.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class LanguageSettings : SingletonSO<LanguageSettings>
{
    [SerializeField]
    private List<string> embededFontNames;

    [SerializeField]
    private List<BundleInfo> bundleFontNames;
    [System.Serializable]
    public class BundleInfo
    {
        public string fontName = string.Empty;
        public string bundleName = string.Empty;
    }

    [SerializeField]
    private List<FontInfo> fontInfos;
    [System.Serializable]
    public class FontInfo
    {
        public string languageName = string.Empty;
        public string headerFontName = string.Empty;
        public string normalFontName = string.Empty;
    }

    #region fonts
    private UIFont fontHeader;
    private UIFont fontNormal;

    private Font originHeaderFont;
    private Font originNormalFont;


    #endregion

    public void Init()
    {
        fontHeader = ResourceAssetService.Load<GameObject>("Font/Font_Ref_Header").GetComponent<UIFont>();
        fontNormal = ResourceAssetService.Load<GameObject>("Font/Font_Ref_Normal").GetComponent<UIFont>();

        originHeaderFont = fontHeader.dynamicFont;
        originNormalFont = fontNormal.dynamicFont;
    }

    public List<string> GetAllLanguageCodes()
    {
        return fontInfos.Select(info => info.languageName).ToList();
    }

    /// <summary>
    /// The result keeps the order of the comma list in the config and drops any code that has no
    /// FontInfo entry. For example, a config of a,b,c with fonts only for a and c gives a, c.
    /// </summary>
    public List<string> GetAvailableLanguageCodes()
    {
        var allCodes = GetAllLanguageCodes();
        var localizationCsvCodes = CDSettings.config.availableLanguages.Split(',').ToList();

        return localizationCsvCodes.Where(c => allCodes.IndexOf(c) > -1).ToList();
    }

    /// <summary>
    /// Only when nothing is stored does this pick a code, from the config or else from the device,
    /// and apply it to Localization. That fallback is not written to preferences, so it is worked
    /// out again on each call until SetCurLanguage stores a code.
    /// </summary>
    public string GetCurLanguage()
    {
        if (Localization.loadFunction == null) // Only do this if we haven't already set the loadFunction
            Localization.loadFunction = (Localization.LoadFunction)G.LoadLocalization;

        string lang = EncryptedPlayerPrefs.GetString("Setting.language");

        if (string.IsNullOrEmpty(lang))
        {
            lang = string.IsNullOrEmpty(CDSettings.config.language) ? DeviceService.impl.GetLanguageCode(false) : CDSettings.config.language;
            Localization.language = lang;
        }

        return lang;
    }

    public void SetCurLanguage(string _lang)
    {
        if (Localization.loadFunction == null) // Only do this if we haven't already set the loadFunction
            Localization.loadFunction = (Localization.LoadFunction)G.LoadLocalization;

        var uCodes = new List<string>(Localization.knownLanguages);
        var matchingIndex = uCodes.FindIndex(e => e == _lang);

        // A code outside Localization.knownLanguages falls back to en before it is applied and
        // stored.
        if (matchingIndex == -1)
        {
            _lang = "en";
        }

        Localization.language = _lang;
        EncryptedPlayerPrefs.SetString("Setting.language", _lang);

        SetFonts();
    }

    /// <summary>
    /// There are three outcomes. A font already assigned to either UIFont is returned and the
    /// failure marker for this type is cleared. A name equal to the stored failure marker returns
    /// null without loading. Any other name is loaded.
    /// </summary>
    private void GetFont(string _type, string _fontName, System.Action<Font> _onComplete)
    {
        Font findFont = FindFontInCurFonts(_fontName);
        if (null != findFont)
        {
            EncryptedPlayerPrefs.SetString("_failed_font_" + _type, string.Empty);
            _onComplete(findFont);
            return;
        }

        var failedFontName = EncryptedPlayerPrefs.GetString("_failed_font_" + _type, string.Empty);
        if (failedFontName == _fontName)
        {
            _onComplete(null);
            return;
        }
             
        LoadFont(_fontName, (loadedFont) =>
        {
            _onComplete(loadedFont);
        });
    }

    private Font FindFontInCurFonts(string _fontName)
    {
        var curFonts = new List<Font>();
        curFonts.Add(fontHeader.dynamicFont);
        curFonts.Add(fontNormal.dynamicFont);

        return curFonts.Find(e =>
        {
            if (null == e) return false;
            return e.name == _fontName;
        });
    }

    /// <summary>
    /// Sets the header and normal fonts for the current language
    /// </summary>
    private void SetFonts()
    {
        // Change font for selected language
        var info = fontInfos.Find(e => e.languageName == Localization.language);

        // This expects fontInfos to hold an entry for the current language. The header lookup
        // finishes before the normal one starts, and with LoadFont as written both callbacks run
        // synchronously.
        GetFont("head", info.headerFontName, (fontForHeader) =>
        {
            GetFont("norm", info.normalFontName, (fontForNormal) =>
            {
                // Each font that came back null has its name stored, so GetFont skips it next
                // time; a success clears the marker. For example, a header font X that failed is
                // recorded under _failed_font_head, and on the next switch X resolves straight to
                // null.
                EncryptedPlayerPrefs.SetString("_failed_font_head", null != fontForHeader ? string.Empty : info.headerFontName);
                EncryptedPlayerPrefs.SetString("_failed_font_norm", null != fontForNormal ? string.Empty : info.normalFontName);

                // A null result keeps the original dynamic font captured in Init, so the UIFont is
                // not left without a font.
                fontHeader.dynamicFont = fontForHeader != null ? fontForHeader : originHeaderFont;
                fontNormal.dynamicFont = fontForNormal != null ? fontForNormal : originNormalFont;

                G.DispatchEvent(EventCreator.ChangeLanguage(UserStorage.Setting.curLanguage));
            });
        });
    }

    /// <summary>
    /// Embedded names load from the Font/Embeded resources folder. Any other name must have an
    /// entry in bundleFontNames, which gives the bundle to load it from.
    /// </summary>
    private void LoadFont(string fontName, System.Action<Font> onComplete)
    {
        if (embededFontNames.Contains(fontName))
        {
            var embededFontPath = "Font/Embeded/" + fontName;
            onComplete(ResourceAssetService.Load<Font>(embededFontPath));
            return;
        }

        var bundleInfo = bundleFontNames.Find(e => e.fontName == fontName);
        onComplete(ResourceAssetService.Load<Font>(bundleInfo.fontName, bundleInfo.bundleName));
    }
}
