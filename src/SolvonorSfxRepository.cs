/*
 * Pools the inspector-assigned sound effect prefabs for each sound type and gates every request by
 * a per-type play chance. InitAllPool registers each type through AddSound, which stores the
 * type's play rate and the pool built by the base InitPool under the type's int value.
 * GetSoundPrefab rolls a random percentage and returns null when the type is unregistered or the
 * roll exceeds its rate; otherwise it defers to the base lookup. Pool sizes come from the
 * inherited size constants.
 */
using UnityEngine;
using System.Collections.Generic;

public class SolvonorSfxRepository : SoundRepositoryBase {
	[System.Serializable]
	private class SolvonorSfxInfo {
		public GameObject[] sfxList;
		public float playRate = 100f;
	}

	[SerializeField] private SolvonorSfxInfo jump;
	[SerializeField] private SolvonorSfxInfo doubleJump;
	[SerializeField] private SolvonorSfxInfo feverStart;
	[SerializeField] private SolvonorSfxInfo teleport;
	[SerializeField] private SolvonorSfxInfo obstacleHit;
	[SerializeField] private SolvonorSfxInfo breakableHit;
	[SerializeField] private SolvonorSfxInfo stageClear;
	[SerializeField] private SolvonorSfxInfo stageFailOilEmpty;
	[SerializeField] private SolvonorSfxInfo stageFailFall;
	[SerializeField] private SolvonorSfxInfo stageFailCrash;
	[SerializeField] private SolvonorSfxInfo checkPoint;
	[SerializeField] private SolvonorSfxInfo signBest;
	[SerializeField] private SolvonorSfxInfo signNormal;
	[SerializeField] private SolvonorSfxInfo signBad;
	[SerializeField] private SolvonorSfxInfo signJump;
	[SerializeField] private SolvonorSfxInfo gettingCoin;
	[SerializeField] private SolvonorSfxInfo gettingScoreItem;
	[SerializeField] private SolvonorSfxInfo gettingFieldItem;
	[SerializeField] private SolvonorSfxInfo outOfGas;
	[SerializeField] private SolvonorSfxInfo gettingMissionItem;
	[SerializeField] private SolvonorSfxInfo checkPointApper;
	[SerializeField] private SolvonorSfxInfo scenePortal;
	[SerializeField] private SolvonorSfxInfo footStep;
	[SerializeField] private SolvonorSfxInfo footStep_Left;
	[SerializeField] private SolvonorSfxInfo footStep_Right;
	[SerializeField] private SolvonorSfxInfo footStep_Left_Giant;
	[SerializeField] private SolvonorSfxInfo footStep_Right_Giant;
	[SerializeField] private SolvonorSfxInfo footStep_Desert;
	[SerializeField] private SolvonorSfxInfo footStep_Gravel;
	[SerializeField] private SolvonorSfxInfo footStep_Snow;
	[SerializeField] private SolvonorSfxInfo footStep_Water;
	[SerializeField] private SolvonorSfxInfo pause;
	/// <summary>
	/// Play rate for each sound type, keyed by the enum's int value and filled in AddSound
	/// alongside soundPrefabList.
	/// </summary>
	private Dictionary<int, float> soundRates = new Dictionary<int, float>();

	/// <summary>
	/// Rolls before delegating: with playRate 30, a roll of 42.7 gives 30 &lt; 42.7 and returns
	/// null, while a roll of 12 reaches the base lookup.
	/// </summary>
	public override GameObject GetSoundPrefab(SoundType _soundType) {
		int soundKey = (int)_soundType;
		float randomRate = Random.Range(0f, 100f);
		// Types never passed to AddSound return null here before the base lookup is reached.
		if (false == soundRates.ContainsKey(soundKey) || soundRates[soundKey] < randomRate) {
			return null;
		}
		return base.GetSoundPrefab(_soundType);
	}

