/*
 * Holds the per-car state pieces that share one ParamControl: speed and gear, revives, shield
 * charges, slope pitch, timed status effects, teleport flights and turns. Each piece keeps a
 * back-reference to that ParamControl and reads its setting, world, combo, fever and energy data.
 * SlopeParam and TeleportParam also call into MoveParam. Speed and pause state are pushed into
 * Game statics, status timers count down and action events are sent only when ctlParam.isActor
 * holds. SlopeParam and TurnParam share one pattern: a setup call records from/to rotations and a
 * duration, then repeated ApplyRotation calls ease the transform there using Game.deltaTime.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using DG.Tweening;

/// <summary>
/// Tracks forward speed, gear and lane limits for the current heading. speed is the clamped working
/// value and speedFinal is the reported one; UpdateSpeedWith sets speedFinal to 0 while the car is
/// inactive.
/// </summary>
public class MoveParam
{
  public bool active;
  public int dirIdx;
  /// <summary>
  /// Heading in degrees, dirIdx * 90; for example dirIdx 1 gives 90.
  /// </summary>
  public float dirY;
  public Vector3 dir;
  /// <summary>
  /// True for dirIdx 0 and 2. It selects which limit array SetDirIdx refreshes, and the other array
  /// keeps its old values.
  /// </summary>
  public bool useX;
  /// <summary>
  /// When halfWidth is under 0.5, [0] is the lower bound and [1] the upper bound on the cross-track
  /// coordinate.
  /// </summary>
  public float[] positionLimitX = new float[2];
  public float[] positionLimitZ = new float[2];
  public float speed;
  public float speedFinal;
  /// <summary>
  /// When above 0, UpdateSpeedWith overwrites speed with this after all acceleration and clamping.
  /// A value of 0 or less disables the lock.
  /// </summary>
  public float lockSpeed;
  
  private ParamControl ctlParam;
  /// <summary>
  /// Bonus speed for each combo count, indexed by count - 1. Counts beyond its length reuse the
  /// last entry.
  /// </summary>
  private float[] comboSpeedList;
  private float comboSpeed;
  /// <summary>
  /// Speed thresholds for CheckGear: speeds below 1 are gear 0, and 4 or more is gear 4.
  /// </summary>
  private float[] gearRange;
  private int gearIdx;
  /// <summary>
  /// Base acceleration for the current gear, setting.acc times gearAccList[gearIdx]. It is
  /// refreshed by every CheckGear call.
  /// </summary>
  private float gearAcc;
  private float acc;
  
  //########################################//
  // constructor
  //########################################//
  public MoveParam(ParamControl _ctlParam)
  {
    ctlParam = _ctlParam;
    
    comboSpeedList = ctlParam.setting.comboSpeedList;
    comboSpeed = 0;
    
    gearRange = new float[] {1f, 2f, 3f, 4f, ctlParam.setting.speedMax};
    gearIdx = 0;
    gearAcc = ctlParam.setting.acc * ctlParam.setting.gearAccList[gearIdx];
    
    // Reset reads ctlParam.ctlCar position and bounds, so the car controller must already be
    // assigned when this object is built. The car starts at heading 0 and 90% of the base top
    // speed.
    Reset(0, ctlParam.setting.speedMax * 0.9f);
  }
  
  //########################################//
  // public properties
  //########################################//
  public float speedPercent {
    // Fraction of the base setting.speedMax, clamped to 0..1, so combo and fever bonuses above the
    // base still read as 1.
    get { return Mathf.Clamp(speed, 0, ctlParam.setting.speedMax) / ctlParam.setting.speedMax; }
  }
  
  /// <summary>
  /// Effective ceiling: fever or base top speed plus a combo bonus, and reading it also rewrites
  /// the comboSpeed field. Example: combo.count 3 with list {0.5, 1} falls past the end and picks
  /// the last entry 1; comboSpeedScale 0.2 then makes the bonus 1.2.
  /// </summary>
  private float speedMax {
    get {
      // 首次不算。吃到一個才算一個Combo。
      if (0 < ctlParam.combo.count) {
        if ((ctlParam.combo.count - 1) < comboSpeedList.Length) {
          comboSpeed = comboSpeedList[ctlParam.combo.count - 1];
        } else {
          comboSpeed = comboSpeedList[comboSpeedList.Length -1];
        }
        
        comboSpeed += comboSpeed * ctlParam.setting.comboSpeedScale;
      } else {
        comboSpeed = 0;
      }
      
      if (ctlParam.fever.active) {
        return ctlParam.fever.speedMax + comboSpeed;
      }
      
      return ctlParam.setting.speedMax + comboSpeed;
    }
  }
  
  //########################################//
  // public method
  //########################################//
  public void Reset(int _dir, float _speed)
  {
    active = true;
    
    // Game statics mirror only the actor car; other cars keep this state local.
    if (ctlParam.isActor) {
      Game.carPaused = !active;
    }
    
    SetDirIdx(_dir, ctlParam.ctlCar.pos, ctlParam.ctlCar.bodyBounds);
    speed = speedFinal = _speed;
    
    if (ctlParam.isActor) {
      Game.carSpeed = speed;
      Game.carSpeedPercent = speedPercent;
    }
    
    CheckGear();
  }
  
  /// <summary>
  /// Only clears the cached field; the next speedMax read recomputes it from combo.count.
  /// </summary>
  public void ResetComboSpeed()
  {
    comboSpeed = 0;
  }
  
  public void Resume()
  {
    active = true;
    
    if (ctlParam.isActor) {
      Game.carPaused = !active;
    }
  }
  
  public void Pause()
  {
    active = false;
    
    if (ctlParam.isActor) {
      Game.carPaused = !active;
    }
  }
  
  /// <summary>
  /// Snaps the cross-track coordinate to the nearest whole-unit lane centre and keeps the car body
  /// inside that unit-wide lane. Example: pos.x -2.4 with halfWidth 0.3 gives v -2, so the X limits
  /// become -2.2 and -1.8.
  /// </summary>
  public void SetDirIdx(int _dirIdx, Vector3 _pos, CarBounds _bounds)
  {
    dirIdx = _dirIdx;
    dirY = dirIdx * 90f;
    dir = Constants.DIRECTIONS[dirIdx];
    
    useX = ((dirIdx == 0) || (dirIdx == 2));
    
    if (useX) {
      // Rounds the magnitude and restores the sign, so negative and positive positions round
      // symmetrically about 0.
      var v = _pos.x < 0 ? -Mathf.Round(Mathf.Abs(_pos.x)) : Mathf.Round(Mathf.Abs(_pos.x));
      
      positionLimitX[0] = v + _bounds.halfWidth - 0.5f;
      positionLimitX[1] = v + 0.5f - _bounds.halfWidth;
    } else {
      var v = _pos.z < 0 ? -Mathf.Round(Mathf.Abs(_pos.z)) : Mathf.Round(Mathf.Abs(_pos.z));
      
      positionLimitZ[0] = v + _bounds.halfWidth - 0.5f;
      positionLimitZ[1] = v + 0.5f - _bounds.halfWidth;
    }
  }
  
  public void CheckGear()
  {
    // Example: speed 2.5 fails the first two tests and lands in gear 2.
    if (speed < gearRange[0]) {
      gearIdx = 0;
    }
    else if (speed < gearRange[1]) {
      gearIdx = 1;
    }
    else if (speed < gearRange[2]) {
      gearIdx = 2;
    }
    else if (speed < gearRange[3]) {
      gearIdx = 3;
    } else {
      gearIdx = 4;
    }
    
    gearAcc = ctlParam.setting.acc * ctlParam.setting.gearAccList[gearIdx];
  }
  
  public void SetLockSpeed(float _lockSpeed)
  {
    lockSpeed = _lockSpeed;
  }
  
  public void UpdateSpeedWith(bool _jump, bool _turn)
  {
    // With no energy left the car slows by setting.dec units per second, whatever active or the
    // input is; the 100 and 0.01 factors cancel. Once below speedMin the speed drops straight to 0
    // and skips the min/max clamp below.
    if (ctlParam.energy.remains <= 0) {
      // 沒能量時,減速到0。
      speed -= 100 * ctlParam.setting.dec * 0.01f * Game.deltaTime;
      
      if (speed < ctlParam.setting.speedMin) {
        speed = 0;
      }
    }
    else if (active) {
      // Acceleration applies only while driving straight; during a turn or jump speed is held,
      // though it is still clamped below.
      if (!_turn && !_jump) {
        if (ctlParam.fever.active) {
          // Example: gearAcc 2, groundFriction 1 and deltaTime 0.02 add 0.04 per frame, or 0.08
          // when isHold doubles it.
          acc = 100 * ctlParam.fever.acc * ctlParam.world.groundFriction * 0.01f;
        } else {
          // 依檔位使用不同加速度。
          acc = 100 * gearAcc * ctlParam.world.groundFriction * 0.01f;
        }
        
        if (ctlParam.isHold) {
          // 按住時，再加速一倍
          acc *= 2;
        }
        
        speed += acc * Game.deltaTime;
        // Uphill slopes then subtract their own drag, which is based on gearAcc even during fever.
        speed = ctlParam.slope.CalcSpeed(speed, gearAcc);
      }
      
      // 限制車速在最小和最大速度之间。
      speed = Mathf.Clamp(speed, ctlParam.setting.speedMin, speedMax);
    }
    
    if (0 < lockSpeed) {
      speed = lockSpeed;
    }
    
    // While paused speed keeps its value and only speedFinal reads 0, so after Resume the car
    // continues from the held speed.
    speedFinal = active ? speed : 0;
    
    if (ctlParam.isActor) {
      Game.carSpeed = speed;
      Game.carSpeedPercent = speedPercent;
    }
    
    CheckGear();
  }
  
  public void IncrSpeed(float _amount)
  {
    SetSpeed_Internal(speed + _amount);
  }
  
  /// <summary>
  /// Positive changes ignore _min. A negative change never takes speed below _min and never lowers
  /// a speed already at or below _min. Example: speed 5, _amount -3, _min 3 gives v 2, so speed is
  /// set to exactly 3; with speed 2.5 nothing changes.
  /// </summary>
  public void IncrSpeed(float _amount, float _min)
  {
    if (0 < _amount) {
      SetSpeed_Internal(speed + _amount);
    }
    else {
      var v = speed + _amount;
      
      if (_min < v) {
        SetSpeed_Internal(v);
      } else if (_min < speed) {
        SetSpeed_Internal(_min);
      }
    }
  }
  
  public void IncrSpeedPercent(float _percent)
  {
    SetSpeed_Internal(speed + speed * _percent);
  }
  
  /// <summary>
  /// Same floor rule with a relative change. Example: speed 4 and _percent -0.25 give v 3.
  /// </summary>
  public void IncrSpeedPercent(float _percent, float _min)
  {
    if (0 < _percent) {
      SetSpeed_Internal(speed + speed * _percent);
    }
    else {
      var v = speed + speed * _percent;
      
      if (_min < v) {
        SetSpeed_Internal(v);
      } else if (_min < speed) {
        SetSpeed_Internal(_min);
      }
    }
  }
  
  /// <summary>
  /// The IncrSpeed variants write through here. It clamps to speedMin..speedMax and sets speedFinal
  /// without checking active. It then mirrors the value to Game for the actor and recalculates the
  /// gear.
  /// </summary>
  private void SetSpeed_Internal(float _speed)
  {
    speed = Mathf.Clamp(_speed, ctlParam.setting.speedMin, speedMax);
    speedFinal = speed;
    
    if (ctlParam.isActor) {
      Game.carSpeed = speed;
      Game.carSpeedPercent = speedPercent;
    }
    
    CheckGear();
  }
  
  //########################################//
  // sync
  //########################################//
  public void Sync(string _param)
  {
    var param = _param.Split(',');
    
    var idx = 0;
    speed = float.Parse(param[idx++], CultureInfo.InvariantCulture);
    speedFinal = float.Parse(param[idx++], CultureInfo.InvariantCulture);
    lockSpeed = float.Parse(param[idx++], CultureInfo.InvariantCulture);
    comboSpeed = float.Parse(param[idx++], CultureInfo.InvariantCulture);
    gearIdx = int.Parse(param[idx++], CultureInfo.InvariantCulture);
    gearAcc = float.Parse(param[idx++], CultureInfo.InvariantCulture);
    acc = float.Parse(param[idx++], CultureInfo.InvariantCulture);
  }
  
  /// <summary>
  /// Copies the same seven values from a recorded ghost entry.
  /// </summary>
  public void Sync(GhostHistory.MoveParam _param)
  {
    speed = _param.speed;
    speedFinal = _param.speedFinal;
    lockSpeed = _param.lockSpeed;
    comboSpeed = _param.comboSpeed;
    gearIdx = _param.gearIdx;
    gearAcc = _param.gearAcc;
    acc = _param.acc;
  }
  
  public string ToSyncParam()
  {
    // format
    // [speed],[speedFinal],[lockSpeed],[comboSpeed],[gearIdx],[gearAcc],[acc]
    return string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3},{4},{5},{6}", speed, speedFinal, lockSpeed, comboSpeed, gearIdx, gearAcc, acc);
  }
}

/// <summary>
/// Counts free and paid revives and stores the pose, speed and path index to restore the car at.
/// </summary>
public class ReviveParam
{
  public Vector3 lastPosition;
  public Quaternion lastRotation;
  public float lastSpeed;
  public int pathIdx;
  
  private ParamControl ctlParam;
  /// <summary>
  /// Free revives used; available compares this with setting.reviveCountMax.
  /// </summary>
  private int count;
  private int buyCount;
  
  //########################################//
  // constructor
  //########################################//
  public ReviveParam(ParamControl _ctlParam)
  {
    ctlParam = _ctlParam;
    count = 0;
    buyCount = 0;
  }
  
  //########################################//
  // public properties
  //########################################//
  /**
   * 是否有免費 Revive 的可用次數。
   */
  public bool available {
    get { return count < ctlParam.setting.reviveCountMax; }
  }
  
  /**
   * 是否可以購買 Revive。
   */
  public bool canBuy {
    // Allows one paid revive: true until the first Buy.
    get { return (0 == buyCount); }
  }
  
  //########################################//
  // public method
  //########################################//
  /**
   * 使用免費的 Revive，激發次數+1。
   */
  public void Use()
  {
    count++;
  }
  
  /**
   * 使用付費的 Revive，購買次數+1。
   */
  public void Buy(TYPE_REVIVE _reviveType)
  {
    // _reviveType does not affect the count.
    buyCount++;
  }
  
  public override string ToString()
  {
    // Joins position, rotation euler angles, speed and path index with '|', in that order.
    return string.Format("{0}|{1}|{2}|{3}", lastPosition.ToStringCode(), lastRotation.eulerAngles.ToStringCode(), lastSpeed, pathIdx);
  }
}

