/*
 * Parses one recorded ghost action: a '|'-separated entry whose first field is a key mapped to an
 * action type and whose last field is the action time. For most types the second field is a
 * position. The constructor then picks an initializer for the type and runs it once on the split
 * fields, so only the parameter objects that initializer builds are set and every other parameter
 * property stays null. The nested classes each read their own fields by fixed index, while
 * JumpParamP and MoveParam split a single field again on commas.
 */
using UnityEngine;

public class GhostHistory
{
    /// <summary>
    /// A no-op to start with; the switch below always replaces it before it is called.
    /// </summary>
    private System.Action<string[]> initializer = (_ds) => {};

    public GhostHistory(string _history)
    {
        // Three fields, for example, give the key at index 0, the position at index 1 and the time
        // at index 2.
        string[] ds = _history.Split(new [] { '|' });
        actionType = Constants.GHOST_KEY_TO_ACTION[ds[0]];
        // The time is always the last field, however many fields the entry has, so optional fields
        // can sit in between.
        actionTime = float.Parse(ds[ds.Length - 1]);

        // gameInit and gameStart entries carry no position, so for them actionPos stays at
        // Vector3.zero.
        if (actionType != TYPE_GHOST_ACTION.gameInit && actionType != TYPE_GHOST_ACTION.gameStart)
        {
            actionPos = ds[1].ToVector3();
        }

        // Types not listed here get a no-op initializer and set no parameter object.
        switch(actionType)
        {
            case TYPE_GHOST_ACTION.actJumpC: initializer = InitJumpC; break;
            case TYPE_GHOST_ACTION.actJumpP: initializer = InitJumpP; break;
            case TYPE_GHOST_ACTION.actPause: initializer= InitPause; break;
            case TYPE_GHOST_ACTION.actTurn: initializer = InitTurn; break;
            case TYPE_GHOST_ACTION.actTeleport: initializer = InitTeleport; break;
            case TYPE_GHOST_ACTION.actRevive: initializer = InitRevive; break;
            case TYPE_GHOST_ACTION.actAlign: initializer = InitAlign; break;

            case TYPE_GHOST_ACTION.paramSpeedEnergy: initializer = InitSpeedEnergy; break;

            case TYPE_GHOST_ACTION.timeParamFever: initializer = InitTimeFever; break;
            case TYPE_GHOST_ACTION.timeParamGiant: initializer = InitTimeGiant; break;
            case TYPE_GHOST_ACTION.timeParamSpeedMax: initializer = InitTimeSpeedMax; break;
            case TYPE_GHOST_ACTION.timeParamAcc: initializer = InitTimeAcc; break;
            case TYPE_GHOST_ACTION.timeParamGravity: initializer = InitTimeTimeGravity; break;
            case TYPE_GHOST_ACTION.timeParamJump: initializer = InitTimeJump; break;

            case TYPE_GHOST_ACTION.hitObsEnvOnceEnter: initializer = InitHitObsEnvOnceEnter; break;
            case TYPE_GHOST_ACTION.hitObsEnvStayEnter: initializer = InitHitObsEnvStayEnter; break;

            default: initializer = (_d) => {}; break;
        }

        // Each initializer reads fields by fixed index, so an entry with too few fields for its
        // type throws IndexOutOfRangeException here.
        initializer(ds);
    }

    public float actionTime { get; private set; }
    public Vector3 actionPos { get; private set; }

    public JumpParamC jumpParamC { get; private set; }
    public JumpParamP jumpParamP { get; private set; }
    public PauseParam pauseParam { get; private set; }
    public TurnParam turnParam { get; private set; }
    public ReviveParam reviveParam { get; private set; }
    public MoveParam moveParam { get; private set; }
    public TeleportParam teleportParam { get; private set; }
    /// <summary>
    /// The nested GhostHistory.AlignParam, which holds recorded values, not the top-level
    /// AlignParam that animates the car; its car, sign, to and signHalf have the types of the first
    /// four parameters of that class's InitAction.
    /// </summary>
    public AlignParam alignParam { get; private set; }

    public SpeedEnergyParam speedEnergyParam { get; private set; }

    public TimeFeverParam timeFeverParam { get; private set; }
    public TimeGiantParam timeGiantParam { get; private set; }
    public TimeSpeedMaxParam timeSpeedMax { get; private set; }
    public TimeAccParam timeAccParam { get; private set; }
    public TimeGravityParam timeGravityParam { get; private set; }
    public TimeJumpParam timeJumpParam { get; private set; }

    public HitObsEnvOnceEnter hitObsEnvOnceEnter { get; private set; }
    public HitObsEnvStayEnter hitObsEnvStayEnter { get; private set; }

