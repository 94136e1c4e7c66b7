/*
 * Builds abilities from parsed JSON and gives them a common interface. Create reads the use,
 * recharge and action types, builds a recharge strategy (ars) unless the use type is start, then
 * builds the concrete subclass and copies the types and strategy into it. Availability, count,
 * progress and cooldown handling all pass through ars, and an ability without one reports itself
 * as unavailable. Callers are expected to call Init once, then Update each frame, and Execute when
 * the ability is available.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Cubi
{
	public class AbilityBase
	{
		/// <summary>
		/// Create leaves this null; it must be assigned before Execute, which reaches the car
		/// through owner.ctlCar.
		/// </summary>
		public AbilityManager owner;
		
		public TYPE_ABILITY_ACTION actionType;
		public TYPE_ABILITY_USE useType;
		
		/// <summary>
		/// Null only when the use type is start; every member below checks for that.
		/// </summary>
		protected AbilityRechargeStrategy ars;
		
		public static AbilityBase Create( Dictionary<string, object> _json, ParamControl _ctlParam )
		{
			// Keys read: ut and t1 always, rt unless the use type is start, t2 for the item and
			// param actions, p1 for every listed action; rp and p2 default to 0 when absent.
			// Enum.Parse throws on names that match no value.
			TYPE_ABILITY_USE useType = (TYPE_ABILITY_USE)System.Enum.Parse( typeof(TYPE_ABILITY_USE), _json["ut"].ToString() );
			AbilityRechargeStrategy ars = null;
			
			// With use type start there is no recharge strategy, so the ability is never available
			// and has count 0.
			if ( useType != TYPE_ABILITY_USE.start )
			{
				ars = AbilityRechargeStrategy.Create( (TYPE_ABILITY_RECHARGE)System.Enum.Parse( typeof(TYPE_ABILITY_RECHARGE),
				                                                                                _json["rt"].ToString() ),
				                                     _json.Has( "rp" ) ? float.Parse( _json["rp"].ToString() ) : 0F,
				                                     _ctlParam );
			}
			
			TYPE_ABILITY_ACTION actionType = (TYPE_ABILITY_ACTION)System.Enum.Parse( typeof(TYPE_ABILITY_ACTION), _json["t1"].ToString() );
			AbilityBase ab = null;
			
			switch ( actionType )
			{
			case TYPE_ABILITY_ACTION.changeParam:
				ab = new ABChangeParam( (TYPE_ABILITY_PARAM)System.Enum.Parse( typeof(TYPE_ABILITY_PARAM), _json["t2"].ToString() ),
				                        float.Parse( _json["p1"].ToString() ),
				                        _json.Has( "p2" ) ? float.Parse( _json["p2"].ToString() ) : 0F );
				break;
				
			case TYPE_ABILITY_ACTION.instantItem:
				ab = new ABInstantItem( (TYPE_ITEM)System.Enum.Parse( typeof(TYPE_ITEM), _json["t2"].ToString() ),
				                        float.Parse( _json["p1"].ToString() ),
				                        _json.Has( "p2" ) ? float.Parse( _json["p2"].ToString() ) : 0F );
				break;
				
			case TYPE_ABILITY_ACTION.convertObsToItem:
				ab = new ABConvertObsToItem( (TYPE_ITEM)System.Enum.Parse( typeof(TYPE_ITEM), _json["t2"].ToString() ),
				                             float.Parse( _json["p1"].ToString() ) );
				break;
				
			case TYPE_ABILITY_ACTION.obsIgnore:
				ab = new ABObstacleIgnore( float.Parse( _json["p1"].ToString() ),
				                           _json.Has( "p2" ) ? float.Parse( _json["p2"].ToString() ) : 0F );
				break;
				
			case TYPE_ABILITY_ACTION.actionPerfect:
				ab = new ABPerfectAction( float.Parse( _json["p1"].ToString() ),
				                          _json.Has( "p2" ) ? float.Parse( _json["p2"].ToString() ) : 0F );
				break;
			}
			
			// An action type without a case leaves ab null and Create returns null, so callers
			// must check the result.
			if ( ab != null )
			{
				ab.actionType = actionType;
				ab.useType    = useType;
				ab.ars        = ars;
			}
			
			return ab;
		}
		
		public TYPE_ABILITY_RECHARGE rechargeType
		{
			get
			{
				return ars != null ? ars.type : TYPE_ABILITY_RECHARGE.none;
			}
		}
		
		public virtual bool available
		{
			get
			{
				return ars != null ? ars.available : false;
			}
		}
		
		public int count
		{
			get
			{
				return ars != null ? ars.total : 0;
			}
		}
		
		public float progress
		{
			get
			{
				return ars != null ? ars.progress : 0F;
			}
		}
		
		/// <summary>
		/// Must run before any cooldown ends, because ars calls the OnEndCooltime callback it
		/// receives here without checking it.
		/// </summary>
		public virtual void Init()
		{
			if ( ars != null )
			{
				ars.Init( OnEndCooltime );
			}
		}

		public void SetFullCharge()
		{
			if ( ars == null ) return;
			ars.SetFullCharge();
		}
		
		public void SetRechargeScale( float _scale )
		{
			if ( ars == null ) return;
			ars.SetScale( _scale );
		}
		
		/// <summary>
		/// Advances the recharge timer, then reports whether Execute may run now; returns false
		/// when there is no strategy.
		/// </summary>
		public virtual bool Update()
		{
			if ( ars == null ) return false;
			
			ars.Update();
			
			return available;
		}
		
		public virtual void OnEndCooltime()
		{
			
		}
		
		public virtual void Execute()
		{
			
		}
		
		public virtual void Cancel()
		{
			// An available ability has nothing pending, so Cancel only cuts a running cooldown
			// short: ars.Cancel zeroes the timer and the next Update ends it, calling
			// OnEndCooltime.
			if ( available ) return;
			
			if ( ars != null )
			{
				ars.Cancel();
			}
		}

		public override string ToString()
		{
			return string.Format( "[{0}] UT: {1}, RT: {2}, COUNT: {3}, ARS: {4}",
			                      GetType().FullName,
			                      useType,
			                      rechargeType,
			                      count,
			                      ( ars == null ) ? string.Empty : ars.ToString() );
		}
	}
}
