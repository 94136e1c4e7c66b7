/*
 * Persists the player's settings, profile, social flags and game progress as typed static
 * properties over EncryptedPlayerPrefs. Each property uses one key named after its nested class,
 * such as "Setting.sfxVolume". Clear writes start values through those same setters, so volume and
 * quality changes also raise UI events. The id helpers treat the stored arrays as sets: each reads
 * the whole array, copies it into a List, edits it and writes a new array back. Push status is
 * stored as two booleans and converted to and from an EPushSetting value.
 */
using System.Collections.Generic;

using System;

public class UserStorage
{
    public static readonly float QUALITY_HIGH = 1f;
    /// <summary>
    /// The quality steps are thirds of 1 (1, 2/3 and 1/3), and QUALITY_VERY_LOW keeps the float
    /// default of 0.
    /// </summary>
    public static readonly float QUALITY_NORMAL = 0.6666667f;
    public static readonly float QUALITY_LOW = 0.33333334f;
    public static readonly float QUALITY_VERY_LOW;

    private const float DEFAULT_BGM_VOLUME = 1.0f;
    private const float DEFAULT_SFX_VOLUME = 1.0f;
    /// <summary>
    /// -1 marks the default as not yet computed, and GetDefaultGameQuality fills it in on first
    /// use.
    /// </summary>
    private static float defaultGameQuality = -1f;

    public UserStorage()
    {
    }

    public static bool IsStructChanged()
    {
        // True when reading "Setting.push" as an int returns the -1 fallback passed here.
        return EncryptedPlayerPrefs.GetInt("Setting.push", -1) == -1;
    }

    /// <summary>
    /// 모든 데이터를 지운다.
    /// </summary>
    public static void Clear()
    {
        // Resets the settings, profile and progress keys written below. hasSeenIntro, fps,
        // preload, video, photo, the Social flags, GameCenterNotWork, didStoragePermissionRequest,
        // unlockCrazyList and the league keys keep their stored values.
        UserStorage.Setting.clientVersion = CDSettings.instance.version;
        UserStorage.Setting.dataVersion = 0;
        UserStorage.Setting.l10nVersion = 0;

        // These writes go through the property setters, so the volumes always dispatch change
        // events, while gameQuality dispatches only if the stored value differs.
        UserStorage.Setting.sfxVolume = DEFAULT_SFX_VOLUME;
        UserStorage.Setting.bgmVolume = DEFAULT_BGM_VOLUME;
        UserStorage.Setting.gameQuality = GetDefaultGameQuality();
        UserStorage.Setting.disableGfx = false;
        UserStorage.Setting.smsStatus = (int)ESMSStatus.SMS_COMPLETE;
        UserStorage.Setting.push = true;
        UserStorage.Setting.pushNight = true;
        UserStorage.Setting.publicStatus = (int)EPublicStatus.Public;

        UserStorage.User.isFirstRun = true;
        UserStorage.User.userId = string.Empty;
        UserStorage.User.name = string.Empty;
        UserStorage.User.faceUrl = string.Empty;

        // The getter falls back to 1 only for a missing key, so after Clear it reads back the
        // stored -1.
        UserStorage.Game.lastEnteredChapterId = -1;
        UserStorage.Game.openedChapterIds = new int[0];
        UserStorage.Game.lastPlayedStageId = (int)ESavableStageId.NULL;
        UserStorage.Game.lastPlacedStageId = (int)ESavableStageId.NULL;
        UserStorage.Game.lastPlacedCrazyChapterID = 0;

        UserStorage.Game.lobbyPopupData = string.Empty;
        // Three zeros per mode, which is the same length the boosterLock getters pass.
        UserStorage.Game.boosterLockAdv = new int[3];
        UserStorage.Game.boosterLockCrazy = new int[3];
        UserStorage.Game.boosterLockRace = new int[3];
        UserStorage.Game.closedQuests = new int[0];
        UserStorage.Game.tutorial = new string[0];
        UserStorage.Game.newCars = new int[0];
        UserStorage.Game.newPets = new int[0];
    }