    public TYPE_GHOST_ACTION actionType { get; private set; }

    private void InitJumpC(string[] _ds)
    {
        jumpParamC = new JumpParamC(_ds);
    }

    private void InitJumpP(string[] _ds)
    {
        // Field 2 holds the comma-separated move values and field 3 the comma-separated jump
        // values.
        moveParam = new MoveParam(_ds[2]);
        jumpParamP = new JumpParamP(_ds[3]);
    }

    private void InitPause(string[] _ds)
    {
        pauseParam = new PauseParam(_ds);

        // Move values in field 4 are read only when the pause flag is not "1".
        if (!pauseParam.pause)
        {
            moveParam = new MoveParam(_ds[4]);
        }
    }

    /// <summary>
    /// Fields 6 and 7 are optional, so moveParam and jumpParamP are null when the entry is shorter;
    /// an entry with 8 fields has movement but no jump, since the last field is the time.
    /// </summary>
    private void InitTurn(string[] _ds)
    {
        // TurnParam reads fields 2 to 5, so with the time field a turn entry needs at least 7
        // fields.
        turnParam = new TurnParam(_ds);

        if (8 <= _ds.Length)
        {
            moveParam = new MoveParam(_ds[6]);
        }

        if (9 <= _ds.Length)
        {
            jumpParamP = new JumpParamP(_ds[7]);
        }
    }

    private void InitTeleport(string[] _ds)
    {
        // Field 5 holds the move values; TeleportParam reads fields 2 to 4.
        moveParam = new MoveParam(_ds[5]);
        teleportParam = new TeleportParam(_ds);
    }

    private void InitRevive(string[] _ds)
    {
        reviveParam = new ReviveParam(_ds);
    }

    private void InitAlign(string[] _ds)
    {
        // Passes the whole array; the nested class reads field 1 as the car position, the same
        // field that set actionPos.
        alignParam = new AlignParam(_ds);
    }

    private void InitSpeedEnergy(string[] _ds)
    {
        speedEnergyParam = new SpeedEnergyParam(_ds);
    }

    private void InitTimeFever(string[] _ds)
    {
        timeFeverParam = new TimeFeverParam(_ds);
    }

    private void InitTimeGiant(string[] _ds)
    {
        timeGiantParam = new TimeGiantParam(_ds);
    }

    private void InitTimeSpeedMax(string[] _ds)
    {
        timeSpeedMax = new TimeSpeedMaxParam(_ds);
    }

    private void InitTimeAcc(string[] _ds)
    {
        timeAccParam = new TimeAccParam(_ds);
    }

    private void InitTimeTimeGravity(string[] _ds)
    {
        timeGravityParam = new TimeGravityParam(_ds);
    }

    private void InitTimeJump(string[] _ds)
    {
        timeJumpParam = new TimeJumpParam(_ds);
    }

    private void InitHitObsEnvOnceEnter(string[] _ds)
    {
        hitObsEnvOnceEnter = new HitObsEnvOnceEnter(_ds);
    }

    private void InitHitObsEnvStayEnter(string[] _ds)
    {
        hitObsEnvStayEnter = new HitObsEnvStayEnter(_ds);
    }

    public class JumpParamC
    {
        public JumpParamC(string[] _param)
        {
            downSpeed = float.Parse(_param[2]);
            forwardSpeed = float.Parse(_param[3]);
        }

        public float downSpeed { get; private set; }
        public float forwardSpeed { get; private set; }
    }

    public class JumpParamP
    {
        public JumpParamP(string _param)
        {
            // Values come in the order forward, down, max: "5,2,9" gives forwardSpeed 5, downSpeed
            // 2 and downSpeedMax 9. Extra values are ignored, and fewer than three throw.
            string[] ds = _param.Split(new char[] { ',' });

            int index = 0;
            forwardSpeed = float.Parse(ds[index]); ++index;
            downSpeed = float.Parse(ds[index]); ++index;
            downSpeedMax = float.Parse(ds[index]); ++index;
        }

        public float downSpeed { get; private set; }
        public float forwardSpeed { get; private set; }
        public float downSpeedMax { get; private set; }
    }

    public class PauseParam
    {
        public PauseParam (string[] _param)
        {
            // Only the exact string "1" counts as true; "0", "true" or anything else gives false.
            pause = ("1" == _param[2]) ? true : false;
        }

        public bool pause { get; private set; }
    }

    public class TurnParam
    {
        public TurnParam(string[] _param)
        {
            speed = float.Parse(_param[2]);
            dirIdx = int.Parse(_param[3]);
            // Only the magnitude is kept, so -3 and 3 both give an amount of 3.
            amount = Mathf.Abs(int.Parse(_param[4]));
            comboCount = int.Parse(_param[5]);
        }

