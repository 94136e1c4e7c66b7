/*
 * Applies a passive stat change to the owner's CarSetting: Execute picks a field by target and
 * adds p1 to it, flooring p1 for integer fields. Changes are additive and nothing in this class
 * undoes them, so executing an ability with p1 = 0.2 twice raises comboSpeedScale by 0.4. Two
 * cases instead update a table entry keyed by p2. One case only sets a flag, and one overwrites
 * the field. Unlike the other abilities, Execute never touches ars, so it spends no charge.
 */
using UnityEngine;

namespace Cubi
{
	public class ABChangeParam : AbilityBase
	{
		/// <summary>
		/// Chooses which CarSetting field Execute changes; a value without a case changes nothing.
		/// </summary>
		public TYPE_ABILITY_PARAM target;
		/// <summary>
		/// Amount added to the chosen field; integer fields take its floor, so 1.9 adds 1 and -0.5
		/// adds -1.
		/// </summary>
		public float p1;
		/// <summary>
		/// Read only by obsEffect and obsCrash, where its floor selects the table key.
		/// </summary>
		public float p2;
		
		public ABChangeParam( TYPE_ABILITY_PARAM _target, float _p1, float _p2 )
		{
			target = _target;
			p1     = _p1;
			p2     = _p2;
		}
		
		public override void Execute()
		{
			CarSetting setting = owner.ctlCar.ctlParam.setting;
			
			switch ( target )
			{
			case TYPE_ABILITY_PARAM.magnet:
				setting.colliderScaleIncr += p1;
				break;
				
			case TYPE_ABILITY_PARAM.comboSpeed:
				setting.comboSpeedScale += p1;
				break;
				
			case TYPE_ABILITY_PARAM.jumpCount:
				setting.jumpCountMax += Mathf.FloorToInt( p1 );
				break;
				
			case TYPE_ABILITY_PARAM.obsIgnore:
				setting.obstacleIgnoreProb += p1;
				break;
				
			case TYPE_ABILITY_PARAM.actionPenalty:
				setting.actionPenaltySpeedScale += p1;
				break;
				
			case TYPE_ABILITY_PARAM.actionScale:
				setting.actionScale += p1;
				break;
				
			case TYPE_ABILITY_PARAM.actionPerfect:
				setting.actionPerfectProb += p1;
				break;
				
			case TYPE_ABILITY_PARAM.finalScore:
				setting.finalScoreScaleIncr += p1;
				break;
				
			case TYPE_ABILITY_PARAM.energyScore:
				setting.energyScoreScaleIncr += p1;
				break;
				
			case TYPE_ABILITY_PARAM.incrEnergy:
				setting.incrEnergyProb += p1;
				break;
				
			case TYPE_ABILITY_PARAM.reviveCount:
				setting.reviveCountMax += Mathf.FloorToInt( p1 );
				break;
				
			case TYPE_ABILITY_PARAM.reviveEnergy:
				setting.reviveEnergy += Mathf.FloorToInt( p1 );
				break;
				
			case TYPE_ABILITY_PARAM.speed:
				setting.speedMaxIncr += p1;
				break;
				
			case TYPE_ABILITY_PARAM.jump:
				setting.jumpDownSpeedScale += p1;
				break;
				
			case TYPE_ABILITY_PARAM.comboCancelIgnoreProb:
				setting.comboCancelIgnoreProb += p1;
				break;
				
			case TYPE_ABILITY_PARAM.incrEnergyStart:
				setting.incrStartEnergyAmount +=Mathf.FloorToInt(  p1 );
				break;
				
			case TYPE_ABILITY_PARAM.feverCancelIgnore:
				// Ignores p1: any Execute switches this flag on, and nothing here switches it off.
				setting.feverCancelIgnore = true;
				break;
				
			case TYPE_ABILITY_PARAM.reviveProb:
				setting.reviveProb += p1;
				break;
				
			case TYPE_ABILITY_PARAM.energyScoreIncr:
				setting.energyScoreIncr += Mathf.FloorToInt( p1 );
				break;
				
			case TYPE_ABILITY_PARAM.incrEnergyStartProb:
				setting.incrStartEnergyAmountProb += p1;
				break;
				
			case TYPE_ABILITY_PARAM.incrCoinGet:
				setting.coinGetScale += p1;
				break;
				
			case TYPE_ABILITY_PARAM.comboCancelIgnore:
				setting.comboCancelIgnoreCount += Mathf.FloorToInt( p1 );
				break;
				
			case TYPE_ABILITY_PARAM.incrSlopeAcc:
				setting.slopeAccScale += p1;
				break;
				
			case TYPE_ABILITY_PARAM.incrSlopeDec:
				setting.slopeDecScale += p1;
				break;
				
			case TYPE_ABILITY_PARAM.incrFeverTime:
				setting.feverTimeScaleIncr += p1;
				break;
				
			case TYPE_ABILITY_PARAM.obsEffect:
				// The floor of p2 picks the obstacle key, e.g. p2 = 3.0 with p1 = 0.2 adds 0.2 to
				// entry 3.
				int effType = Mathf.FloorToInt( p2 );
				
				// Creates a missing entry at 0 first, so the += below starts from zero instead of
				// reading an absent key.
				if ( !setting.obstacleEffectScale.Has( effType ) )
				{
					setting.obstacleEffectScale[effType] = 0F;
				}
				
				setting.obstacleEffectScale[effType] += p1;
				break;
				
			case TYPE_ABILITY_PARAM.obsCrash:
				// Same keyed pattern as obsEffect, applied to the obstacleCrashProb table.
				int crashType = Mathf.FloorToInt( p2 );
				
				if ( !setting.obstacleCrashProb.Has( crashType ) )
				{
					setting.obstacleCrashProb[crashType] = 0F;
				}
				
				setting.obstacleCrashProb[crashType] += p1;
				break;

			case TYPE_ABILITY_PARAM.incrItemTime:
				setting.itemTimeScaleIncr += p1;
				break;

			case TYPE_ABILITY_PARAM.incrFeverSpeed:
				setting.feverSpeedScaleIncr += p1;
				break;

			case TYPE_ABILITY_PARAM.incrGravity:
				setting.gravityIncr += p1;
				break;

			case TYPE_ABILITY_PARAM.incrLevelBoosterEnergy:
				setting.boosterEnergyIncr += Mathf.FloorToInt( p1 );
				break;

			case TYPE_ABILITY_PARAM.incrLevelBoosterFever:
				setting.boosterFeverDuration += p1;
				break;

			case TYPE_ABILITY_PARAM.incrLevelBoosterCombo:
				setting.boosterComboIncr += Mathf.FloorToInt( p1 );
				break;

			case TYPE_ABILITY_PARAM.randomItemResult:
				// Overwrites rather than adds: the floor of p1 is cast to a TYPE_ITEM value, so
				// the last Execute wins.
				setting.randomItemResult = (TYPE_ITEM)Mathf.FloorToInt( p1 );
				break;

			case TYPE_ABILITY_PARAM.randomItemFailProb:
				setting.randomItemFailProb += p1;
				break;
			}
		}
	}
}