    public static void Clear(string _name, string _faceUrl)
    {
        // Clear runs first, so the name and face URL given here replace the empty strings it
        // wrote.
        Clear();

        UserStorage.User.name = _name;
        UserStorage.User.faceUrl = _faceUrl;
    }

    public static bool HasKey_Tutorial(int _id)
    {
        // Ids are stored as strings, so the int 12 and the string "12" are the same key.
        return HasKey_Tutorial(_id.ToString());
    }

    public static bool HasKey_Tutorial(string _id)
    {
        return System.Array.IndexOf<string>(Game.tutorial, _id) > -1;
    }

    public static void SetKey_Tutorial(int _id)
    {
        SetKey_Tutorial(_id.ToString());
    }

    public static void SetKey_Tutorial(string _id)
    {
        // Unlike the car and pet helpers, this appends even when the id is already present, so the
        // array can hold duplicates, which HasKey_Tutorial still finds.
        var list = new List<string>(Game.tutorial);
        list.Add(_id);
        Game.tutorial = list.ToArray();
    }

    public static bool HasKey_NewCars(int _id)
    {
        return System.Array.IndexOf<int>(Game.newCars, _id) > -1;
    }

    public static void SetKey_NewCars(int _id)
    {
        // The duplicate check keeps each id at most once, which lets DelKey_NewCars clear it with
        // a single List.Remove.
        if (HasKey_NewCars(_id))
            return;

        var list = new List<int>(Game.newCars);
        list.Add(_id);
        Game.newCars = list.ToArray();
    }

    public static void DelKey_NewCars(int _id)
    {
        if (!HasKey_NewCars(_id))
            return;

        var list = new List<int>(Game.newCars);
        // List.Remove drops only the first match, and the uniqueness kept by SetKey_NewCars makes
        // that enough.
        list.Remove(_id);
        Game.newCars = list.ToArray();
    }

    public static bool HasKey_NewPets(int _id)
    {
        return System.Array.IndexOf<int>(Game.newPets, _id) > -1;
    }

    public static void SetKey_NewPets(int _id)
    {
        // Same read, copy and write-back pattern as the car helpers, applied to the newPets array.
        if (HasKey_NewPets(_id))
            return;

        var list = new List<int>(Game.newPets);
        list.Add(_id);
        Game.newPets = list.ToArray();
    }

    public static void DelKey_NewPets(int _id)
    {
        if (!HasKey_NewPets(_id))
            return;

        var list = new List<int>(Game.newPets);
        list.Remove(_id);
        Game.newPets = list.ToArray();
    }

    private static float GetDefaultGameQuality()
    {
        // Computed once, and with this code the result is always QUALITY_HIGH, which is 1.
        if (defaultGameQuality == -1)
        {
            defaultGameQuality = QUALITY_HIGH;
        }
        return defaultGameQuality;
    }

    /// <summary>
    /// Every property reads or writes its "Setting." key on each access; nothing is held in a
    /// field.
    /// </summary>
    public static class Setting
    {
        public static bool hasSeenIntro
        {
            get { return EncryptedPlayerPrefs.GetBool("Setting.hasSeenIntro"); }
            set { EncryptedPlayerPrefs.SetBool("Setting.hasSeenIntro", value); }
        }

        public static string clientVersion
        {
            get { return EncryptedPlayerPrefs.GetString("Setting.clientVersion"); }
            set { EncryptedPlayerPrefs.SetString("Setting.clientVersion", value); }
        }

        public static int dataVersion
        {
            get { return EncryptedPlayerPrefs.GetInt("Setting.dataVersion"); }
            set { EncryptedPlayerPrefs.SetInt("Setting.dataVersion", value); }
        }

        public static int l10nVersion
        {
            get { return EncryptedPlayerPrefs.GetInt("Setting.l10nVersion"); }
            set { EncryptedPlayerPrefs.SetInt("Setting.l10nVersion", value); }
        }

