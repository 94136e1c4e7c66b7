/*
 * Holds one car's tunable driving, jump, fever, item, weather and skill parameters. The
 * constructor seeds them with built-in defaults and then replaces the item durations from
 * Game.fieldItems when that list has entries. Many values come as a Base and an Incr field that
 * read-only properties add together, so skill code can raise the Incr part and leave the default
 * alone. CalcSkillEffect folds the scale and increment fields into the base values and pushes
 * extra energy into the given ParamControl. It is meant to run once after those fields are set,
 * because a second call would compound the scaling. Other classes reach these values through
 * ParamControl.setting and change some of them during play, such as comboCancelIgnoreCount, acc,
 * speedMax and boosterFeverDuration.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;


public class CarSetting {

  public bool isActor;

  /// <summary>
  /// Cap that EnergyParam.Incr clamps remaining energy to. The starting energy is min(18,
  /// energyMax), and CalcSkillEffect raises this cap.
  /// </summary>
  public int energyMax;
  public float speedMax;
  /// <summary>
  /// Relative increase applied once by CalcSkillEffect, for example 0.1 turns the default 2.3 into
  /// 2.53.
  /// </summary>
  public float speedMaxIncr;
  public float acc;
  public float[] gearAccList;
  public float feverSpeedMax;
  public float feverAcc;
  public float feverDuration;
  public float[] actionPenaltySpeed;
  public float actionPenaltySpeedScale;
  public float[] comboSpeedList;
  public float gravityBase;
  public float gravityIncr;
  public float speedMin;
  public float dec;
  public float comboSpeedScale;
  public int jumpCountMax;
  /// <summary>
  /// Index 0 is the single-jump launch speed; index 1 is used by multi jumps and, tripled and
  /// negated, by JumpParam.Fall.
  /// </summary>
  public float[] jumpSpeedMax;
  /// <summary>
  /// Car-speed band [base, max] over which JumpParam interpolates the forward jump speed.
  /// </summary>
  public float[] jumpForwardSpeedRange;
  /// <summary>
  /// Divisor band for that interpolation: the upper value applies at the low end of the speed band
  /// and the lower value at the top.
  /// </summary>
  public float[] jumpDownSpeedRange;
  public float jumpForwardSpeedScale;
  public float jumpDownSpeedScale;
  public float turnDurationMin;
  public float turnDurationMax;
  public float actionScale;
  public float actionPerfectProb;
  /// <summary>
  /// CalcSkillEffect indexes entries 0 to 3, so this array and slopeDecList need at least four
  /// entries.
  /// </summary>
  public float[] slopeAccList;
  public float slopeAccScale;
  public float[] slopeDecList;
  public float slopeDecScale;
  public float slopeMotionDuration;
  public float teleportDuration;
  public float colliderScaleBase;
  public float colliderScaleIncr;
  public float coinGetScale;
  public float finalScoreScaleBase;
  public float finalScoreScaleIncr;
  public float energyScoreScaleBase;
  public float energyScoreScaleIncr;
  public int energyScoreIncr;
  /// <summary>
  /// Number of failed combo actions still to be forgiven, used up one at a time by ComboParam;
  /// booster 3 adds to it.
  /// </summary>
  public int comboCancelIgnoreCount;
  public float comboCancelIgnoreProb;
  public float obstacleIgnoreProb;
  /// <summary>
  /// Keyed by either a group id or a type id, with the group id checked first; each value is an
  /// increment added to a base multiplier of 1.
  /// </summary>
  public Dictionary<int,float> obstacleEffectScale;
  public Dictionary<int,float> obstacleCrashProb;
  public bool feverCancelIgnore;
  public int incrStartEnergyAmount;
  public float incrStartEnergyAmountProb;
  public float incrEnergyProb;
  public int incrEnergyAmount;
  /// <summary>
  /// True for a weather skips its acc and speedMax reduction, although the original values are
  /// still saved.
  /// </summary>
  public Dictionary<TYPE_WEATHER,bool> weatherIgnore;
  /// <summary>
  /// Holds the pre-weather values under the keys "acc" and "speedMax", written by
  /// EffectEnvironment.ApplyWeatherEffect and restored and cleared by RemoveWeatherEffect.
  /// </summary>
  public Dictionary<string,float> weatherEffectedParamOrig;
  /// <summary>
  /// Fraction of acc removed under each weather; speedMax uses weatherEffectSpeed in the same way.
  /// </summary>
  public Dictionary<TYPE_WEATHER,float> weatherEffectAcc;
  public Dictionary<TYPE_WEATHER,float> weatherEffectSpeed;
  public float feverTimeScaleBase;
  public float feverTimeScaleIncr;
  public float feverSpeedScaleBase;
  public float feverSpeedScaleIncr;
  public float skillRechargeScale;
  /// <summary>
  /// Item durations keyed by number; the constructor maps fever to 1, score2x to 3, magnet to 4 and
  /// giant to 5.
  /// </summary>
  public Dictionary<int,float> itemTime;
  public float itemTimeScaleBase;
  public float itemTimeScaleIncr;
  public int boosterEnergyIncr;
  /// <summary>
  /// One-shot fever duration that FeverParam.Use consumes and resets to 0.
  /// </summary>
  public float boosterFeverDuration;
  public int boosterComboIncr;
  public TYPE_ITEM randomItemResult;
  public float randomItemFailProb;
  public float reviveProb;
  public int reviveCountMax;
  public int reviveEnergy;
  public float reviveEnergyProb;
  public int reviveEnergyIncr;

  /// <summary>
  /// Fields not assigned here keep their zero defaults, so every Incr and Scale starts at 0 and
  /// each derived property first equals its Base value.
  /// </summary>
  public CarSetting (bool _isActor) {
    energyMax = 6;
    speedMax = 2.3f;
    acc = 1.5f;
    gearAccList = new float[] {1f, 1f, 1f, 1f, 1f};
    feverSpeedMax = 3.0f;
    feverAcc = 5f;
    feverDuration = 2.5f;
    actionPenaltySpeed = new float[]{ 0.25f, 0, 0 };
    gravityBase = 1.78f;
    speedMin = 0.02f;
    dec = 0.8f;
    jumpCountMax = 2;
    jumpSpeedMax = new float[]{ 5.18f, 5.6f };
    jumpForwardSpeedRange = new float[]{ 1.7f, 2.5f };
    jumpDownSpeedRange = new float[]{ 1f, 1.5f };
    turnDurationMin = 0.1f;
    turnDurationMax = 0.5f;
    slopeAccList = new float[]{ 1.12f, 1.16f, 1.24f, 1.38f };
    slopeDecList = new float[]{ 1.06f, 1.08f, 1.12f, 1.19f };
    slopeMotionDuration = 0.18f;
    teleportDuration = 1.2f;
    colliderScaleBase = 1f;
    finalScoreScaleBase = 1.0f;
    energyScoreScaleBase = 1.0f;

    obstacleEffectScale = new Dictionary<int, float>();
    obstacleCrashProb = new Dictionary<int, float>();

    weatherIgnore = new Dictionary<TYPE_WEATHER, bool>();
    weatherEffectedParamOrig = new Dictionary<string, float>();
    // Rain removes 10% of acc (1.5 becomes 1.35), and snow below removes 5% of speedMax (2.3
    // becomes 2.185).
    weatherEffectAcc = new Dictionary<TYPE_WEATHER,float>(){
      {TYPE_WEATHER.night,    0f},
      {TYPE_WEATHER.sunset ,  0f},
      {TYPE_WEATHER.rain,     0.1f},
      {TYPE_WEATHER.snow,     0f},
      {TYPE_WEATHER.sand,     0f},
      {TYPE_WEATHER.fog,      0f}
    };
    weatherEffectSpeed = new Dictionary<TYPE_WEATHER,float>(){
      {TYPE_WEATHER.night,    0f},
      {TYPE_WEATHER.sunset ,  0f},
      {TYPE_WEATHER.rain,     0f},
      {TYPE_WEATHER.snow,     0.05f},
      {TYPE_WEATHER.sand,     0f},
      {TYPE_WEATHER.fog,      0f}
    };

    feverTimeScaleBase = 1.0f;
    feverSpeedScaleBase = 1.0f;
    skillRechargeScale = 1.0f;
    itemTime = new Dictionary<int, float>(){
      {1, 2.5f},
      {3, 12f},
      {4, 12f},
      {5, 4f}
    };
    itemTimeScaleBase = 1.0f;

    reviveEnergy = 2;

    isActor = _isActor;

    // gamedataの情報から差し替え
    if( !Game.fieldItems.IsNullOrEmpty() ){
      // List Find returns the first match, so with duplicate item types only the first entry's
      // duration counts; types that are not found keep the defaults above.
      DFieldItem fi = null;

      // fever
      fi = Game.fieldItems.Find( delegate( DFieldItem a ){
        return a.type == TYPE_ITEM.fever;
      });
      if( fi != null ){
        itemTime[ 1 ] = fi.duration * 1f;
      }

      // score2x
      fi = Game.fieldItems.Find( delegate( DFieldItem a ){
        return a.type == TYPE_ITEM.score2x;
      });
      if( fi != null ){
        itemTime[ 3 ] = fi.duration * 1f;
      }

      // magnet
      fi = Game.fieldItems.Find( delegate( DFieldItem a ){
        return a.type == TYPE_ITEM.magnet;
      });
      if( fi != null ){
        itemTime[ 4 ] = fi.duration * 1f;
      }

      // giant
      fi = Game.fieldItems.Find( delegate( DFieldItem a ){
        return a.type == TYPE_ITEM.giant;
      });
      if( fi != null ){
        itemTime[ 5 ] = fi.duration * 1f;
      }
    }

  }

  /// <summary>
  /// For example a gravityIncr of 0.2 gives 1.78 + 0.2 = 1.98; the other properties below add their
  /// two parts the same way.
  /// </summary>
  public float gravity {
    get {
      return gravityBase + gravityIncr;
    }
  }
  public float colliderScale {
    get {
      return colliderScaleBase + colliderScaleIncr;
    }
  }
  public float finalScoreScale {
    get {
      return finalScoreScaleBase + finalScoreScaleIncr;
    }
  }
  public float energyScoreScale {
    get {
      return energyScoreScaleBase + energyScoreScaleIncr;
    }
  }
  public float feverTimeScale {
    get {
      return feverTimeScaleBase + feverTimeScaleIncr;
    }
  }
  public float feverSpeedScale {
    get {
      return feverSpeedScaleBase + feverSpeedScaleIncr;
    }
  }
  public float itemTimeScale {
    get {
      return itemTimeScaleBase + itemTimeScaleIncr;
    }
  }

  /// <summary>
  /// Scales are applied in place as x += x * scale, so a slopeAccScale of 0.5 turns 1.12 into 1.68.
  /// Each energyMax increase comes before its matching energy.Incr call, because Incr clamps to
  /// energyMax and would otherwise drop the added energy.
  /// </summary>
  public void CalcSkillEffect( ParamControl _ctlParam ){
    speedMax += speedMax * speedMaxIncr;
    actionPenaltySpeed[0] += actionPenaltySpeed[0] * actionPenaltySpeedScale;
    actionPenaltySpeed[1] += actionPenaltySpeed[1] * actionPenaltySpeedScale;
    actionPenaltySpeed[2] += actionPenaltySpeed[2] * actionPenaltySpeedScale;
    slopeAccList[0] += slopeAccList[0] * slopeAccScale;
    slopeAccList[1] += slopeAccList[1] * slopeAccScale;
    slopeAccList[2] += slopeAccList[2] * slopeAccScale;
    slopeAccList[3] += slopeAccList[3] * slopeAccScale;
    slopeDecList[0] += slopeDecList[0] * slopeDecScale;
    slopeDecList[1] += slopeDecList[1] * slopeDecScale;
    slopeDecList[2] += slopeDecList[2] * slopeDecScale;
    slopeDecList[3] += slopeDecList[3] * slopeDecScale;

    // skill
    energyMax += incrStartEnergyAmount;
    _ctlParam.energy.Incr( incrStartEnergyAmount );
    // A successful roll adds one more heart (2 energy) to both the cap and the current energy.
    if( (incrStartEnergyAmountProb > 0f) && MathUtil.Chance01(incrStartEnergyAmountProb) ){
      energyMax += 2;
      _ctlParam.energy.Incr( 2 );
    }
    if( (reviveProb > 0f) && MathUtil.Chance01( reviveProb ) ){
      reviveCountMax ++;
    }

    // booster
    if( Game.useBooster1 ){
      // Booster 1 raises the cap by 2 plus boosterEnergyIncr and adds the same total to current
      // energy.
      energyMax += 2;
      if( boosterEnergyIncr > 0 ){
        energyMax += boosterEnergyIncr;
        _ctlParam.energy.Incr( 2 + boosterEnergyIncr );
      }
      else {
        _ctlParam.energy.Incr( 2 );
      }
    }
    if( Game.useBooster3 ){
      // Booster 3 forgives one failed combo action, plus boosterComboIncr more.
      comboCancelIgnoreCount ++;
      if( boosterComboIncr > 0 ){
        comboCancelIgnoreCount += boosterComboIncr;
      }
    }

  }

  public bool IsDoubleEnergy () {
    // A zero or negative probability returns false without rolling.
    return (incrEnergyProb > 0) ? MathUtil.Chance01(incrEnergyProb) : false;
  }
  public bool IsPossibleIgnoreComboCancel () {
    return (comboCancelIgnoreProb > 0) ? MathUtil.Chance01(comboCancelIgnoreProb) : false;
  }
  /// <summary>
  /// If the group id has an entry, its roll decides and the type id is never consulted, even when
  /// that roll fails.
  /// </summary>
  public bool IsCrashableObstacle ( int _gid, int _tid) {
    if( obstacleCrashProb.Has(_gid) ){
      return MathUtil.Chance01(obstacleCrashProb[_gid]);
    }
    if( obstacleCrashProb.Has(_tid) ){
      return MathUtil.Chance01(obstacleCrashProb[_tid]);
    }
    return false;
  }
  public bool IsPossibleIgnoreObstacle ( int _gid, int _tid ) {
    return (obstacleIgnoreProb > 0) ? MathUtil.Chance01(obstacleIgnoreProb) : false;
  }
  /// <summary>
  /// For example a stored -0.3 yields 0.7, and an id with no entry yields 1.
  /// </summary>
  public float GetObstacleEffectScale ( int _gid, int _tid ) {
    if( obstacleEffectScale.Has(_gid) ){
      return 1f + obstacleEffectScale[_gid];
    }
    if( obstacleEffectScale.Has(_tid) ){
      return 1f + obstacleEffectScale[_tid];
    }
    return 1f;
  }

  /// <summary>
  /// Builds a summary of a subset of settings, each value followed by a pipe and arrays joined by
  /// commas, beginning with energyMax, speedMax and acc.
  /// </summary>
  public override string ToString() {
    var f = "{0}|";
    var w = new StringWriter();
    w.Write(f, energyMax);
    w.Write(f, speedMax);
    w.Write(f, acc);
    w.Write(f, gearAccList.Join(","));
    w.Write(f, feverSpeedMax);
    w.Write(f, feverAcc);
    w.Write(f, actionPenaltySpeed.Join(","));
    w.Write(f, gravity);
    w.Write(f, jumpCountMax);
    w.Write(f, slopeDecList.Join(","));

    return w.ToString();
  }

}
