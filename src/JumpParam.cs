/*
 * Manages one car's jump through three phases: 0 on the ground, 1 launched but not yet airborne,
 * and 2 airborne. CheckPhase moves between them based on ground checks. The InitAction methods
 * derive forwardSpeed from the current car speed and set downSpeed and downSpeedMax from
 * jumpSpeedMax. ApplyRotation then pitches the car according to how downSpeed compares with
 * downSpeedMax. Sync and ToSyncParam carry the three speed values to and from a comma-separated
 * string or a ghost history record, leaving phase and count untouched.
 */
using UnityEngine;
using System;
using System.Globalization;

public class JumpParam {

  /// <summary>
  /// Largest pitch, in degrees, added by ApplyRotation on flat ground and on a slope.
  /// </summary>
  private const float GROUND_ANGLE_MAX = 17f;
  private const float SLOPE_ANGLE_MAX = 8f;

  public float forwardSpeed;
  public float downSpeed;
  public float downSpeedMax;
  public int count;
  public float pressTime; // ジャンプボタン掴み続け時に利用

  ParamControl ctlParam;
  int phase;
  float lastAnimTime;

  public JumpParam ( ParamControl _ctlParam ) {
    ctlParam = _ctlParam;
    phase = 0;
  }

  public bool active {
    get { return (phase != 0); }
  }

  /// <summary>
  /// With the default jumpCountMax of 2, a second jump is allowed only while count is below 2.
  /// </summary>
  public bool available {
    get { return (count < ctlParam.setting.jumpCountMax); }
  }

  public void Reset () {
    phase = 0;
    forwardSpeed = 0;
    downSpeed = 0;
    downSpeedMax = 0;
    count = 0;
    ctlParam.ctlCar.bodyAnim.PlayBaseAnim();
  }

  public void InitAction_Single ( bool _playAni = true ) {
    phase = 1;
    downSpeed = downSpeedMax = ctlParam.setting.jumpSpeedMax[0];
    var forwardBase = ctlParam.setting.jumpForwardSpeedRange[0];
    var forwardMax = ctlParam.setting.jumpForwardSpeedRange[1];
    var downBase = ctlParam.setting.jumpDownSpeedRange[0];
    var downMax = ctlParam.setting.jumpDownSpeedRange[1];
    float downDiff;
    var speed = ctlParam.move.speed;
    // Slow cars keep their own speed. Faster ones are clamped to the band and divided by a factor
    // that falls linearly from 1.5 to 1. At speed 2.1: downDiff = 0.5 * 0.4 / 0.8 = 0.25, so
    // forwardSpeed = 2.1 / 1.25 = 1.68.
    if( speed <= forwardBase ) {
      forwardSpeed = speed;
    }else{
      speed = Mathf.Clamp( speed, forwardBase, forwardMax );
      downDiff = (downMax - downBase) * (forwardMax - speed) / (forwardMax - forwardBase);
      forwardSpeed = speed / ( downBase + downDiff );
    }
    // Only downSpeedMax is scaled, so with a scale of 0.1 downSpeed stays 5.18 while downSpeedMax
    // becomes 5.698.
    downSpeedMax += downSpeedMax * ctlParam.setting.jumpDownSpeedScale;
    forwardSpeed += forwardSpeed * ctlParam.setting.jumpForwardSpeedScale;
    count = 1;
    if( _playAni ){
      lastAnimTime = Time.time;
      ctlParam.ctlCar.bodyAnim.Play( TYPE_CAR_BODY_EXTRA_ANIM.Jump );
    }
  }

  public void InitAction_Multi () {
    // In the air, this restarts the rise at full speed. From the ground, it starts a single jump
    // and then replaces its speeds with the second jumpSpeedMax value, leaving count at 2.
    if( active ){
      downSpeed = downSpeedMax;
    }else {
      InitAction_Single();
      downSpeed = downSpeedMax = ctlParam.setting.jumpSpeedMax[1];
      downSpeedMax += downSpeedMax * ctlParam.setting.jumpDownSpeedScale;
    }
    count ++;
    // A jump started from the ground has just set lastAnimTime this frame, so the Jump animation
    // is stopped before Jump2 plays.
    if( (Time.time - lastAnimTime) < 0.2f ) {
      ctlParam.ctlCar.bodyAnim.Stop();
      ctlParam.ctlCar.bodyAnim.PlayBaseAnim();
    }
    ctlParam.ctlCar.bodyAnim.Play( TYPE_CAR_BODY_EXTRA_ANIM.Jump2 );
  }