        public static float sfxVolume
        {
            // A missing key reads as the default volume of 1.
            get { return EncryptedPlayerPrefs.GetFloat("Setting.sfxVolume", DEFAULT_SFX_VOLUME); }
            set
            {
                EncryptedPlayerPrefs.SetFloat("Setting.sfxVolume", value);
                // The event fires on every set, even when the value is unchanged.
                G.DispatchEvent<EUIEvent>(EventCreator.ChangeSfxVolume(value));
            }
        }

        public static float bgmVolume
        {
            get { return EncryptedPlayerPrefs.GetFloat("Setting.bgmVolume", DEFAULT_BGM_VOLUME); }
            set
            {
                EncryptedPlayerPrefs.SetFloat("Setting.bgmVolume", value);
                G.DispatchEvent<EUIEvent>(EventCreator.ChangeBgmVolume(value));
            }
        }

        public static float gameQuality
        {
            get { return EncryptedPlayerPrefs.GetFloat("Setting.gameQuality", GetDefaultGameQuality()); }
            set
            {
                // The stored value is compared first, so setting the same quality writes nothing
                // and dispatches no event.
                if (gameQuality != value)
                {
                    EncryptedPlayerPrefs.SetFloat("Setting.gameQuality", value);
                    G.DispatchEvent<EUIEvent>(EventCreator.ChangeGameQuality(value));
                }
            }
        }

        public static bool disableGfx
        {
            get { return EncryptedPlayerPrefs.GetBool("Setting.disableGfx", false); }
            set { EncryptedPlayerPrefs.SetBool("Setting.disableGfx", value); }
        }

        public static int smsStatus
        {
            get { return EncryptedPlayerPrefs.GetInt("Setting.smsStatus"); }
            set { EncryptedPlayerPrefs.SetInt("Setting.smsStatus", value); }
        }

        /// <summary>
        /// On set, all turns both flags on, day turns on only push, night turns on only pushNight,
        /// and none turns both off.
        /// </summary>
        public static int pushStatus
        {
            get { return GetPushStatus(); }
            set
            {
                push = IsPush(value);
                pushNight = IsPushNight(value);
            }
        }

        public static bool push
        {
            get { return EncryptedPlayerPrefs.GetBool("Setting.push", true); }
            set { EncryptedPlayerPrefs.SetBool("Setting.push", value); }
        }

        public static bool pushNight
        {
            get { return EncryptedPlayerPrefs.GetBool("Setting.pushNight", true); }
            set { EncryptedPlayerPrefs.SetBool("Setting.pushNight", value); }
        }

        public static bool fps
        {
            // The getter returns false whatever was stored; only the setter touches the key.
            get { return false; }
            set { EncryptedPlayerPrefs.SetBool("Setting.fps", value); }
        }

        public static bool preload
        {
            get { return EncryptedPlayerPrefs.GetBool("Setting.preload", false); }
            set { EncryptedPlayerPrefs.SetBool("Setting.preload", value); }
        }

        private static int GetPushStatus()
        {
            int result = (int)EPushSetting.none;
            // Only in Korea do day and night have separate states. Elsewhere push alone decides
            // between all and none, so setting day and reading it back gives all.
            if (G.IsKorea())
            {
                if (push && pushNight)
                {
                    result = (int)EPushSetting.all;
                }
                else if (push)
                {
                    result = (int)EPushSetting.day;
                }
                else if (pushNight)
                {
                    result = (int)EPushSetting.night;
                }
                else
                {
                    result = (int)EPushSetting.none;
                }
            }
            else
            {
                result = push ? (int)EPushSetting.all : (int)EPushSetting.none;
            }
            return result;
        }

        private static bool IsPush(int _pushStatus)
        {
            return _pushStatus == (int)EPushSetting.day || (int)EPushSetting.all == _pushStatus;
        }

        private static bool IsPushNight(int _pushStatus)
        {
            return _pushStatus == (int)EPushSetting.night || (int)EPushSetting.all == _pushStatus;
        }

        public static int publicStatus
        {
            get { return EncryptedPlayerPrefs.GetInt("Setting.publicStatus"); }
            set { EncryptedPlayerPrefs.SetInt("Setting.publicStatus", value); }
        }

