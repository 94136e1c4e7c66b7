/*
 * Shared behaviour for collectible items. Awake caches colliders, animation and particles, and
 * OnTriggerEnter passes car contacts to ProcTriggerEnter. DoGet turns off collision and starts a
 * fly-in that Update advances toward a target each frame. On arrival, ProcDestroy plays a get
 * animation whose end callback calls DestroyAll, which hands the item to RandomBoxItemRepository
 * or recycles it.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemBase : MonoBehaviour
{
			/// <summary>
			/// Sent with pickup reports and to MissionManager.TrackObject.
			/// </summary>
			public	int 	tid;
	//
	[System.NonSerialized] public Transform		compTransform;		// 캐시
	/// <summary>
	/// Sizes read in Awake; SetColliderScale multiplies these originals, so repeated calls don't
	/// compound.
	/// </summary>
	[System.NonSerialized] public Vector3		colliderSize = Vector3.zero;		// 캐시
	[System.NonSerialized] public float			colliderRadius;		// 캐시
	
	protected Transform		following;
	protected Vector3		fromPos;
	protected float			followingTime;
	protected float			followingDuration;

	
	private WELVANIXAnimation		anim;
	private Transform			animTarget;
	private AnimationCull		aniCull;

	private Collider			coll;
	
	private ParticleSystem[]	particleList;
	
	
	private SphereCollider			collSphere;
	private BoxCollider			collBox;
	
	
	/// <summary>
	/// Distance at which the fly-in counts as arrived.
	/// </summary>
	protected float		minDist = 0.2f;
	
	/// <summary>
	/// Children whose names contain PF_Shadow, filled by InitShadows and recycled by
	/// DestroyShadows.
	/// </summary>
	private List<GameObject> shadows = new List<GameObject>();
	
	//---------------------------------------------------------------------------------------------
	// exposure
	//---------------------------------------------------------------------------------------------
	public void PlayParticles ()
	{
		// Rewinds, clears and replays each child particle system; PauseParticles pauses and then
		// rewinds and clears them.
		if ( particleList == null ) return;
		for (int i=0; i<particleList.Length; i++)
		{
			particleList[i].time = 0;
			particleList[i].Clear();
			particleList[i].Play();
		}
	}
	public void PauseParticles ()
	{
		if ( particleList == null ) return;
		for (int i=0; i<particleList.Length; i++)
		{
			particleList[i].Pause();
			particleList[i].time = 0;
			particleList[i].Clear();
		}
	}
	//---------------------------------------------------------------------------------------------
	// System
	//---------------------------------------------------------------------------------------------
	protected virtual void Awake ()
	{
		compTransform = base.transform;
		
		collSphere = GetComponent<SphereCollider>();
		if ( collSphere != null ) colliderRadius = collSphere.radius;
		
		collBox = GetComponent<BoxCollider>();
		if ( collBox != null ) colliderSize = collBox.size;
		
		anim = GetComponentInChildren<WELVANIXAnimation>();
		// Requires a WELVANIXAnimation on this object or a child.
		animTarget = anim.transform;

		aniCull = GetComponentInChildren<AnimationCull>();

		
		particleList = this.compTransform.GetComponentsInChildren<ParticleSystem>();
		
		coll = gameObject.GetComponent<Collider>();
	}
	protected virtual void Start ()
	{
		// : play idle default
		anim.Play( "Ani_RotateCW" );
	}
	public void InitShadows ()
	{
		if ( compTransform == null )
			return;
		
		shadows.Clear();
		
		int cnt = compTransform.childCount;
		Transform node = null;
		for(int i=0; i<cnt; i++)
		{
			node = compTransform.GetChild(i);
			if ( node.name.Contains("PF_Shadow") )
			{
				shadows.Add(node.gameObject);
			}
		}
	}
	//---------------------------------------------------------------------------------------------
	// public
	//---------------------------------------------------------------------------------------------
	public Vector3 pos { get { return compTransform.position; } }
	//---------------------------------------------------------------------------------------------
	// redefine
	//---------------------------------------------------------------------------------------------
	public void SetColliderScale ( float _size )
	{
		// A positive cached radius selects the sphere, and the box is used only otherwise; e.g.
		// radius 0.5 and _size 2 gives 1.
		if ( colliderRadius > 0f )
		{
			collSphere.radius = colliderRadius * _size;
		}
		else if ( colliderSize != Vector3.zero )
		{
			collBox.size = colliderSize * _size;
		}
	}
	private void Update ()
	{
		if ( following == null )
			return;
		
		followingTime += Game.deltaTime;
		// The position is eased along the line from fromPos to the target's current position, so
		// it tracks a moving car; once within minDist, ProcDestroy runs.
		if ( Vector3.Distance(pos,following.position) <= minDist )
		{
			ProcDestroy();
		}
		else
		{
			float easing = EasingUtil.SineOut( followingTime, 0, 1, followingDuration );

			compTransform.position = new Vector3(
			  fromPos.x + ((following.position.x - fromPos.x) * easing),
			  fromPos.y + ((following.position.y - fromPos.y) * easing),
			  fromPos.z + ((following.position.z - fromPos.z) * easing));
		}
	}
	public void DoGet( Transform _following )
	{
		// Destory to Get Item Action.
		
		TurnOffAnimationCull();
		DestroyShadows();
		
		// With the collider off, the flying item can't trigger again; DestroyAll turns it back on
		// for reuse.
		coll.enabled = false;

		following = _following;
		fromPos = pos;
		followingTime = 0;
		// Duration grows by 0.6 s per unit of distance: an item 3 units away gives 1.8 s.
		followingDuration = 0.6f * Vector3.Distance(pos, following.position);
	}
	public void DoBouncingAndDestroy()
	{
		compTransform.parent = null;
		anim.Play( "Ani_ItemGet" );
		anim.SetEndCallback(OnAniEnd_Get);
	}
	//---------------------------------------------------------------------------------------------
	public void DestroyShadows ()
	{
		if ( compTransform == null )
			return;
		
		int cnt = shadows.Count;
		for(int i=0; i<cnt; i++)
		{
			shadows[i].Recycle();
		}
		shadows.Clear();
	}
	//---------------------------------------------------------------------------------------------
	public void DestroyAll()
	{
		if ( coll != null ) coll.enabled = true;

		DestroyShadows();
		
		if ( gameObject != null )
		{
			// Resets the animated node's scale before the item is reused or recycled.
			animTarget.localScale = Vector3.one;
			
			// The repository is asked first, and the object is recycled only when it does not take
			// the item back.
			bool recycled = SingletonMB2<RandomBoxItemRepository>.instance.RestoreItem(this);
			if(recycled == false)
			{
				gameObject.Recycle();
			}
		}
	}
	//---------------------------------------------------------------------------------------------
	// redefine
	//---------------------------------------------------------------------------------------------
	private void OnTriggerEnter ( Collider _collider )
	{
		// The car is taken from IdentityQuery.GetCarActor right after the IsCarActor check.
		if (!SingletonMB2<IdentityQuery>.instance.IsCarActor(_collider))
			return;
		
		ProcTriggerEnter(SingletonMB2<IdentityQuery>.instance.GetCarActor());
	}
	protected virtual void ProcTriggerEnter( CarActor _ctlCar )
	{
	}
	protected virtual void ProcDestroy ()
	{
		// Clearing following stops Update's fly-in before the get animation plays.
		following = null;
		DoBouncingAndDestroy();
	}
	//---------------------------------------------------------------------------------------------
	// analytics/db
	//---------------------------------------------------------------------------------------------
	protected void SetObjectId()
	{
		// Finds the mission manager through the _GamePlayCore object when no car is at hand.
		SetObjectId( GameObject.Find("_GamePlayCore").GetComponentInChildren<GameModeBase>().mgrMission );
	}
	protected void SetObjectId( CarActor _ctlCar )
	{
		SetObjectId(_ctlCar.ctlGame.mgrMission);
	}
	protected void SetObjectId( MissionManager _mgrMission )
	{
		_mgrMission.TrackObject(tid);
	}
	private void TurnOffAnimationCull()
	{
		if(null != aniCull)
		{
			aniCull.enabled = false;
		}
		// Always-animate keeps the item animating even when it is off screen.
		anim.SetCullType(AnimationCullingType.AlwaysAnimate);
	}
	//---------------------------------------------------------------------------------------------
	// event
	//---------------------------------------------------------------------------------------------
	private void OnAniEnd_Get ()
	{
		// Clears the callback first, so a reused item doesn't call DestroyAll when a later
		// animation ends.
		anim.SetEndCallback(null);
		DestroyAll();
	}
}