  /// <summary>
  /// Takes the same forward-speed path as a single jump but multiplies by the given factors, and
  /// leaves count and lastAnimTime unchanged.
  /// </summary>
  public void InitAction_Custom ( float _downSpeed, float _forwardSpeed ) {
    phase = 1;
    downSpeed = downSpeedMax = ctlParam.setting.jumpSpeedMax[0];
    var forwardBase = ctlParam.setting.jumpForwardSpeedRange[0];
    var forwardMax = ctlParam.setting.jumpForwardSpeedRange[1];
    var downBase = ctlParam.setting.jumpDownSpeedRange[0];
    var downMax = ctlParam.setting.jumpDownSpeedRange[1];
    float downDiff;
    var speed = ctlParam.move.speed;
    if( speed <= forwardBase ) {
      forwardSpeed = speed;
    }else{
      speed = Mathf.Clamp( speed, forwardBase, forwardMax );
      downDiff = (downMax - downBase) * (forwardMax - speed) / (forwardMax - forwardBase);
      forwardSpeed = speed / ( downBase + downDiff );
    }
    downSpeedMax *= _downSpeed;
    forwardSpeed *= _forwardSpeed;
    ctlParam.ctlCar.bodyAnim.Play( TYPE_CAR_BODY_EXTRA_ANIM.Jump );

  }

  public void Fall () {
    // With the defaults this gives -5.6 * 3 = -16.8.
    downSpeed = -ctlParam.setting.jumpSpeedMax[1] * 3f;
  }

  public void CheckPhase ( bool _isGrounded ) {
    if( phase == 0 ){
      if( _isGrounded ){ downSpeed = 0; }
    }else if( phase == 1 ){
      // Waiting for the first ungrounded check keeps the launch frame, still touching ground, from
      // ending the jump at once.
      if( !_isGrounded ){ phase = 2; }
    }else if( phase == 2 ){
      if( _isGrounded ){
        ctlParam.ctlCar.bodyAnim.PlayBaseAnim();
        phase = 0;
        count = 0;
      }
    }
  }

  public void ApplyRotation ( Transform _car ) {
    var angles = _car.eulerAngles;
    var slopeAngle = ctlParam.slope.angle;
    // On a slope, the pitch is the slope angle plus up to 8 degrees; on flat ground it is up to 17
    // degrees. Yaw follows the turn only while turning, and roll is forced to 0.
    if( slopeAngle != 0f ){
      angles.x = slopeAngle + ((downSpeed != 0)
        ? EasingUtil.SineOut( downSpeed, 0f, SLOPE_ANGLE_MAX, downSpeedMax )
        : 0f);
    }else {
      angles.x = (downSpeed != 0)
       ? EasingUtil.SineOut( downSpeed, 0f, GROUND_ANGLE_MAX, downSpeedMax )
       : 0f;
    }
    if( ctlParam.turn.active ){
      angles.y = ctlParam.turn.rotationApply.eulerAngles.y;
    }
    angles.z = 0;
    var rotation = Quaternion.Euler( angles.x, angles.y, angles.z );
    // The rotation is assigned only when it differs.
    if( _car.rotation != rotation ){
      _car.rotation = rotation;
    }
  }

  /// <summary>
  /// Expects three invariant-culture floats in the order forward, down, downMax, as written by
  /// ToSyncParam.
  /// </summary>
  public void Sync ( string _param ) {
    var p = _param.Split(',');
    var i = 0;
    forwardSpeed = float.Parse(p[i], CultureInfo.InvariantCulture); i++;
    downSpeed = float.Parse(p[i], CultureInfo.InvariantCulture); i++;
    downSpeedMax = float.Parse(p[i], CultureInfo.InvariantCulture); i++;
  }
  public void Sync ( GhostHistory.JumpParamP _param ) {
    forwardSpeed = _param.forwardSpeed;
    downSpeed = _param.downSpeed;
    downSpeedMax = _param.downSpeedMax;
  }

  /// <summary>
  /// For example, "1.68,5.18,5.698".
  /// </summary>
  public string ToSyncParam () {
    return string.Format( CultureInfo.InvariantCulture, "{0},{1},{2}", forwardSpeed, downSpeed, downSpeedMax );
  }
}