/// <summary>
/// Stackable shield charges; active while count is above 0.
/// </summary>
public class ShieldParam
{
  public int count;
  
  private ParamControl ctlParam;
  
  //########################################//
  // constructor
  //########################################//
  public ShieldParam(ParamControl _ctlParam)
  {
    ctlParam = _ctlParam;
    count = 0;
  }
  
  //########################################//
  // public properties
  //########################################//
  public bool active {
    get {
      return 0 < count;
    }
  }
  
  //########################################//
  // public method
  //########################################//
  public void Reset()
  {
    // The visual is destroyed only when a charge was held, so resetting an unshielded car leaves
    // ctlCar untouched.
    if (0 < count) {
      ctlParam.ctlCar.DestroyShield();
    }
    
    count = 0;
  }
  
  public void Incr()
  {
    count++;
  }
  
  public void Use()
  {
    count--;
  }
}

/// <summary>
/// Tracks which slope the car stands on and eases its pitch. currIdx is positive when the road
/// faces the car's heading (uphill), negative when it faces the other way (downhill), and 0 on flat
/// ground. ANGLE_LIST and ANGLE_COS_LIST are indexed by the absolute value of currIdx minus 1.
/// </summary>
public class SlopeParam
{
  public bool active;
  
  private ParamControl ctlParam;
  /// <summary>
  /// Captures the first two digits that follow an underscore in a road name.
  /// </summary>
  private static Regex reRoadSlopeParser = new Regex("_(\\d\\d)");
  private static readonly float[] ANGLE_LIST = { 14.03625f, 26.56506f, 36.86992f, 45f };
  /// <summary>
  /// Cosines of fixed radian values, one for each slope index, used by CalcSpeed(float).
  /// </summary>
  private static readonly float[] ANGLE_COS_LIST = { Mathf.Cos(0.24497879f), Mathf.Cos(0.46364778f), Mathf.Cos(0.6435015f), Mathf.Cos(0.7853982f) };
  private int currIdx;
  private float currAngle;
  
