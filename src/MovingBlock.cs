/*
 * Moves a block through relative offsets, each with its own delay and duration, looping or
 * ping-ponging when yoyoInverse is set. It can also carry cars standing on it. Init builds tweens
 * per route and must run before the first Update. LazyStart or the start trigger begins route 0,
 * and Update advances the tweens and starts the next route when one ends. Riders added with
 * SetPlatformTarget are shifted by the block's movement.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class MovingBlockParam
{
	public float	delay;
	public int		easingType;
	public float	duration = 1f;
	public Vector3	pos = Vector3.zero;


	/// <summary>
	/// Fields in order: delay, duration, easingType, then the position code. Decode reads the
	/// position as three more comma fields.
	/// </summary>
	public static string Encode ( MovingBlockParam _p )
	{
		return string.Format("{0},{1},{2},{3}",
			_p.delay, _p.duration, _p.easingType,
			_p.pos.ToStringCode());
	}
	public static MovingBlockParam Decode ( string _data )
	{
		MovingBlockParam p = new MovingBlockParam();
		// E.g. "0.5,2,0,1,0,0" gives delay 0.5, duration 2, easingType 0, pos (1,0,0).
		string[] sp = _data.Split(',');
		p.delay = float.Parse(sp[0]);
		p.duration = float.Parse(sp[1]);
		p.easingType = int.Parse(sp[2]);
		p.pos = new Vector3(float.Parse(sp[3]), float.Parse(sp[4]), float.Parse(sp[5]));
		return p;
	}
}

/// <summary>
/// A rider on the block, plus the block position last applied to it.
/// </summary>
public class MovingBlockPlatformTarget
{
	public Transform	target;
	public CarControl	targetCtl;
	public Vector3		lastPos;
	
	public MovingBlockPlatformTarget ( Transform _target, CarControl _targetCtl, Vector3 _lastPos )
	{
		target = _target;
		targetCtl = _targetCtl;
		lastPos = _lastPos;
	}
	public bool IsSame ( Transform _other )
	{
		return _other == target;
	}
}

public class MovingBlock : MonoBehaviour, IStartTriggerTarget
{
	[System.NonSerialized]	public bool			autoStart = true;
							public bool			yoyoInverse;
		                    public bool			isPlatform = true;
		                    public bool			playOnce;
		                    public MovingBlockParam[] routes = new MovingBlockParam[0];
	//
	private GameModeBase		ctlGame;
	//
	private Transform			compTransform;
	//
	private List<MovingBlockPlatformTarget> platformTargets = new List<MovingBlockPlatformTarget>();
	/// <summary>
	/// Three TweenVars per route index, for x, y and z, reused on every pass of that route.
	/// </summary>
	private Dictionary<int, List<TweenVar>> tweenVars = new Dictionary<int, List<TweenVar>>();
	// play status
	private bool				started;
	private int					routeIdx;
	private bool				inversed;
	/// <summary>
	/// Zero while no route is moving, which makes Update return early.
	/// </summary>
	private float				duration;
	private float				elapsed;
	private float				delayStartTime;
	private float				elapsedOffset;
	private Vector3				fromPos, toPos;
	private TweenVar			tweenX, tweenY, tweenZ;

	//---------------------------------------------------------------------------------------------
	// init/loop
	//---------------------------------------------------------------------------------------------
	public void Init(GameModeBase _ctlGame)
	{
		ctlGame = _ctlGame;
		for (int i=0; i<routes.Length; i++)
		{
			MovingBlockParam p = routes[i];
			tweenVars.Add(i, new List<TweenVar>());
			for (int j=0; j<3; j++)
			{
				tweenVars[i].Add(new TweenVar(0f, 0f, p.duration, DG.Tweening.Ease.Linear));
			}
		}
	}
	private void Start ()
	{
		compTransform = base.transform;
	}
	private void Update ()
	{
		if ( Game.isPaused )
			return;
		if (ctlGame == null)
			return;
		// Nothing moves before Init, while paused, when the game or actor isn't ready, or when the
		// actor is dead.
		if (ctlGame.ready==false || ctlGame.isActorReady==false || ctlGame.isActorDead==true)
			return;
		if ( duration == 0f )
			return;
		
		// update
		elapsed+=Game.deltaTime;
		if ( elapsed >= duration )
		{
			// Overshoot carries over: duration 1 and elapsed 1.03 pass 0.03 s to the next route.
			elapsedOffset = elapsed - duration;
			duration = 0f;	// 종료 처리
			tweenX = null;
			tweenY = null;
			tweenZ = null;
			compTransform.position = toPos; // update pos end
			UpdateTargetPos();
			// end
			StartMoving_EndTween();
		}
		// update progress
		Vector3 v = compTransform.position;
		if( tweenX != null ) v.x = tweenX.Update(elapsed);
		if( tweenY != null ) v.y = tweenY.Update(elapsed);
		if( tweenZ != null ) v.z = tweenZ.Update(elapsed);
		compTransform.position = v;
		UpdateTargetPos();
	}
	public void UpdateTargetPos()
	{
		// sticky : 추적기능
		if ( isPlatform == false ) return;
		
		if ( platformTargets.IsNullOrEmpty() )
			return;
		for (int i=0; i<platformTargets.Count; i++)
		{
			MovingBlockPlatformTarget pt = platformTargets[i];
			
			// Riders move by the block's change since their last update, not to an absolute spot.
			Vector3 diff = compTransform.position - pt.lastPos;
			pt.lastPos = compTransform.position;
			
			// Verital Axis
			if( pt.targetCtl.ctlParam.move.active )
			{
				if( pt.targetCtl.ctlParam.move.useX )
					pt.target.AddPositionX(diff.x);
				else
					pt.target.AddPositionZ(diff.z);
			}
			else
			{
				pt.target.AddPositionX(diff.x);
				pt.target.AddPositionZ(diff.z);
			}
			pt.target.AddPositionY(diff.y);
		}
	}
	//---------------------------------------------------------------------------------------------
	// Public
	//---------------------------------------------------------------------------------------------
	public void SetPlatformTarget( Transform _target, bool _addOrRemove )
	{
		// Adding a listed target or removing a missing one does nothing.
		int idx = platformTargets.FindIndex(e => e.IsSame(_target));
		if ( _addOrRemove ) // add
		{
			if ( idx == -1 )
				platformTargets.Add( new MovingBlockPlatformTarget(_target,
					_target.GetComponent<CarControl>(), compTransform.position) );
		}
		else // remove
		{
			if ( idx != -1 ) platformTargets.RemoveAt(idx);
		}
	}
	//---------------------------------------------------------------------------------------------
	public void OnSignTriggerStart()
	{
		LazyStart();
	}
	//---------------------------------------------------------------------------------------------
	// PlayMovingActive
	//---------------------------------------------------------------------------------------------
	public void LazyStart()
	{
		// Only the first call starts; StartMoving_Stop clears started, so a stopped block can
		// start again.
		if ( started )
			return;
		started = true;
		StartMoving_Loop();
	}
	private void StartMoving_Loop()
	{
		MovingBlockParam p = routes[routeIdx];
		if (p.delay>0f)
		{
			delayStartTime = Time.time;
			Invoke("StartMoving_Start", p.delay);
		}
		else
		{
			// -1 marks no delay, so StartMoving_Start adds no lateness.
			delayStartTime = -1f;
			StartMoving_Start();
		}
	}
	private void StartMoving_Stop()
	{
		duration = 0f;	// 정지
		tweenX = null;
		tweenY = null;
		tweenZ = null;
		started = false;
		routeIdx = 0;
		inversed = false;
	}
	private void StartMoving_Start()
	{
		MovingBlockParam p = routes[routeIdx];
		if ( delayStartTime > 0f )
		{
			// E.g. a 0.5 s delay that fires 0.52 s after scheduling adds 0.02 s.
			elapsedOffset += (Time.time - delayStartTime) - p.delay;	// 지연보정
		}
		
		// if zero, call end directly (delay only)
		if ( p.pos == Vector3.zero )
		{
			// A zero offset makes the route a pure wait, with no tween.
			StartMoving_EndTween();
			return;
		}

		// setting
		duration = p.duration;
		// Capped one frame below the duration, so a large carry-over ends the route on the next
		// update instead of skipping it.
		elapsed = Mathf.Min(elapsedOffset, duration - Game.deltaTime);
		elapsedOffset = 0f;
		
		// set postions
		fromPos = compTransform.position;
		if ( platformTargets.IsNullOrEmpty() == false )
		{
			for (int i=0; i<platformTargets.Count; i++)
			{
				platformTargets[i].lastPos = fromPos;	// : prevent sync error
			}
		}
		// Offsets are added to the current position, and on the yoyo way back they are subtracted,
		// retracing the route.
		if ( yoyoInverse == false ) toPos =  p.pos + compTransform.position;
		else if ( inversed ) toPos = compTransform.position - p.pos;
		else toPos =  p.pos + compTransform.position;
		
		// set x tween
		if ( toPos.x != fromPos.x )
		{
			tweenX = tweenVars[routeIdx][0];
			tweenX.startVal = compTransform.position.x;
			tweenX.endVal = toPos.x;
		}
		// set y tween
		if ( toPos.y != fromPos.y )
		{
			tweenY = tweenVars[routeIdx][1];
			tweenY.startVal = compTransform.position.y;
			tweenY.endVal = toPos.y;
		}
		// set z tween
		if ( toPos.z != fromPos.z )
		{
			tweenZ = tweenVars[routeIdx][2];
			tweenZ.startVal = compTransform.position.z;
			tweenZ.endVal = toPos.z;
		}
	}
	private void StartMoving_EndTween()
	{
		// Yoyo order with 3 routes is 0,1,2, then 2,1,0 subtracted, then 0 forward again; playOnce
		// stops after the return to 0.
		if ( yoyoInverse )
		{
			if ( inversed )
			{
				routeIdx --;
				if ( routeIdx == -1 )
				{
					inversed = false;
					routeIdx = 0;
					if (playOnce)
					{
						StartMoving_Stop();
						return;
					}
				}
			}
			else
			{
				routeIdx ++;
				if ( routeIdx == routes.Length )
				{
					inversed = true;
					routeIdx = routes.Length-1;
				}
			}
		}
		else
		{
			// Looping restarts at index 1, so with 3 routes the order is 0,1,2,1,2,...; with
			// playOnce it stops instead.
			routeIdx ++;
			if ( routeIdx == routes.Length )
			{
				routeIdx = 1;
				if (playOnce)
				{
					StartMoving_Stop();
					return;
				}
			}
		}
		StartMoving_Loop();
	}
}