        public static bool video
        {
            get { return EncryptedPlayerPrefs.GetBool("Setting.video"); }
            set { EncryptedPlayerPrefs.SetBool("Setting.video", value); }
        }

        public static bool photo
        {
            get { return EncryptedPlayerPrefs.GetBool("Setting.photo", false); }
            set { EncryptedPlayerPrefs.SetBool("Setting.photo", value); }
        }

        public static string curLanguage
        {
            // The language is held by LanguageSettings rather than by these prefs.
            get { return LanguageSettings.instance.GetCurLanguage(); }
            set { LanguageSettings.instance.SetCurLanguage(value); }
        }
    }

    /// <summary>
    /// Profile values under "User." keys; Clear resets isFirstRun, userId, name and faceUrl.
    /// </summary>
    public static class User
    {
        public static bool isFirstRun
        {
            get { return EncryptedPlayerPrefs.GetBool("User.isFirstRun"); }
            set { EncryptedPlayerPrefs.SetBool("User.isFirstRun", value); }
        }

        public static string userId
        {
            get { return EncryptedPlayerPrefs.GetString("User.userId"); }
            set { EncryptedPlayerPrefs.SetString("User.userId", value); }
        }

        public static string name
        {
            get { return EncryptedPlayerPrefs.GetString("User.name"); }
            set { EncryptedPlayerPrefs.SetString("User.name", value); }
        }

        public static string faceUrl
        {
            get { return EncryptedPlayerPrefs.GetString("User.faceUrl"); }
            set { EncryptedPlayerPrefs.SetString("User.faceUrl", value); }
        }

        public static bool GameCenterNotWork
        {
            get { return EncryptedPlayerPrefs.GetBool("User.GameCenterNotWork"); }
            set { EncryptedPlayerPrefs.SetBool("User.GameCenterNotWork", value); }
        }

        public static bool didStoragePermissionRequest
        {
            get { return EncryptedPlayerPrefs.GetBool("User.didStoragePermissionRequest"); }
            set { EncryptedPlayerPrefs.SetBool("User.didStoragePermissionRequest", value); }
        }
    }

    /// <summary>
    /// Connection flags under "Social." keys, which Clear does not reset.
    /// </summary>
    public static class Social
    {
        public static bool guestConnected
        {
            get { return EncryptedPlayerPrefs.GetBool("Social.guestConnected"); }
            set { EncryptedPlayerPrefs.SetBool("Social.guestConnected", value); }
        }

        public static bool gameConnected
        {
            get { return EncryptedPlayerPrefs.GetBool("Social.gameConnected"); }
            set { EncryptedPlayerPrefs.SetBool("Social.gameConnected", value); }
        }

        public static bool friendConnected
        {
            get { return EncryptedPlayerPrefs.GetBool("Social.friendConnected"); }
            set { EncryptedPlayerPrefs.SetBool("Social.friendConnected", value); }
        }
    }

    /// <summary>
    /// Progress and UI state under "Game." keys. The helpers in UserStorage change the arrays by
    /// assigning a new array through the setter.
    /// </summary>
    public static class Game
    {
        public static int lastEnteredChapterId
        {
            // Reads 1 when no value is stored, while Clear writes -1.
            get { return EncryptedPlayerPrefs.GetInt("Game.lastEnteredChapterId", 1); }
            set { EncryptedPlayerPrefs.SetInt("Game.lastEnteredChapterId", value); }
        }

        public static int[] openedChapterIds
        {
            get { return EncryptedPlayerPrefs.GetIntArray("Game.openedChapterIds"); }
            set { EncryptedPlayerPrefs.SetIntArray("Game.openedChapterIds", value); }
        }

        public static int lastPlayedStageId
        {
            // Falls back to 1 for a missing key, while Clear stores ESavableStageId.NULL instead.
            get { return EncryptedPlayerPrefs.GetInt("Game.lastPlayedStageId", 1); }
            set { EncryptedPlayerPrefs.SetInt("Game.lastPlayedStageId", value); }
        }