  private float elapsedTime;
  /// <summary>
  /// Normalised 0..1 progress fed to SmoothStep; elapsedTime stays in seconds for the end test.
  /// </summary>
  private float elapsedTime10;
  private float duration;
  private Quaternion rotationFrom;
  private Quaternion rotationTo;
  private Quaternion rotationApply;
  
  /// <summary>
  /// Maps each slope road transform under _Road to its slope index, so CheckGround can classify a
  /// ray hit with one lookup.
  /// </summary>
  private Dictionary<Transform, int> slopeInfos = new Dictionary<Transform, int>();
  
  //########################################//
  // constructor
  //########################################//
  public SlopeParam(ParamControl _ctlParam)
  {
    ctlParam = _ctlParam;
    
    active = false;
    currIdx = 0;
    currAngle = 0;
    
    InitSlopeInfos();
  }
  
  //########################################//
  // public properties
  //########################################//
  public bool isLocated {
    // True whenever the car is on a slope in either direction.
    get { return 0 != currIdx; }
  }
  
  public float angle {
    // Reports currAngle while a transition runs or while on a slope; on flat ground, once settled,
    // it is 0.
    get { return (active || (0 != currIdx)) ? currAngle : 0f; }
  }

  //########################################//
  // private method (for initialize)
  //########################################//
  private void InitSlopeInfos()
  {
    var stageSetting = Object.FindObjectOfType<StageSetting>();
    var roadsRoot = stageSetting.transform.Find("_Road");
    // Without a _Road child the map stays empty and every ray hit counts as flat.
    if (null == roadsRoot) {
      return;
    }
    
    var roadCount = roadsRoot.childCount;
    Transform road = null;
    string roadName = string.Empty;
    int slopeIdx = 0;
    Match m = null;
    
    for (int i = 0; i < roadCount; i++) {
      road = roadsRoot.GetChild(i);
      roadName = road.name;
      
      // Example: a child named P_Road_Slope_02 matches _02 and is stored with index 2. Names
      // containing _00 are skipped, so index 0 never enters the map and keeps meaning no slope.
      if (roadName.StartsWith("P_Road_Slope") && (-1 == roadName.IndexOf("_00"))) {
        m = reRoadSlopeParser.Match(roadName);
        slopeIdx = int.Parse(m.Groups[1].ToString());
        
        slopeInfos.Add(road, slopeIdx);
      }
    }
  }
  
