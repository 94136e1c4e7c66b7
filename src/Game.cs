/*
 * Holds the state of one play session as static fields that other game code reads and writes
 * directly. InitData fills the map, hearts, car, pet, boost, score and field-item data from a
 * parsed JSON dictionary and creates a fresh result object. GetRandomFieldItem then draws item
 * types from the weighted table built there. The timeScale and isPaused setters broadcast their
 * new values as events, and deltaTime applies the game time scale to Unity's frame time.
 */
using System.Collections.Generic;

public static class Game
{
    public static GameRuleItemInfo gameRule;
    public static DMap map;
    public static int heart;
    public static Dictionary<string, object> carInfo;
    public static Dictionary<string, object> petInfo;
    public static Dictionary<int, DScore> scores;
    public static List<DFieldItem> fieldItems;
    public static List<int> fieldItemRatios;
    public static int fieldItemRatioMax;
    public static DCar car;
    public static DGameResult result;

    public static int tutorialStageId = 1;
    public static TYPE_GAME_MODE gameMode = TYPE_GAME_MODE.adventure;
    public static bool isFirstPlay = false;
    public static string usedBoost = "000"; // 부스터 즉시 사용 여부
    public static bool useBooster1 = false;
    public static bool useBooster2 = false;
    public static bool useBooster3 = false;
    public static string txData = string.Empty;

    public static bool becamePaused;
    public static bool isReady;

    public static SignBase triggeredSign;
    public static SignBase lastTriggeredSign;

    public static bool carPaused;
    public static float carSpeed;
    public static float carSpeedPercent; // 현재 스피드 퍼센트
    public static int carEnergy;
    public static float carEnergyPercent; // 현재 에너지 퍼센트
    public static float carMovedDistance; // 이동 거리

    /// <summary>
    /// Every assignment broadcasts ChangeGameTimeScale, even when the value is unchanged.
    /// </summary>
    public static float timeScale
    {
        get
        {
            return timeScaleValue;
        }

        set
        {
            timeScaleValue = value;

            G.DispatchEvent(EventCreator.ChangeGameTimeScale(timeScaleValue));
        }
    }

    /// <summary>
    /// Frame time scaled by the game speed; for example 0.016 s at a timeScale of 0.5 gives 0.008
    /// s.
    /// </summary>
    public static float deltaTime
    {
        get
        {
            return UnityEngine.Time.deltaTime * timeScale;
        }
    }

    /// <summary>
    /// Every assignment broadcasts ChangeGamePauseState with the new value.
    /// </summary>
    public static bool isPaused
    {
        get
        {
            return isPausedValue;
        }

        set
        {
            isPausedValue = value;

            G.DispatchEvent(EventCreator.ChangeGamePauseState(isPausedValue));
        }
    }

    /// <summary>
    /// Each section runs only when its key is present. A missing key leaves the value from an
    /// earlier call or the field initializer in place.
    /// </summary>
    public static void InitData(DMap _map, int _heart, Dictionary<string, object> _json)
    {
        map = _map;
        heart = _heart;

        if (_json.Has("car"))
        {
            carInfo = _json["car"] as Dictionary<string, object>;

            // A booster counts as on only when its key exists and its value prints as "1". These
            // flags are recomputed only when "car" is present.
            useBooster1 = carInfo.Has("ub1") && carInfo["ub1"].ToString() == "1";
            useBooster2 = carInfo.Has("ub2") && carInfo["ub2"].ToString() == "1";
            useBooster3 = carInfo.Has("ub3") && carInfo["ub3"].ToString() == "1";
        }

        if (_json.Has("pet"))
        {
            petInfo = _json["pet"] as Dictionary<string, object>;
        }

        if (_json.Has("boost"))
        {
            usedBoost = _json["boost"].ToString();
        }

        if (_json.Has("ss"))
        {
            List<object> list = _json["ss"] as List<object>;

            scores = new Dictionary<int, DScore>();

            foreach (object obj in list)
            {
                DScore dScore = new DScore(obj as Dictionary<string, object>);
                // Scores are keyed by their type, so a later entry of the same type replaces an
                // earlier one.
                scores[(int)dScore.type] = dScore;
            }
        }

        // Builds the weighted table for GetRandomFieldItem. fieldItemRatioMax is the sum of all
        // ratios.
        if (_json.Has("fs"))
        {
            List<object> list = _json["fs"] as List<object>;
            DFieldItem dFieldItem;

            fieldItems = new List<DFieldItem>();
            fieldItemRatios = new List<int>();
            fieldItemRatioMax = 0;

            foreach (object obj in list)
            {
                dFieldItem = new DFieldItem(obj as Dictionary<string, object>);
                fieldItems.Add(dFieldItem);

                fieldItemRatioMax += dFieldItem.ratio;
            }

            // The last item's ratio is left out on purpose, because GetRandomFieldItem returns the
            // last item whenever the roll passes all listed ratios.
            for (int i = 0; i < fieldItems.Count - 1; ++i)
            {
                fieldItemRatios.Add(fieldItems[i].ratio);
            }
        }

        if (_json.Has("tx"))
        {
            txData = _json["tx"].ToString();
        }

        // A new result object is created on every call, so earlier results are dropped.
        result = new DGameResult();
    }

    /// <summary>
    /// Walks the ratios and subtracts each one until the roll falls inside a band. For ratios 30,
    /// 50 and 20 (max 100): a roll of 45 skips the first band (45 - 30 = 15), then 15 &lt; 50
    /// selects the second item. A roll of 85 passes both listed bands and falls through to the last
    /// item.
    /// </summary>
    public static TYPE_ITEM GetRandomFieldItem()
    {
        int result = NGUITools.RandomRange(0, fieldItemRatioMax);

        for (int i = 0; i < fieldItemRatios.Count; ++i)
        {
            if (result < fieldItemRatios[i])
            {
                return fieldItems[i].type;
            }

            result -= fieldItemRatios[i];
        }

        return fieldItems[fieldItems.Count - 1].type;
    }

    private static float timeScaleValue = 1f;

    private static bool isPausedValue = false;
}
