/*
 * Holds the car's parameter objects and exposes the steps that combine them: status and speed
 * updates, ground checks, velocity and rotation, final scoring and revive. Setup runs through
 * InitActor, which reads Game.carInfo and ability data for the player's car, or through InitGhost,
 * which parses a pipe-delimited parameter string. One of them must run before the other members,
 * because the parameter objects are null until then. Each Proc method applies one car action and
 * hides the actor's balloon, and the jump methods also write ghost entries through
 * ctlCar.ghostRec.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class ParamControl
{
    public CarControl ctlCar;
    /// <summary>
    /// Set only by InitActor. It gates balloon hiding, energy restore on revive and the Game-wide
    /// state updates in Revive.
    /// </summary>
    public bool isActor;
    /// <summary>
    /// Set true at the end of either Init method, just before ctlCar.OnParamInit.
    /// </summary>
    public bool isLoaded;
    public WorldEnvironment world;
    public CarSetting setting;
    public EnergyParam energy;
    public FeverParam fever;
    public ShieldParam shield;
    public MoveParam move;
    public SlopeParam slope;
    public TurnParam turn;
    public JumpParam jump;
    public TeleportParam teleport;
    public AlignParam align;
    public ComboParam combo;
    public ReviveParam revive;
    public StatusParam status;
    public EffectEnvironment effect;
    public bool isGiantMode;
    /// <summary>
    /// Written only by ProcHold here.
    /// </summary>
    public bool isHold;

    public ParamControl(CarControl _ctlCar)
    {
        ctlCar = _ctlCar;
    }

    public void UpdateStatus()
    {
        fever.Update();
        status.Update();
    }

    public void UpdateSpeed()
    {
        move.UpdateSpeedWith(jump.active, turn.active);
    }

    public void CheckStatus(Transform _car, bool _isGrounded)
    {
        jump.CheckPhase(_isGrounded);
        if (!jump.active) slope.CheckGround(_car, move.dirIdx);
    }

    /// <summary>
    /// Heart score is hearts times the heart score times energyScoreScale, rounded, plus a
    /// flat energyScoreIncr per heart. The final scale is folded into bonusScore as a difference,
    /// so gameScore and heartScore stay unscaled.
    /// </summary>
    public FinalGameScore CalcFinalScore(int _inGameScore, int _timeScore, int _greatSignCount)
    {
        FinalGameScore result = new FinalGameScore();
        result.gameScore = _inGameScore;
        int remainCnt = GetRemainHeartNum();
        // For example, 3 remaining hearts, a heart score of 100 and energyScoreScale 1.5 give 450,
        // and an energyScoreIncr of 10 then adds 30, for 480.
        result.heartScore = Mathf.RoundToInt(remainCnt * Game.scores[(int)TYPE_SCORE.heart].score * setting.energyScoreScale);
        result.heartScore += remainCnt * setting.energyScoreIncr;
        result.bonusScore = _timeScore;
        result.bonusScore += _greatSignCount * Game.scores[(int)TYPE_SCORE.turnFinal].score;
        // Reads result.score only after gameScore, heartScore and bonusScore are filled in. For
        // example, a score of 1000 with finalScoreScale 1.2 adds 200 to bonusScore.
        int totalScore = Mathf.RoundToInt(result.score * setting.finalScoreScale);
        result.bonusScore += totalScore - result.score;
        return result;
    }

    public int GetRemainHeartNum()
    {
        // Halves energy.remains and caps the result at three, so remains of 4 gives 2 and remains
        // of 8 gives 3.
        return Mathf.Min(3, Mathf.RoundToInt((float)(energy.remains / 2)));
    }

    public Vector3 CalcVelocity(bool _forwardHit, bool _groundHit)
    {
        Vector3 m_vel;
        // A forward hit leaves only a 0.01 crawl along move.dir. A jump uses the jump's own
        // forward speed and skips the slope.
        if (_forwardHit)
            m_vel = move.dir * 0.01f;
        else if (jump.active)
            m_vel = move.dir * jump.forwardSpeed;
        else
        {
            // The slope-adjusted speed is written back into move.speedFinal, so the slope effect
            // carries into later frames instead of applying to this call only.
            move.speedFinal = slope.CalcSpeed(move.speedFinal);
            m_vel = move.dir * move.speedFinal;
        }
        // Push offsets from the effect environment are added only while no turn is running.
        if (!turn.active)
        {
            if (effect.pushClampOffset.x != 0) m_vel.x += effect.pushClampOffset.x;
            if (effect.pushClampOffset.z != 0) m_vel.z += effect.pushClampOffset.z;
        }
        // downSpeed gains gravity on every call, grounded or not. When grounded and not jumping, y
        // is pinned at a small -0.01 instead of using it.
        jump.downSpeed -= world.gravity * setting.gravity * Game.deltaTime;
        if (_groundHit && !jump.active)
            m_vel.y = -0.01f;
        else
            m_vel.y = jump.downSpeed;
        // Reverse status flips only the horizontal parts. With no energy left, the horizontal
        // parts are zeroed while y is kept, so the car stops moving forward but can still fall.
        if (status.isReverse)
        {
            m_vel.x = -m_vel.x;
            m_vel.z = -m_vel.z;
        }
        if (energy.remains <= 0)
        {
            m_vel.x = 0;
            m_vel.z = 0;
        }
        return m_vel;
    }

    public void CalcRotation(Transform _car, Transform _carBody, bool _slipped)
    {
        // The turn rotation is applied first, then either the jump rotation or the slope rotation,
        // never both.
        turn.ApplyRotation(_car);
        if (jump.active) jump.ApplyRotation(_car);
        else slope.ApplyRotation(_car);
        // Unless the car is slipping, the body model is reset to zero local rotation and position
        // on every call.
        if (!_slipped)
        {
            _carBody.localRotation = Quaternion.identity;
            _carBody.localPosition = Vector3.zero;
        }
    }

    public void CalcAlign(Transform _car)
    {
        align.CheckAlign(_car);
    }

    public override string ToString()
    {
        return world.ToString() + "|" + setting.ToString();
    }

    public string ToSyncParam()
    {
        // Move state followed by jump state, pipe-joined. This is the string that ghost entries
        // carry for jump presses and for the first recorded turn.
        return move.ToSyncParam() + "|" + jump.ToSyncParam();
    }

    public void ProcPause(bool _b)
    {
        if (_b)
        {
            ctlCar.bodyAnim.Play(TYPE_CAR_BODY_BASE_ANIM.Pause);
            move.Pause();
        }
        else
        {
            ctlCar.bodyAnim.Play(TYPE_CAR_BODY_BASE_ANIM.Run);
            move.Resume();
        }
    }

    public void ProcTurn(Transform _car, Transform _sign, int _amount, int _resultIdx, bool _isFirstTouch)
    {
        if (isActor) ctlCar.HideBalloon();
        // The penalty is a share of the current speed, chosen by result index: a speed of 20 with
        // a penalty of 0.1 loses 2.
        move.IncrSpeed(-move.speed * setting.actionPenaltySpeed[_resultIdx]);
        int m_amount = _amount;
        // An amount of 0 means the sign's own rotation sets the new direction index. The step
        // count is 2 when the indices differ by exactly 2 and 1 otherwise, so 1 to 3 gives 2 and 0
        // to 3 gives 1.
        if (m_amount == 0)
        {
            int curDirIdx = move.dirIdx;
            int toDirIdx = _sign.rotation.ToDirIndex();
            if (curDirIdx == toDirIdx) m_amount = 0;
            else
            {
                m_amount = Mathf.Max(curDirIdx, toDirIdx) - Mathf.Min(curDirIdx, toDirIdx) == 2 ? 2 : 1;
                move.SetDirIdx(toDirIdx, _sign.position, ctlCar.bodyBounds);
            }
        }
        else
            move.SetDirIdx(MathUtil.AddDirectionIndex(move.dirIdx, m_amount), _sign.position, ctlCar.bodyBounds);
        // The turn animation starts only for a nonzero step count, but the combo is calculated on
        // every call, including calls that change nothing.
        m_amount = Mathf.Abs(m_amount);
        if (m_amount > 0)
            turn.InitAction(_car.eulerAngles, move.dirY, move.speedPercent, m_amount);
        combo.CalcCombo(_resultIdx, _isFirstTouch);
    }

    public bool ProcJump(bool _isMulti)
    {
        // A single jump is refused while airborne, and a multi jump is refused once jump.count
        // reaches jumpCountMax. A refused call returns false and records nothing.
        if (!_isMulti && jump.active) return false;
        if (_isMulti && jump.count >= setting.jumpCountMax) return false;
        if (isActor) ctlCar.HideBalloon();
        if (_isMulti)
        {
            if (ctlCar.canRecordGhost) ctlCar.ghostRec.AddAction(TYPE_GHOST_ACTION.actJumpX, ctlCar.pos);
            jump.InitAction_Multi();
        }
        else
        {
            if (ctlCar.canRecordGhost) ctlCar.ghostRec.AddAction(TYPE_GHOST_ACTION.actJump1, ctlCar.pos);
            jump.InitAction_Single(true);
        }
        return true;
    }

    public void ProcJumpPress()
    {
        if (isActor) ctlCar.HideBalloon();
        // count is cleared before the two inits and forced to 1 after them, so a press always
        // leaves exactly one jump used, whatever InitAction_Multi does to it.
        jump.count = 0;
        if (ctlCar.canRecordGhost) ctlCar.ghostRec.AddAction(TYPE_GHOST_ACTION.actJumpP, ctlCar.pos, ToSyncParam());
        jump.InitAction_Single(false);
        jump.InitAction_Multi();
        jump.count = 1;
    }

    public void ProcJumpCustom(float _downSpeed, float _forwardSpeed)
    {
        if (isActor) ctlCar.HideBalloon();
        jump.InitAction_Custom(_downSpeed, _forwardSpeed);
    }

    public void ProcTeleport(Transform _car, Transform _carBody, Vector3 _fromPos, Vector3 _toPos, Vector3 _toRot)
    {
        if (isActor) ctlCar.HideBalloon();
        // An active jump is reset and its rotation applied before the teleport starts.
        if (jump.active)
        {
            jump.Reset();
            jump.ApplyRotation(_car);
        }
        teleport.InitAction(_car, _carBody, _fromPos, _toPos, _toRot);
    }

    public void ProcAttack(Transform _car, Transform _carBody, Transform _from, Transform _to, BossControl _target, int _damage)
    {
        if (isActor) ctlCar.HideBalloon();
        if (jump.active)
        {
            jump.Reset();
            jump.ApplyRotation(_car);
        }
        teleport.InitAction(_car, _carBody, _from, _to, _target, _damage);
        // Compares boss health with this hit's damage, so health 2 with damage 2 triggers the
        // finish-attack event.
        if (IsFinishAttack(_target, _damage))
            G.DispatchEvent(EventCreator.StartFinishAttackToBoss(_car));
    }

    bool IsFinishAttack(BossControl _boss, int _damage)
    {
        return _boss.health <= _damage;
    }

    public void ProcAlign(Vector3 _car, Vector3 _sign, int _to, float _sizeHalf)
    {
        if (isActor) ctlCar.HideBalloon();
        // The duration is the reciprocal of move.speed, so a speed of 20 gives 0.05. The other
        // overload takes an explicit duration.
        align.InitAction(_car, _sign, _to, _sizeHalf, 1 / move.speed);
    }

    public void ProcAlign(Vector3 _car, Vector3 _sign, int _to, float _sizeHalf, float _duration)
    {
        if (isActor) ctlCar.HideBalloon();
        align.InitAction(_car, _sign, _to, _sizeHalf, _duration);
    }

    public void ProcHold(bool _b)
    {
        if (isActor) ctlCar.HideBalloon();
        isHold = _b;
    }

    public void InitActor()
    {
        isActor = true;

        world = new WorldEnvironment();

        setting = new CarSetting(isActor);
        // Player values come from Game.carInfo as objects converted through ToString and then
        // parsed. Only speedMax and acc pass through ConvertSpeedH2M; the fever values are used as
        // given.
        setting.energyMax = Game.heart;
        setting.speedMax = ConvertUtil.ConvertSpeedH2M(float.Parse(Game.carInfo["spd"].ToString()));
        setting.acc = ConvertUtil.ConvertSpeedH2M(float.Parse(Game.carInfo["acc"].ToString()));
        setting.gearAccList = (Game.carInfo["gear"] as List<object>).ToFloatArray();
        setting.actionPenaltySpeed = (Game.carInfo["penalty"] as List<object>).ToFloatArray();
        setting.feverSpeedMax = float.Parse(Game.carInfo["feverSpd"].ToString());
        setting.feverAcc = float.Parse(Game.carInfo["feverAcc"].ToString());
        setting.feverDuration = float.Parse(Game.carInfo["feverDur"].ToString());
        // The same fixed list is built in InitGhost, and each entry is converted with
        // ConvertSpeedH2M into comboSpeedList.
        int[] spds = "3,6,8,11,13,15,17,18,20,23,24,25,26,27,28,29,30,31,31,34,35,36,36,37,37,38,38,38,38,41,42,42,42,42,43,43,43,43,43,46,46,47,47,47,47,47,47,47,47,48".ToIntArray();
        setting.comboSpeedList = spds.Select(s => ConvertUtil.ConvertSpeedH2M(s)).ToArray();
        // mgrAbility is initialised before any Create call. Abilities are then created in this
        // order: ab1 to ab5 from the car, ab1 to ab5 from the pet, then sab1 to sab5 from the car
        // and then from the pet. Absent keys are skipped.
        ctlCar.mgrAbility.Init(int.Parse(Game.carInfo["feverRT"].ToString()), float.Parse(Game.carInfo["feverRP"].ToString()));
        string abKey;
        for (int i = 1; i < 6; i++)
        {
            abKey = string.Format("ab{0}", i);
            if (Game.carInfo.Has(abKey))
                ctlCar.mgrAbility.Create(Game.carInfo[abKey] as Dictionary<string, object>);
        }
        for (int i = 1; i < 6; i++)
        {
            abKey = string.Format("ab{0}", i);
            if (Game.petInfo.Has(abKey))
                ctlCar.mgrAbility.Create(Game.petInfo[abKey] as Dictionary<string, object>);
        }
        for (int i = 1; i < 6; i++) // sab1 ~ sab5
        {
            abKey = string.Format("sab{0}", i);
            if (Game.carInfo.Has(abKey))
                ctlCar.mgrAbility.Create(Game.carInfo[abKey] as Dictionary<string, object>);
        }
        for (int i = 1; i < 6; i++)// sab1 ~ sab5
        {
            abKey = string.Format("sab{0}", i);
            if (Game.petInfo.Has(abKey))
                ctlCar.mgrAbility.Create(Game.petInfo[abKey] as Dictionary<string, object>);
        }
        // Full charge is applied only after all abilities have been created.
        if (Game.useBooster2) ctlCar.mgrAbility.SetFullCharge();

        // The parameter objects are built only after world and setting are filled in, since each
        // one receives this controller. The effect object also takes the track's weather.
        energy = new EnergyParam(this);
        fever = new FeverParam(this);
        shield = new ShieldParam(this);
        move = new MoveParam(this);
        slope = new SlopeParam(this);
        turn = new TurnParam(this);
        jump = new JumpParam(this);
        teleport = new TeleportParam(this);
        align = new AlignParam(this);
        combo = new ComboParam(this);
        revive = new ReviveParam(this);
        status = new StatusParam(this);
        effect = new EffectEnvironment(this, ctlCar.ctlGame.mgrTrack.weather);
        isLoaded = true;
        ctlCar.OnParamInit();
    }

    public void InitGhost(string _params)
    {
        isActor = false;
        world = new WorldEnvironment();
        setting = new CarSetting(isActor);
        // A null or empty string leaves the CarSetting and WorldEnvironment defaults in place.
        // Fields are read by position starting at index 1, so index 0 is never read, and their
        // order must match the writer's. A short string throws on the first missing index.
        if (!string.IsNullOrEmpty(_params))
        {
            string[] m_params = _params.Split('|');
            int pvIdx = 1;
            world.gravity = float.Parse(m_params[pvIdx]); pvIdx++;
            world.groundFriction = float.Parse(m_params[pvIdx]); pvIdx++;
            setting.energyMax = int.Parse(m_params[pvIdx]); pvIdx++;
            setting.speedMax = float.Parse(m_params[pvIdx]); pvIdx++;
            setting.acc = float.Parse(m_params[pvIdx]); pvIdx++;
            setting.gearAccList = m_params[pvIdx].ToFloatArray(); pvIdx++;
            setting.feverSpeedMax = float.Parse(m_params[pvIdx]); pvIdx++;
            setting.feverAcc = float.Parse(m_params[pvIdx]); pvIdx++;
            setting.actionPenaltySpeed = m_params[pvIdx].ToFloatArray(); pvIdx++;
            setting.gravityBase = float.Parse(m_params[pvIdx]); pvIdx++;
            setting.jumpCountMax = int.Parse(m_params[pvIdx]); pvIdx++;
            setting.slopeDecList = m_params[pvIdx].ToFloatArray(); pvIdx++;
        }
        // Ghosts get no ability setup, no energy from Game.heart and no fever duration. Apart from
        // this comboSpeedList, only the fields parsed above differ from the defaults.
        int[] spds = "3,6,8,11,13,15,17,18,20,23,24,25,26,27,28,29,30,31,31,34,35,36,36,37,37,38,38,38,38,41,42,42,42,42,43,43,43,43,43,46,46,47,47,47,47,47,47,47,47,48".ToIntArray();
        setting.comboSpeedList = spds.Select(s => ConvertUtil.ConvertSpeedH2M(s)).ToArray();

        energy = new EnergyParam(this);
        fever = new FeverParam(this);
        shield = new ShieldParam(this);
        move = new MoveParam(this);
        slope = new SlopeParam(this);
        turn = new TurnParam(this);
        jump = new JumpParam(this);
        teleport = new TeleportParam(this);
        align = new AlignParam(this);
        combo = new ComboParam(this);
        revive = new ReviveParam(this);
        status = new StatusParam(this);
        effect = new EffectEnvironment(this, ctlCar.ctlGame.mgrTrack.weather);
        isLoaded = true;
        ctlCar.OnParamInit();
    }

    public void SetReviveData(Vector3 _position, Quaternion _rotation, int _pathIdx)
    {
        // Stores a checkpoint. The speed snapshot is taken from move.speed at the time of the
        // call.
        revive.lastPosition = _position;
        revive.lastRotation = _rotation;
        revive.lastSpeed = move.speed;
        revive.pathIdx = _pathIdx;
    }

    public void Revive(Transform _car, TYPE_REVIVE _reviveType)
    {
        // Replays the checkpoint stored by SetReviveData.
        Revive(_car, _reviveType, revive.lastPosition, revive.lastRotation, revive.lastSpeed, revive.pathIdx);
    }

    public void Revive(Transform _car, TYPE_REVIVE _reviveType, Vector3 _pos, Quaternion _rot, float _spd, int _pathIdx)
    {
        ctlCar.bodyAnim.StopSkill();
        ctlCar.bodyAnim.ForcePlay(TYPE_CAR_BODY_BASE_ANIM.Run, true);
        _car.position = _pos;
        _car.rotation = _rot;
        if (isActor) {
            // Energy is restored only for the actor, and only for item, money or watch revives.
            // When reviveEnergyIncr is positive, a reviveEnergyProb roll adds it on top of
            // reviveEnergy.
            if (_reviveType == TYPE_REVIVE.item || _reviveType == TYPE_REVIVE.money || _reviveType == TYPE_REVIVE.watch)
            {
                if (setting.reviveEnergyIncr > 0 && MathUtil.Chance01(setting.reviveEnergyProb))
                    energy.Reset(setting.reviveEnergy + setting.reviveEnergyIncr);
                else
                    energy.Reset(setting.reviveEnergy);
            }
        }
        fever.Reset();
        shield.Reset();
        // Direction comes from the revive rotation, and speed restarts at 80% of speedMax, for
        // example 24 for a speedMax of 30.
        move.Reset(_rot.ToDirIndex(), setting.speedMax * 0.8f);
        slope.Reset();
        turn.Reset();
        jump.Reset();
        teleport.Reset();
        align.Reset();
        status.Reset();
        effect.Reset();

        // The path checker returns to the checkpoint's path index so that its score and target
        // match the revive position.
        ctlCar.roadPathChecker.Reset(_pathIdx);

        if (isActor) {
            // Only an exact SignPause type matches, not a subclass. Its action state is changed by
            // -1 and the triggered sign is cleared.
            if (Game.lastTriggeredSign != null && Game.lastTriggeredSign.GetType() == typeof(SignPause))
                Game.lastTriggeredSign.ChangeActionState(-1);
            Game.triggeredSign = null;
            // Game-wide speed and energy values are refreshed from the reset parameters.
            Game.carSpeed = move.speed;
            Game.carSpeedPercent = move.speedPercent;
            Game.carEnergy = energy.remains;
            Game.carEnergyPercent = energy.percent;
        }
    }
}