  //########################################//
  // public method
  //########################################//
  public void Reset()
  {
    active = false;
    currIdx = 0;
    currAngle = 0;
  }
  
  /// <summary>
  /// Uphill drag only: the loss per second is gearAcc times slopeDecList[currIdx - 1] times
  /// groundFriction, and it is applied only if the result stays above min(0.6, speed). Example:
  /// speed 3 and loss 0.05 give 2.95. Speed 0.62 would fall to 0.57, below 0.6, so it is returned
  /// unchanged. Any speed at or below 0.6 is never reduced.
  /// </summary>
  public float CalcSpeed(float _speed, float _gearAcc)
  {
    if (0 < currIdx) {
      var tmp = ctlParam.setting.slopeDecList[currIdx - 1];
      
      // x100 because of acc, x0.01 because of Percent
      tmp = 100 * (_gearAcc * tmp) * ctlParam.world.groundFriction * 0.01f * Game.deltaTime;
      
      if (_speed - tmp > Mathf.Min(0.6f, _speed)) {
        return _speed - tmp;
      }
    }
    
    return _speed;
  }
  
  /// <summary>
  /// Scales a speed by the cosine for the current slope. Downhill also multiplies by slopeAccList,
  /// uphill uses the cosine alone, and flat ground returns the input.
  /// </summary>
  public float CalcSpeed(float _speed)
  {
    if (0 > currIdx) {
      return _speed * ctlParam.setting.slopeAccList[(-currIdx) - 1] * ANGLE_COS_LIST[(-currIdx) - 1];
    }
    if (0 < currIdx) {
      return _speed * ANGLE_COS_LIST[currIdx - 1];
    }
    
    return _speed;
  }
  
