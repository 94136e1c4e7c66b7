/*
 * State holders used by the obstacle's movement modes and its pool snapshot. Each movement mode
 * keeps its speed, direction and timers in one of these, created by that mode's init method and
 * advanced by the matching update method. The curved, straight and target holders compute speed or
 * velocity from their own fields and Game.deltaTime. The sign holder mostly stores pause, turn and
 * jump phase timers that the update method advances. The follow holder also makes the random
 * berserk and lazy decisions from the settings of its ObstacleMovingFollow component.
 */
using UnityEngine;

public partial class Obstacle
{
    internal class ObstacleMovingCurvedParam
    {
        public bool started;
        public float forwardSpeed;
        public float upwardSpeed;
        public float gravity;
        public float timeScale;

        public Vector3 dir;
        public Vector3 velocity = Vector3.zero;

        public ObstacleMovingCurvedParam(float _forwardSpeed, float _upwardSpeed, float _gravity, float _timeScale)
        {
            this.forwardSpeed = _forwardSpeed;
            this.upwardSpeed = _upwardSpeed;
            this.gravity = _gravity;
            this.timeScale = _timeScale;
        }

        /// <summary>
        /// The upward speed falls by gravity scaled by timeScale. The whole velocity is then scaled
        /// again, so a time scale of 0.5 makes the arc about twice as slow: from upward 4.5 and
        /// gravity 9.8 the apex comes after about 0.92 seconds instead of 0.46.
        /// </summary>
        public void CalcVelocity(float _deltaTime)
        {
            upwardSpeed -= gravity * _deltaTime * timeScale;
            velocity = dir * forwardSpeed;
            velocity.y = upwardSpeed;
            velocity *= timeScale;
        }
    }

    /// <summary>
    /// Speed and berserk/lazy state for a follower. omtTimeScale and omtDuration are filled by
    /// whichever roll succeeds last.
    /// </summary>
    internal class ObstacleMovingFollowParam
    {
        public bool started;
        public float acc;
        public float maxSpeed;
        public float minSpeed;
        public float speed;

        public float omtTimeScale;
        public float omtDuration;

        ObstacleMovingFollow omt;
        /// <summary>
        /// Number of qualifying turn events since the last berserk roll.
        /// </summary>
        int actionFailCount;
        /// <summary>
        /// Cooldown after a failed lazy roll, counted down in CanLazy.
        /// </summary>
        float omtCheckDelay;

        public ObstacleMovingFollowParam(float _speed, float _acc, float _maxSpeed, float _minSpeed, ObstacleMovingFollow _omt)
        {
            this.speed = _speed;
            this.acc = _acc;
            this.maxSpeed = _maxSpeed;
            this.minSpeed = _minSpeed;
            this.omt = _omt;

            actionFailCount = 0;
            omtDuration = 0f;
        }

        /// <summary>
        /// Speed drops back to the floor on every follow state change.
        /// </summary>
        public void Reset()
        {
            speed = minSpeed;
        }

        /// <summary>
        /// Speed rises once per call, which means once per trail segment, not per second. Example:
        /// min 1, acc 0.5, max 3 gives 1.5, 2, 2.5, 3, 3.
        /// </summary>
        public void CalcSpeed()
        {
            speed = Mathf.Clamp(speed + acc, minSpeed, maxSpeed);
        }

        /// <summary>
        /// Each call counts one event, and only when the count equals the configured
        /// actionFailCount does it reset and roll berserkProb. Example: with 3, only every third
        /// call can succeed. A configured count of 0 or less is never reached.
        /// </summary>
        public bool CanBerserk()
        {
            if (!omt.useBerserk)
            {
                return false;
            }

            actionFailCount++;
            if (actionFailCount == omt.actionFailCount)
            {
                actionFailCount = 0;

                bool b = MathUtil.Chance01(omt.berserkProb);
                if (b)
                {
                    omtTimeScale = omt.berserkTimeScale;
                    omtDuration = omt.berserkDuration;
                }
                return b;
            }
            return false;
        }

        /// <summary>
        /// Within lazyDistance it rolls once per frame. A failed roll sets a lazyDelay cooldown,
        /// and the distance is not checked until that cooldown runs out.
        /// </summary>
        public bool CanLazy(float _dist)
        {
            if (!omt.useLazy)
            {
                return false;
            }

            if (omtCheckDelay > 0f)
            {
                omtCheckDelay -= Game.deltaTime;
                if (omtCheckDelay > 0f)
                {
                    return false;
                }
            }

            if (_dist <= omt.lazyDistance)
            {
                bool b = MathUtil.Chance01(omt.lazyProb);
                if (b)
                {
                    omtTimeScale = omt.lazyTimeScale;
                    omtDuration = omt.lazyDuration;
                }
                else
                {
                    omtCheckDelay = omt.lazyDelay;
                }

                return b;
            }
            return false;
        }
    }

    /// <summary>
    /// Path settings copied from the WaypointPath, plus the elapsed time and the hit pause that
    /// UpdateMoving_Path uses.
    /// </summary>
    internal class ObstacleMovingPathParam
    {
        public bool started;
        public bool paused;
        public bool isRelative;
        public DG.Tweening.PathType pathType;
        public Vector3[] path;
        public int loopCount;
        public DG.Tweening.LoopType loopType;
        public float duration;
        public float elapsed;

        float pauseDuration;

