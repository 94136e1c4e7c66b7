/*
 * Tracks when an ability may fire, through a charge count and three states: normal, cooltime and
 * wait. An ability is available only in normal state with count above zero. SetCooltime starts a
 * timer that Update lowers by Game.deltaTime; when it reaches zero the state returns to normal and
 * the callback given to Init runs. SetWait holds the strategy until it is released. Create picks a
 * subclass by recharge type.
 */
using UnityEngine;

namespace Cubi
{
	public class AbilityRechargeStrategy
	{
		protected enum STATE_UPDATE
		{
			normal,
			cooltime,
			wait
		}
		
		public TYPE_ABILITY_RECHARGE type;

		protected STATE_UPDATE updateState = STATE_UPDATE.normal;

		/// <summary>
		/// Charges left; available needs it above zero and Use lowers it by one.
		/// </summary>
		public int count;

		protected float cooltimeDuration = 0F;
		/// <summary>
		/// Seconds remaining, lowered by Update; cooltimeDuration keeps the starting value for
		/// progress.
		/// </summary>
		protected float cooltime = 0F;
		
		protected System.Action onEndCooltime;
		
		public static AbilityRechargeStrategy Create( TYPE_ABILITY_RECHARGE _rt, float _rp, ParamControl _ctlParam )
		{
			AbilityRechargeStrategy ars = null;

			switch ( _rt )
			{
			case TYPE_ABILITY_RECHARGE.count:
				// Count-like parameters are floored, so rp 2.9 becomes 2.
				ars = new ArsCount( Mathf.FloorToInt( _rp ) );
				break;
				
			case TYPE_ABILITY_RECHARGE.time:
				ars = new ArsTime( _rp );
				break;
				
			case TYPE_ABILITY_RECHARGE.comboCount:
				ars = new ArsComboCount( Mathf.FloorToInt( _rp ) );
				break;
				
			case TYPE_ABILITY_RECHARGE.comboMax:
				ars = new ArsComboMax( Mathf.FloorToInt( _rp ) );
				break;
				
			case TYPE_ABILITY_RECHARGE.heartRemain:
				ars = new ArsHeartRemain( Mathf.FloorToInt( _rp ) );
				break;
				
			case TYPE_ABILITY_RECHARGE.heartUse:
				ars = new ArsHeartUse( Mathf.FloorToInt( _rp ), _ctlParam );
				break;
				
			case TYPE_ABILITY_RECHARGE.comboFail:
				ars = new ArsComboFail( Mathf.FloorToInt( _rp ) );
				break;
				
			default:
				// Recharge types without a case get this base class, which starts with count 0 and
				// is never available unless Reset or Incr raise the count.
				ars = new AbilityRechargeStrategy();
				break;
			}
			return ars;	
		}

		public virtual int total
		{
			get
			{
				return count;
			}
		}
		
		public virtual float progress
		{
			get
			{
				switch ( updateState )
				{
				case STATE_UPDATE.cooltime:
					// Fraction of the cooldown still left: 3 s of 4 gives 0.75, falling to 0 as
					// the timer runs out.
					return Mathf.Clamp01( cooltime / cooltimeDuration );
					
				case STATE_UPDATE.wait:
					// A waiting strategy shows as full until SetWait(false).
					return 1F;
					
				default:
					return 0F;
				}
			}
		}
		
		public virtual bool available
		{
			get
			{
				return ( updateState == STATE_UPDATE.normal && count > 0 );
			}
		}

		public virtual void Init( System.Action _onEndCooltime )
		{
			onEndCooltime = _onEndCooltime;
		}
		
		public virtual void SetFullCharge()
		{
			
		}
		
		public virtual void SetScale( float _scale )
		{
			
		}

		public virtual void Reset( int _count )
		{
			count = _count;
		}
		
		public virtual void Incr( int _count )
		{
			count += _count;
		}
		
		public virtual void Use()
		{
			count--;
		}

		/// <summary>
		/// Makes available false until Update counts the timer down to zero, whatever count is.
		/// </summary>
		public void SetCooltime( float _duration )
		{
			cooltimeDuration = _duration;
			cooltime = _duration;
			updateState = STATE_UPDATE.cooltime;
		}
		
		public void SetWait( bool _wait )
		{
			// In this base class the state is already normal when OnEnd runs, so leaving wait does
			// not call onEndCooltime; only an override of OnEnd reacts here.
			updateState = _wait ? STATE_UPDATE.wait : STATE_UPDATE.normal;
			
			if ( !_wait )
			{
				OnEnd();
			}
		}

		public virtual void Cancel()
		{
			// The wait state is left as it is; only a cooldown is cut short, by zeroing the timer
			// so the next Update finishes it.
			if ( updateState == STATE_UPDATE.normal )
			{
				return;
			}
			else if ( updateState == STATE_UPDATE.cooltime )
			{
				cooltime = 0F;
			}
		}
		
		public virtual void Update()
		{
			if ( updateState == STATE_UPDATE.cooltime )
			{
				cooltime -= Game.deltaTime;
				
				if ( cooltime <= 0F )
				{
					cooltime = 0F;
					cooltimeDuration = 0F;

					OnEnd();
				}
			}
		}

		protected virtual void OnEnd()
		{
			if ( updateState == STATE_UPDATE.cooltime )
			{
				updateState = STATE_UPDATE.normal;
				// Called without a null check, so Init must have supplied the callback before any
				// cooldown ends.
				onEndCooltime();
			}
		}
		
		public override string ToString()
		{
			return string.Format( "[{0}] T: {1}, S: {2}", GetType().FullName, type, updateState );
		}
	}
}