  /// <summary>
  /// Classifies the ground under the car and, when the pitch must change, sets up a transition that
  /// ApplyRotation then plays out. Step 1 runs on any index change; steps 2 and 3 run only while
  /// active is false, so at most one transition is set up per call.
  /// </summary>
  public void CheckGround(Transform _transform, int _currDirIdx)
  {
    var newIdx = currIdx;
    // newAngle starts as the current pitch, so a miss or a flat hit carries that pitch into step
    // 2.
    var newAngle = _transform.eulerAngles.x;
    var origin = _transform.position + Constants.VEC_UP_0d5;
    RaycastHit hit;
    
    // Casts 1 unit down on the floor layer from a point raised by Constants.VEC_UP_0d5. With no
    // hit, newIdx keeps currIdx and the ray changes nothing.
    if (Physics.Raycast(origin, Vector3.down, out hit, 1f, Constants.LAYER_FLOOR)) {
      if (slopeInfos.ContainsKey(hit.transform)) {
        newIdx = slopeInfos[hit.transform];
        
        // A slope whose rotation points the same way as the car is climbed. Otherwise it is
        // descended, stored as a negative index with the pitch written as 360 minus the angle.
        var isSameDir = hit.transform.rotation.ToDirIndex() == _currDirIdx;
        if (!isSameDir) {
          newAngle = 360 - ANGLE_LIST[newIdx - 1];
          newIdx = -newIdx;
        } else {
          newAngle = ANGLE_LIST[newIdx - 1];
        }
      } else {
        newIdx = 0;
      }
    }
    
    // Duration scales with the pitch difference against ANGLE_LIST[3] and is capped at
    // slopeMotionDuration. Example: slopeMotionDuration 0.4 and a difference of 26.56506 degrees
    // give about 0.236 seconds.
    if (newIdx != currIdx) {
      // STEP 1: Transition if PLAYER location change between IDX_UPHILL and IDX_DOWNHILL
      
      active = true;
      currIdx = newIdx;
      currAngle = newAngle;
      
      rotationFrom = Quaternion.Euler(_transform.eulerAngles.x, 0, 0);
      rotationTo = Quaternion.Euler(currAngle, 0, 0);
      rotationApply = rotationFrom;
      
      elapsedTime = 0f;
      elapsedTime10 = 0f;
      duration = ctlParam.setting.slopeMotionDuration * Mathf.Abs(currAngle - MathUtil.ToPositiveAngle(_transform.eulerAngles.x)) / ANGLE_LIST[3];
      duration = Mathf.Min(duration, ctlParam.setting.slopeMotionDuration);
    }
    
    // Fires only on flat ground with no transition running and a leftover nonzero pitch, easing
    // the car back to 0 degrees with the same proportional duration.
    if (!active && (0 == currIdx) && (0 != newAngle)) {
      // STEP 2: Transition if PLAYER exit IDX_UPHILL or IDX_DOWNHILL directly
      
      active = true;
      currIdx = 0;
      currAngle = 0;
      
      rotationFrom = Quaternion.Euler(_transform.eulerAngles.x, 0, 0);
      rotationTo = Quaternion.Euler(currAngle, 0, 0);
      rotationApply = rotationFrom;
      
      elapsedTime = 0f;
      elapsedTime10 = 0f;
      duration = ctlParam.setting.slopeMotionDuration * Mathf.Abs(MathUtil.ToPositiveAngle(_transform.eulerAngles.x)) / ANGLE_LIST[3];
      duration = Mathf.Min(duration, ctlParam.setting.slopeMotionDuration);
    }
    
    // Re-aims the pitch when the car sits on a slope but its rounded x angle differs from that
    // slope's rounded target.
    if (!active) {
      // STEP 3: Force Update Rotation for PLAYER in IDX_UPHILL or IDX_DOWNHILL
      if ((0 < currIdx) && (Mathf.RoundToInt(_transform.eulerAngles.x) != Mathf.RoundToInt(ANGLE_LIST[currIdx - 1]))) {
        // 爬坡
        active = true;
        currAngle = ANGLE_LIST[currIdx - 1];
        
        rotationFrom = Quaternion.Euler(_transform.eulerAngles.x, 0, 0);
        rotationTo = Quaternion.Euler(currAngle, 0, 0);
        rotationApply = rotationFrom;
        
        elapsedTime = 0f;
        elapsedTime10 = 0f;
        duration = ctlParam.setting.slopeMotionDuration * Mathf.Abs(currAngle - MathUtil.ToPositiveAngle(_transform.eulerAngles.x)) / ANGLE_LIST[3];
        duration = Mathf.Min(duration, ctlParam.setting.slopeMotionDuration);
      }
      else if ((0 > currIdx) && (Mathf.RoundToInt(_transform.eulerAngles.x) != Mathf.RoundToInt(360 - ANGLE_LIST[(-currIdx) - 1]))) {
        // 下坡
        active = true;
        currAngle = 360 - ANGLE_LIST[(-currIdx) - 1];
        
        rotationFrom = Quaternion.Euler(_transform.eulerAngles.x, 0, 0);
        rotationTo = Quaternion.Euler(currAngle, 0, 0);
        rotationApply = rotationFrom;
        
        elapsedTime = 0f;
        elapsedTime10 = 0f;
        duration = ctlParam.setting.slopeMotionDuration * Mathf.Abs(currAngle - MathUtil.ToPositiveAngle(_transform.eulerAngles.x)) / ANGLE_LIST[3];
        duration = Mathf.Min(duration, ctlParam.setting.slopeMotionDuration);
      }
    }
  }
  