        public ObstacleMovingPathParam(WaypointPath _wpp)
        {
            this.isRelative = _wpp.isRelative;
            this.pathType = _wpp.pathType;
            this.path = _wpp.points;
            this.loopCount = _wpp.loopCount;
            // Any loop count below 1 becomes −1, the value DOTween treats as endless looping.
            if (this.loopCount < 1)
            {
                this.loopCount = -1;
            }
            this.loopType = _wpp.loopType;
            this.duration = _wpp.duration;
            this.elapsed = 0f;
        }

        /// <summary>
        /// The hit pause always lasts 1.5 seconds and restarts on each hit.
        /// </summary>
        public void SetPause()
        {
            paused = true;
            pauseDuration = 1.5f;
        }

        /// <summary>
        /// Counts the pause down in game time and clears paused when it reaches zero.
        /// </summary>
        public void CheckResume()
        {
            pauseDuration -= Game.deltaTime;
            if (pauseDuration <= 0f)
            {
                paused = false;
            }
        }
    }

    /// <summary>
    /// Direction, speed and the phase timers of the pause, turn and jump sequences in sign
    /// movement. Each sequence's state is 0 when idle, 1 while still moving toward the sign and 2
    /// while performing.
    /// </summary>
    internal class ObstacleMovingSignParam
    {
        public bool started;
        public float acc;
        public float maxSpeed;
        public float groundFriction;

        public int currDirIdx;
        public float currDirY;
        public Vector3 currDir;
        public bool useX;

        public float speed;

        public bool paused;
        public int pauseState;
        public float pauseDelayDuration;
        public float pauseDuration;
        public float pauseElapsedTime;

        public bool turnStarted;
        public int turnState;
        public float turnDelayDuration;
        public float turnDuration;
        public float turnElapsedTime;
        public Quaternion turnRotFrom;
        public Quaternion turnRotTo;
        public Vector3 turnPosTo;
        public Vector3 turnDirOld;

        public bool jumped;
        public int jumpState;
        public float jumpDelayDuration;
        public float jumpDuration;
        public float jumpElapsedTime;
        public Quaternion jumpRotFrom;
        public Vector3 jumpPosFrom;
        public Quaternion jumpRotTo;
        public Vector3 jumpPosTo;
        public Vector3 jumpPosTop;

        public ObstacleMovingSignParam(float _speed, float _acc, float _maxSpeed, float _groundFriction, int _dirIdx)
        {
            this.speed = _speed;
            this.acc = _acc;
            this.maxSpeed = _maxSpeed;
            this.groundFriction = _groundFriction;
            // Direction setup runs in the constructor, so currDir and useX are valid before
            // movement starts.
            SetDirection(_dirIdx);
        }

        /// <summary>
        /// Index i gives a yaw of i × 90 degrees and the i-th entry of Constants.DIRECTIONS. useX
        /// is true for indices 0 and 2.
        /// </summary>
        public void SetDirection(int _dirIdx)
        {
            this.currDirIdx = _dirIdx;
            this.currDirY = currDirIdx * 90f;
            this.currDir = Constants.DIRECTIONS[currDirIdx];
            this.useX = (currDirIdx == 0 || currDirIdx == 2);
        }

        /// <summary>
        /// Speed rises only when grounded and not turning; the factors 100 and 0.01 cancel out.
        /// Example: acc 1 and friction 0.91 add 0.91 per second, so going from 0 to a maxSpeed of 3
        /// takes about 3.3 seconds.
        /// </summary>
        public void CalcSpeed(bool _isGrounded, bool _isTurned)
        {
            if (_isGrounded && !_isTurned)
            {
                this.speed += 100f * acc * groundFriction * 0.01f * Game.deltaTime;
            }

            if (speed > maxSpeed)
            {
                speed = maxSpeed;
            }
        }
    }

    internal class ObstacleMovingStraightParam
    {
        public bool started;
        public float acc;
        public float maxSpeed;
        public float groundFriction;

        public float speed;
        public Vector3 dir;

        public ObstacleMovingStraightParam(float _speed, float _acc, float _maxSpeed, float _groundFriction)
        {
            this.speed = _speed;
            this.acc = _acc;
            this.maxSpeed = _maxSpeed;
            this.groundFriction = _groundFriction;
        }

        /// <summary>
        /// Same acceleration rule as sign movement without the turning exception, capped at
        /// maxSpeed, returned as a velocity along dir.
        /// </summary>
        public Vector3 CalcVelocity()
        {
            this.speed += 100f * acc * groundFriction * 0.01f * Game.deltaTime;
            if (speed > maxSpeed)
            {
                speed = maxSpeed;
            }
            return dir * speed;
        }
    }

    internal class ObstacleMovingTargetParam
    {
        public bool started;
        public float acc;
        public float maxSpeed;
        public float groundFriction;

        public float speed;

        public ObstacleMovingTargetParam(float _speed, float _acc, float _maxSpeed, float _groundFriction)
        {
            this.speed = _speed;
            this.acc = _acc;
            this.maxSpeed = _maxSpeed;
            this.groundFriction = _groundFriction;
        }

        /// <summary>
        /// Speed rises by acc × groundFriction per second up to maxSpeed, with no lower bound.
        /// </summary>
        public void CalcSpeed()
        {
            this.speed += 100f * acc * groundFriction * 0.01f * Game.deltaTime;
            if (speed > maxSpeed)
            {
                speed = maxSpeed;
            }
        }
    }

    /// <summary>
    /// Values UsePool captures on first use and restores on reuse, covering the fields that crashes
    /// or hits change.
    /// </summary>
    internal class SerializedObstacle
    {
        public int health;
        public bool movingAutoStart;
        public int blinkCount;
        public Vector3 localScale;
    }
}