	/// <summary>
	/// Each type may be added only once per instance, since soundRates is not recreated here and
	/// Dictionary.Add throws on a repeated key.
	/// </summary>
	protected override void InitAllPool() {
		soundPrefabList = new Dictionary<int, GameObject[]>();
		AddSound(SoundType.Jump, jump, JUMP_SIZE);
		AddSound(SoundType.DoubleJump, doubleJump, DOUBLE_JUMP_SIZE);
		AddSound(SoundType.FeverStart, feverStart, FEVER_START_SIZE);
		AddSound(SoundType.Teleport, teleport, TELEPORT_SIZE);
		AddSound(SoundType.ObstacleHit, obstacleHit, OBSTACLE_HIT_SIZE);
		AddSound(SoundType.BreakableHit, breakableHit, BREAKABLE_HIT_SIZE);
		AddSound(SoundType.StageClear, stageClear, STAGE_CLEAR_SIZE);
		AddSound(SoundType.StageFailOilEmpty, stageFailOilEmpty, STAGE_FAIL_OIL_EMPTY_SIZE);
		AddSound(SoundType.StageFailFall, stageFailFall, STAGE_FAIL_FALL_SIZE);
		AddSound(SoundType.StageFailCrash, stageFailCrash, STAGE_FAIL_CRASH_SIZE);
		AddSound(SoundType.CheckPoint, checkPoint, CHECK_POINT_SIZE);
		AddSound(SoundType.SignBest, signBest, SIGN_BEST_SIZE);
		AddSound(SoundType.SignNormal, signNormal, SIGN_NORMAL_SIZE);
		AddSound(SoundType.SignBad, signBad, SIGN_BAD_SIZE);
		AddSound(SoundType.SignJump, signJump, SIGN_JUMP_SIZE);
		AddSound(SoundType.GettingCoin, gettingCoin, GETTING_COIN_SIZE);
		AddSound(SoundType.GettingScoreItem, gettingScoreItem, GETTING_SCORE_ITEM_SIZE);
		AddSound(SoundType.GettingFieldItem, gettingFieldItem, GETTING_FIELD_ITEM_SIZE);
		AddSound(SoundType.OutOfGas, outOfGas, OUT_OF_GAS_SIZE);
		AddSound(SoundType.GettingMissionItem, gettingMissionItem, GETTING_MISSION_ITEM_SIZE);
		AddSound(SoundType.CheckPointApper, checkPointApper, CHECK_POINT_APPER_SIZE);
		AddSound(SoundType.ScenePortal, scenePortal, SCENE_PORTAL_SIZE);
		AddSound(SoundType.FootStep, footStep, FOOT_STEP_SIZE);
		// The left, right and giant footstep variants reuse the plain footstep pool size.
		AddSound(SoundType.FootStep_L, footStep_Left, FOOT_STEP_SIZE);
		AddSound(SoundType.FootStep_R, footStep_Right, FOOT_STEP_SIZE);
		AddSound(SoundType.FootStep_L_Giant, footStep_Left_Giant, FOOT_STEP_SIZE);
		AddSound(SoundType.FootStep_R_Giant, footStep_Right_Giant, FOOT_STEP_SIZE);
		AddSound(SoundType.FootStep_Desert, footStep_Desert, FOOT_STEP_DESERT_SIZE);
		AddSound(SoundType.FootStep_Gravel, footStep_Gravel, FOOT_STEP_GRAVEL_SIZE);
		AddSound(SoundType.FootStep_Snow, footStep_Snow, FOOT_STEP_SNOW_SIZE);
		AddSound(SoundType.FootStep_Water, footStep_Water, FOOT_STEP_WATER_SIZE);
		AddSound(SoundType.Pause, pause, PAUSE_SIZE);
	}

	/// <summary>
	/// Rate and pool share one int key, which GetSoundPrefab relies on when it checks soundRates
	/// before calling the base lookup.
	/// </summary>
	private void AddSound(SoundType _soundType, SolvonorSfxInfo _soundInfo, int _poolSize) {
		int soundType = (int)_soundType;
		soundRates.Add(soundType, _soundInfo.playRate);
		soundPrefabList.Add(soundType, InitPool(_soundInfo.sfxList, _poolSize));
	}
}