  /// <summary>
  /// Advances the running pitch transition. Only the x angle comes from the tween, while y and z
  /// come from the transform, so a TurnParam yaw on the same transform is kept. With a duration of
  /// 0 the end branch fires before any division.
  /// </summary>
  public void ApplyRotation(Transform _transform)
  {
    if (!active) {
      return;
    }
    
    var dt = Game.deltaTime;
    elapsedTime += dt;
    if (elapsedTime >= duration) {
      // On completion it snaps exactly to the target pitch and clears active, which lets
      // CheckGround set up the next step.
      var r = Quaternion.Euler(rotationTo.eulerAngles.x, _transform.eulerAngles.y, _transform.eulerAngles.z);
      if (r != _transform.rotation) {
        _transform.rotation = r;
      }
      
      active = false;
    } else {
      elapsedTime10 += dt / duration;
      rotationApply = Quaternion.Lerp(rotationFrom, rotationTo, Mathf.SmoothStep(0f, 1f, elapsedTime10));
      _transform.rotation = Quaternion.Euler(rotationApply.eulerAngles.x, _transform.eulerAngles.y, _transform.eulerAngles.z);
    }
  }
}

/// <summary>
/// Countdown timers for the momentary shield, stun and reverse controls; each state is true while
/// its timer is above 0.
/// </summary>
public class StatusParam
{
  private ParamControl ctlParam;
  private float momentaryShieldDuration;
  private float stunDuration;
  private GameObject stunGfxPrefab;
  private AutoRecycleAfterSecond stunGfx;
  private float reverseDuration;
  
  //########################################//
  // constructor
  //########################################//
  public StatusParam(ParamControl _ctlParam)
  {
    ctlParam = _ctlParam;
    
    // 特效：紋風不動/被撞暈
    InitEffectPrefab();
  }
  
  //########################################//
  // public properties
  //########################################//
  public bool isMomentaryShield {
    get { return 0f < momentaryShieldDuration; }
  }

  public bool isAbnormal {
    get { return isStun || isReverse; }
  }
  
  public bool isStun {
    get { return 0f < stunDuration; }
  }
  
  public bool isReverse {
    get { return 0f < reverseDuration; }
  }
  
  //########################################//
  // public method
  //########################################//
  public void Reset()
  {
    momentaryShieldDuration = 0f;
    stunDuration = 0f;
    reverseDuration = 0f;
    
    // 特效：紋風不動/被撞暈
    DestroyEffect_Stun();
  }
  
  public void Update()
  {
    // Timers count down only for the actor car; on other cars they keep whatever was set until
    // Reset.
    if (!ctlParam.isActor) {
      return;
    }
    
    var dt = Game.deltaTime;
    
    if (0f < momentaryShieldDuration) {
      momentaryShieldDuration -= dt;
      
      // The end event fires once, on the frame the timer crosses 0, and the timer is pinned to 0
      // so this block does not repeat.
      if (momentaryShieldDuration <= 0f) {
        momentaryShieldDuration = 0f;
        G.DispatchEvent<EActionEvent>(EventCreator.EndUnBeatableSolvonor());
      }
    }
    
    if (0f < stunDuration) {
      stunDuration -= dt;
      
      if (stunDuration <= 0f) {
        stunDuration = 0f;
      }
    }
    
    if (0f < reverseDuration) {
      reverseDuration -= dt;
      
      if (reverseDuration <= 0f) {
        reverseDuration = 0f;
      }
    }
  }
  
  public void SetMomentaryShield(float _duration)
  {
    momentaryShieldDuration = _duration;
    
    // The start event depends on remaining energy, while the end event in Update is sent either
    // way.
    if (0 < ctlParam.energy.remains) {
      G.DispatchEvent<EActionEvent>(EventCreator.StartUnBeatableSolvonor());
    }
  }
  
  public void SetStun(float _duration)
  {
    // 防止連續吃到暈眩道具
    DestroyEffect_Stun();
    
    stunDuration = _duration;
    
    // 特效：紋風不動/被撞暈
    stunGfx = PrefabUtil.CreateGfx(stunGfxPrefab, ctlParam.ctlCar.compTransform);
    stunGfx.RecycleAfter(stunDuration);
  }
  
  public void SetReverse(float _duration)
  {
    reverseDuration = _duration;
  }
  
  //########################################//
  // private method (for setup)
  //########################################//
  private void InitEffectPrefab()
  {
    stunGfxPrefab = ResourceAssetService.Load<GameObject>(PrefabUtil.GetCarVfx(TYPE_CAR_VFX.stun));
    // A pool of one instance, matching the single effect SetStun keeps alive.
    stunGfxPrefab.CreatePool(1);
  }
  
  //########################################//
  // private methods - destroy
  //########################################//
  private void DestroyEffect_Stun()
  {
    // An effect that has already recycled itself is inactive, so its reference is left as is.
    if ((null != stunGfx) && stunGfx.gameObject.activeSelf) {
      stunGfx.ResetAndRecycle();
      stunGfx = null;
    }
  }
}

/// <summary>
/// Flies the car along a DOTween arc, either straight to a point or via a boss to a seat, and hands
/// control back when the sequence ends.
/// </summary>
public class TeleportParam
{
  public bool active;
  
  private ParamControl ctlParam;
  private float duration;
  private Sequence tween;
  
  //########################################//
  // constructor
  //########################################//
  public TeleportParam(ParamControl _ctlParam)
  {
    ctlParam = _ctlParam;
    
    active = false;
    // Read once at construction; later setting changes do not affect flights.
    duration = ctlParam.setting.teleportDuration;
  }
  