        public float speed { get; private set; }
        public int dirIdx { get; private set; }
        public int amount { get; private set; }
        public int comboCount { get; private set; }
    }

    public class TeleportParam
    {
        public TeleportParam(string[] _param)
        {
            from = _param[2].ToVector3();
            to = _param[3].ToVector3();
            toRot = _param[4].ToVector3();
        }

        public Vector3 from { get; private set; }
        public Vector3 to { get; private set; }
        public Vector3 toRot { get; private set; }
    }

    public class ReviveParam
    {
        public ReviveParam(string[] _param)
        {
            pos = _param[2].ToVector3();
            rot = _param[3].ToQuaternion();
            spd = float.Parse(_param[4]);
            pathIdx = int.Parse(_param[5]);
        }

        public Vector3 pos { get; private set; }
        public Quaternion rot { get; private set; }
        public float spd { get; private set; }
        public int pathIdx { get; private set; }
    }

    public class AlignParam
    {
        public AlignParam(string[] _param)
        {
            car = _param[1].ToVector3();
            sign = _param[2].ToVector3();

            to = int.Parse(_param[3]);
            signHalf = float.Parse(_param[4]);
        }

        public Vector3 car { get; private set; }
        public Vector3 sign { get; private set; }
        public int to { get; private set; }
        public float signHalf { get; private set; }
    }

    public class SpeedEnergyParam
    {
        public SpeedEnergyParam(string[] _param)
        {
            speed = float.Parse(_param[2]);
        }

        public float speed{ get; private set; }
    }

    public class TimeFeverParam
    {
        public TimeFeverParam (string[] _param)
        {
            // Same rule as the pause flag: only the exact string "1" turns this on.
            isActiveFever =( "1" == _param[2]) ? true : false;
        }

        public bool isActiveFever { get; private set; }
    }

    public class TimeGiantParam
    {
        public TimeGiantParam (string[] _param)
        {
            on = ("1" == _param[2]) ? true : false;
        }

        public bool on { get; private set; }
    }

    public class TimeSpeedMaxParam
    {
        public TimeSpeedMaxParam (string[] _param)
        {
            // The Time* classes read field 3, while most other classes start at field 2.
            speedMax = float.Parse(_param[3]);
        }

        public float speedMax { get; private set; }
    }

    public class TimeAccParam
    {
        public TimeAccParam (string[] _param)
        {
            acc = float.Parse(_param[3]);
        }

        public float acc { get; private set; }
    }

    public class TimeGravityParam
    {
        public TimeGravityParam (string[] _param)
        {
            gravityBase = float.Parse(_param[3]);
        }

        public float gravityBase { get; private set; }
    }

    public class TimeJumpParam
    {
        public TimeJumpParam (string[] _param)
        {
            jumpCountMax = int.Parse(_param[3]);
        }

        public int jumpCountMax { get; private set; }
    }

    public class HitObsEnvOnceEnter
    {
        public HitObsEnvOnceEnter(string[] _param)
        {
            speed = float.Parse(_param[2]);
        }

        public float speed { get; private set; }
    }

    public class HitObsEnvStayEnter
    {
        public HitObsEnvStayEnter(string[] _param)
        {
            pushClampOffset = _param[2].ToVector3();
            pushOffset = _param[3].ToVector3();
        }

        public Vector3 pushClampOffset { get; private set; }
        public Vector3 pushOffset { get; private set; }
    }

    public class MoveParam
    {
        public MoveParam(string _param)
        {
            string[] ds = _param.Split(new char[] {','});
            // Any count other than seven leaves every property at zero instead of throwing;
            // "1,2,3", for example, gives speed 0.
            if ( ds.Length != 7 ) return;

            int index = 0;

            speed = float.Parse(ds[index]); ++index;
            speedFinal = float.Parse(ds[index]); ++index;
            lockSpeed = float.Parse(ds[index]); ++index;
            comboSpeed = float.Parse(ds[index]); ++index;
            // The fifth value is parsed as an integer, so a decimal there throws FormatException.
            gearIdx = int.Parse(ds[index]); ++index;
            gearAcc = float.Parse(ds[index]); ++index;
            acc = float.Parse(ds[index]); ++index;
        }

        public float speed { get; private set; }
        public float speedFinal { get; private set; }
        public float lockSpeed { get; private set; }
        public float comboSpeed { get; private set; }
        public int gearIdx { get; private set; }
        public float gearAcc { get; private set; }
        public float acc { get; private set; }
    }
}