        public static int lastPlacedStageId
        {
            get { return EncryptedPlayerPrefs.GetInt("Game.lastPlacedStageId", 1); }
            set { EncryptedPlayerPrefs.SetInt("Game.lastPlacedStageId", value); }
        }

        public static int lastPlacedCrazyChapterID
        {
            get { return EncryptedPlayerPrefs.GetInt("Game.lastPlacedCrazyChapterID", 0); }
            set { EncryptedPlayerPrefs.SetInt("Game.lastPlacedCrazyChapterID", value); }
        }

        public static string lobbyPopupData
        {
            get { return EncryptedPlayerPrefs.GetString("Game.lobbyPopupData"); }
            set { EncryptedPlayerPrefs.SetString("Game.lobbyPopupData", value); }
        }

        public static int[] boosterLockAdv
        {
            // The getter passes 0 and 3 along with the key, and Clear writes a three-element array
            // to match.
            get { return EncryptedPlayerPrefs.GetIntArray("Game.boosterLockAdv", 0, 3); }
            set { EncryptedPlayerPrefs.SetIntArray("Game.boosterLockAdv", value); }
        }

        public static int[] boosterLockCrazy
        {
            get { return EncryptedPlayerPrefs.GetIntArray("Game.boosterLockCrazy", 0, 3); }
            set { EncryptedPlayerPrefs.SetIntArray("Game.boosterLockCrazy", value); }
        }

        public static int[] boosterLockRace
        {
            get { return EncryptedPlayerPrefs.GetIntArray("Game.boosterLockRace", 0, 3); }
            set { EncryptedPlayerPrefs.SetIntArray("Game.boosterLockRace", value); }
        }

        public static int[] closedQuests
        {
            get { return EncryptedPlayerPrefs.GetIntArray("Game.closedQuests"); }
            set { EncryptedPlayerPrefs.SetIntArray("Game.closedQuests", value); }
        }

        public static string[] tutorial
        {
            get { return EncryptedPlayerPrefs.GetStringArray("Game.tutorial"); }
            set { EncryptedPlayerPrefs.SetStringArray("Game.tutorial", value); }
        }

        public static int[] unlockCrazyList
        {
            get { return EncryptedPlayerPrefs.GetIntArray("Game.unlockCrazyList"); }
            set { EncryptedPlayerPrefs.SetIntArray("Game.unlockCrazyList", value); }
        }

        public static int[] newCars
        {
            get { return EncryptedPlayerPrefs.GetIntArray("Game.newCars"); }
            set { EncryptedPlayerPrefs.SetIntArray("Game.newCars", value); }
        }

        public static int[] newPets
        {
            get { return EncryptedPlayerPrefs.GetIntArray("Game.newPets"); }
            set { EncryptedPlayerPrefs.SetIntArray("Game.newPets", value); }
        }

        public static int leagueRestartWeek
        {
            // -1 is the fallback week when nothing is stored.
            get { return EncryptedPlayerPrefs.GetInt("Game.leagueRestartWeek", -1); }
            set { EncryptedPlayerPrefs.SetInt("Game.leagueRestartWeek", value); }
        }

        public static bool leagueRestartOpen
        {
            get { return EncryptedPlayerPrefs.GetBool("Game.leagueRestartOpen", false); }
            set { EncryptedPlayerPrefs.SetBool("Game.leagueRestartOpen", value); }
        }

        public static int leagueRewardWeek
        {
            get { return EncryptedPlayerPrefs.GetInt("Game.leagueRewardWeek", -1); }
            set { EncryptedPlayerPrefs.SetInt("Game.leagueRewardWeek", value); }
        }

        public static bool leagueRewardOpen
        {
            get { return EncryptedPlayerPrefs.GetBool("Game.leagueRewardOpen", false); }
            set { EncryptedPlayerPrefs.SetBool("Game.leagueRewardOpen", value); }
        }

        public static bool leaguePlay
        {
            get { return EncryptedPlayerPrefs.GetBool("Game.leaguePlay", false); }
            set { EncryptedPlayerPrefs.SetBool("Game.leaguePlay", value); }
        }
    }
}