  //########################################//
  // public method
  //########################################//
  public void Reset()
  {
    active = false;
  }
  
  /// <summary>
  /// The heading comes from the target rotation and is applied before the flight, so lane limits
  /// start from the take-off position; OnEndTween recomputes them where the car lands.
  /// </summary>
  public void InitAction(Transform _car, Transform _carBody, Vector3 _fromPos, Vector3 _toPos, Vector3 _toRot)
  {
    active = true;
    
    var dirIdx = _toRot.ToDirIndex();
    var targetPos = _toPos;
    var carPos = _car.position;
    // The peak is 2 units above the higher of the two ends; for example start y 0 and target y 1
    // give a peak of 3.
    var highY = Mathf.Max(targetPos.y + 2, carPos.y + 2);
    
    // 設定路徑方向
    ctlParam.move.SetDirIdx(dirIdx, _car.position, ctlParam.ctlCar.bodyBounds);
    
    var verticalHalfDuration = duration / 2;
    tween = DOTween.Sequence();
    // One loop, so the sequence plays once and the yoyo mode never runs it backwards.
    tween.SetLoops(1, LoopType.Yoyo);
    tween.Insert(0, _car.DOMoveX(targetPos.x, duration).SetEase(Ease.Linear));
    tween.Insert(0, _car.DOMoveZ(targetPos.z, duration).SetEase(Ease.Linear));
    // Horizontal moves run linearly for the full duration, while the vertical move rises with
    // OutSine for the first half and falls with InSine for the second, giving an arc.
    tween.Insert(0, _car.DOMoveY(highY, verticalHalfDuration).SetEase(Ease.OutSine));
    tween.Insert(verticalHalfDuration, _car.DOMoveY(targetPos.y, verticalHalfDuration).SetEase(Ease.InSine));
    WELVANIXTween.Add(tween, OnEndTween);
    
    ctlParam.ctlCar.bodyAnim.Play(TYPE_CAR_BODY_EXTRA_ANIM.Fly);
  }
  
  /// <summary>
  /// Two legs of 0.95 seconds each, 1.9 seconds in all. The first leg flies up to _target.top while
  /// turning toward it. The second goes on to _to, turning toward _to and then to its own rotation.
  /// The hit is timed by a coroutine to fire when the first leg lands.
  /// </summary>
  public void InitAction(Transform _car, Transform _carBody, Transform _from, Transform _to, BossControl _target, int _damage)
  {
    active = true;
    
    var dirIdx = _to.eulerAngles.ToDirIndex();
    
    // 設定路徑方向
    ctlParam.move.SetDirIdx(dirIdx, _car.position, ctlParam.ctlCar.bodyBounds);
    
    var rotation0 = _car.position.LookRotationY(_car.eulerAngles, _target.top);
    var rotation1 = _target.top.LookRotationY(rotation0, _to.position);
    var rotation2 = _to.eulerAngles;
    
    // Half of one leg; the tweens start at multiples of it: 0, 0.475, 0.95 and 1.425 seconds, with
    // the last ending at 1.9.
    var horizontalDuration0 = 0.95f / 2;
    var targetPos = _target.top;
    var highY = Mathf.Max(_car.position.y + 2f, targetPos.y + 2f);
    
    tween = DOTween.Sequence();
    tween.SetLoops(1, LoopType.Yoyo);
    // 往面前BOSS移動
    tween.Insert(horizontalDuration0 * 0, _car.DOMoveX(targetPos.x, horizontalDuration0 * 2f).SetEase(Ease.Linear));
    tween.Insert(horizontalDuration0 * 0, _car.DOMoveZ(targetPos.z, horizontalDuration0 * 2f).SetEase(Ease.Linear));
    tween.Insert(horizontalDuration0 * 0, _car.DOMoveY(highY, horizontalDuration0 * 1).SetEase(Ease.OutSine));
    tween.Insert(horizontalDuration0 * 1, _car.DOMoveY(targetPos.y, horizontalDuration0 * 1).SetEase(Ease.InSine));
    tween.Insert(horizontalDuration0 * 0, _car.DORotate(rotation0, horizontalDuration0 * 1).SetEase(Ease.Linear));
    ctlParam.ctlCar.StartCoroutine(new StoppableCoroutine(DoAttack(horizontalDuration0 * 2, _target, _damage)));
    
    // 往BOSS座位移動
    var targetPos2 = _to.position;
    // Both peaks read positions at setup time and take the max of the same two values, so highY2
    // equals highY.
    var highY2 = Mathf.Max(targetPos.y + 2f, _car.position.y + 2f);
    tween.Insert(horizontalDuration0 * 2, _car.DOMoveX(targetPos2.x, horizontalDuration0 * 2f).SetEase(Ease.Linear));
    tween.Insert(horizontalDuration0 * 2, _car.DOMoveZ(targetPos2.z, horizontalDuration0 * 2f).SetEase(Ease.Linear));
    tween.Insert(horizontalDuration0 * 2, _car.DOMoveY(highY2, horizontalDuration0 * 1).SetEase(Ease.OutSine));
    tween.Insert(horizontalDuration0 * 3, _car.DOMoveY(targetPos2.y, horizontalDuration0 * 1).SetEase(Ease.InSine));
    // rotation1 faces _to from the boss top during the third quarter; rotation2 then takes _to's
    // exact angles over the last quarter.
    tween.Insert(horizontalDuration0 * 2, _car.DORotate(rotation1, horizontalDuration0 * 1).SetEase(Ease.Linear));
    tween.Insert(horizontalDuration0 * 3, _car.DORotate(rotation2, horizontalDuration0 * 1).SetEase(Ease.Linear));
    WELVANIXTween.Add(tween, OnEndTween);
    
    ctlParam.ctlCar.bodyAnim.Play(TYPE_CAR_BODY_EXTRA_ANIM.Fly);
  }
  
  /// <summary>
  /// Shakes the camera, adds a score entry multiplied by _damage, applies the crash to the boss and
  /// resets sign state. About 0.2 seconds later it turns the track's obstacles into coins.
  /// </summary>
  private IEnumerator DoAttack(float _duration, BossControl _target, int _damage)
  {
    yield return new WELVANIXWaitForSeconds(_duration);
    
    ctlParam.ctlCar.ctlGame.ShakeCamera(0.25f, true);
    ctlParam.ctlCar.ctlGame.mgrScore.IncrScore(Game.scores[13].score * _damage, true);
    _target.OnCrash((CarActor)ctlParam.ctlCar, _damage);
    ctlParam.ctlCar.ctlGame.mgrTrack.ResetSignActionState();
    
    // STEP 2: 造成怪判斷之後，障礙清理掉，
    //         剩下的東西道具化。
    new Task(DoAfterDelay(0.2f, () => {
      ctlParam.ctlCar.ctlGame.mgrTrack.ReplaceObs2Item(TYPE_ITEM.coin);
    }));
  }
  
  /// <summary>
  /// Restores the base body animation and recomputes lane limits at the landing position with the
  /// heading set at take-off, then clears active. The end event goes out only for the actor.
  /// </summary>
  private void OnEndTween(Sequence _tween)
  {
    ctlParam.ctlCar.bodyAnim.PlayBaseAnim();
    ctlParam.move.SetDirIdx(ctlParam.move.dirIdx, ctlParam.ctlCar.pos, ctlParam.ctlCar.bodyBounds);
    active = false;
    tween = null;
    
    if (ctlParam.isActor) {
      G.ED.DispatchEvent<EActionEvent>(EventCreator.ActionTeleportEndEvent());
    }
  }
  
  private IEnumerator DoAfterDelay(float _delay, System.Action _do)
  {
    yield return new WaitForSeconds(_delay);
    _do();
  }
}

/// <summary>
/// Eases the car's yaw from one heading to another, with a duration that shrinks as speed rises.
/// </summary>
public class TurnParam
{
  public bool active;
  /// <summary>
  /// Latest interpolated yaw; it starts at rotationFrom.
  /// </summary>
  public Quaternion rotationApply;
  
  private ParamControl ctlParam;
  private float elapsedTime;
  private float elapsedTime10;
  private float duration;
  private Quaternion rotationFrom;
  private Quaternion rotationTo;
  
  //########################################//
  // constructor
  //########################################//
  public TurnParam(ParamControl _ctlParam)
  {
    ctlParam = _ctlParam;
    active = false;
  }
  
  //########################################//
  // public method
  //########################################//
  public void Reset()
  {
    active = false;
  }
  
  public void InitAction(Vector3 _fromRotation, float _yAngle, float _speedPercent, int _amount)
  {
    active = true;
    
    // Only the y angle of the starting rotation is used; pitch and roll stay with the transform.
    rotationFrom = Quaternion.Euler(0, _fromRotation.y, 0);
    rotationTo = Quaternion.Euler(0, _yAngle, 0);
    rotationApply = rotationFrom;
    
    // 根據速度計算耗時
    duration = Mathf.Clamp(ctlParam.setting.turnDurationMin + (ctlParam.setting.turnDurationMax - ctlParam.setting.turnDurationMin) * (1f - _speedPercent), ctlParam.setting.turnDurationMin, ctlParam.setting.turnDurationMax);
    if (2 == _amount) {
      // 二段式的轉向，旋轉一半時才需要轉向，耗時要調整
      duration *= 1.5f;
    }
    elapsedTime = 0f;
    elapsedTime10 = 0f;
  }
  
  public void ApplyRotation(Transform _transform)
  {
    if (!active) {
      return;
    }
    
    var dt = Game.deltaTime;
    elapsedTime += dt;
    if (elapsedTime >= duration) {
      // Keeps the transform's x and z, so a slope pitch set by SlopeParam survives the turn, and
      // the yaw snaps to the exact target on completion.
      var r = Quaternion.Euler(_transform.eulerAngles.x, rotationTo.eulerAngles.y, _transform.eulerAngles.z);
      if (r != _transform.rotation) {
        _transform.rotation = r;
      }
      
      active = false;
      return;
    } else {
      // Progress is normalised to 0..1 by duration before SmoothStep eases it.
      elapsedTime10 += dt * (1f / duration);
      rotationApply = Quaternion.Lerp(rotationFrom, rotationTo, Mathf.SmoothStep(0f, 1f, elapsedTime10));
      
      var r = Quaternion.Euler(_transform.eulerAngles.x, rotationApply.eulerAngles.y, _transform.eulerAngles.z);
      if (r != _transform.rotation) {
        _transform.rotation = r;
      }
    }
  }
}
