/*
 * Places reward boxes on stage-map blocks and drives how they look: it fades the box at the
 * character's current stage, plays the opening animation on a just-cleared reward stage's box, and
 * drops the next reward box into place. SetRewardBoxes rebuilds the boxes and their material
 * lists, and Play, SetAlpha and the move-end event handler then look these up by stage ID. Play
 * and FallNextRewardBox each block screen input while they run and release it around their
 * callback. SetRewardBoxes must run before Play, because Play reads the box dictionary that it
 * creates.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using System;

public class AdvClearRewardActor : MonoBehaviour
{
	readonly string REWARD_BOX_PATH = "LobbyKit/Items/PI_StageReward";
	readonly string ACT_ANI_NAME = "Ani_StageRewardGet";
	readonly int ANI_DELAY = 1;
	/// <summary>
	/// Stage whose box was last given an alpha. It is -1 when no box has been touched, and then
	/// UpdateRewardBoxAlpha has nothing to restore.
	/// </summary>
	int curAlphaRewardBoxStageID = -1;
	GameObject rewardBoxPrefab;
	Dictionary<int, GameObject> rewardBoxs;
	/// <summary>
	/// Material instances per stage, taken through Renderer.material, so one box can fade without
	/// changing the others.
	/// </summary>
	Dictionary<int, List<Material>> rewardBoxMaterials;
	List<GameObject> rewardBoxList;
	/// <summary>
	/// A hidden box with a fall component, set only when a reward stage follows the current
	/// reward-act stage in the list. While it is null, FallNextRewardBox only calls back.
	/// </summary>
	CharacterFall nextRewardBox;

	/// <summary>
	/// Starts as a no-op. Play replaces it, and PlayAni invokes it when the animation stops.
	/// </summary>
	Action onEnd = () => { };

	public void SetRewardBoxes (List<LobbyStageMapBlock> stageBlockList)
	{
		Clear();
		
		// First makes a box for the just-cleared stage if a clear reward is pending, then for the
		// first uncleared reward stage it meets. The break means there is at most one upcoming
		// reward box. Example: stage 10 is cleared with a pending reward, and the blocks are 10,
		// 11 and 13, where only 13 has a reward. Boxes are made for 10 and 13, and 13 is hidden,
		// ready to fall.
		bool afterRewardAct = false;
		for (int i=0; i<stageBlockList.Count; ++i) {
			int stageID = stageBlockList[i].StageID;
			
			if (IsCurrentRewardActStage(stageID)) {
				afterRewardAct = true;
				CreateRewardObject(stageID, stageBlockList[i]);
				
			} else if (IsRewardStage(stageID)) {
                if (afterRewardAct) {
                    GameObject rewardBox = CreateRewardObject(stageID, stageBlockList[i]);
                    // The upcoming box stays hidden until FallNextRewardBox shows it and drops it
                    // in.
                    nextRewardBox = rewardBox.AddComponent<CharacterFall>();
                    nextRewardBox.SetCharacter(rewardBox);
                    nextRewardBox.gameObject.SetActive(false);
                } else {
                    CreateRewardObject(stageID, stageBlockList[i]);
				}
				break;
			}
		}
		
		UpdateRewardBoxAlpha(G.stageId);
	}

	public void Play (int _stageID, Action _onEnd)
	{
		// With no box for this stage, the end is reported at once so the caller's chain still
		// moves on.
		if (false == rewardBoxs.ContainsKey(_stageID)) {
			_onEnd();
			return;
		}

		onEnd = _onEnd;
		// Sets full opacity so the animation isn't shown faded when the character stands on this
		// stage.
		SetAlpha(_stageID, 1f);

		StartCoroutine(PlayAni(rewardBoxs[_stageID]));
	}

	public void FallNextRewardBox (float _delay, Action _onEnd)
	{
		if (null == nextRewardBox) {
			_onEnd();
			return;
		}

        PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.normal);
        StartCoroutine(DoAfterDelay(_delay, () => {
            nextRewardBox.gameObject.SetActive(true);
            // Starts 2 units above its resting spot. For example, a box resting at y 0.5 drops
            // from 2.5 to 0.5 over a duration of 1.
            Vector3 from = new Vector3(nextRewardBox.transform.position.x,
                                       nextRewardBox.transform.position.y + 2f,
                                       nextRewardBox.transform.position.z);
            Vector3 to = nextRewardBox.transform.position;
            nextRewardBox.Fall(from, to, 1f, () => {
                PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);
                _onEnd();
            });
        }));
	}

	void Awake ()
	{
		// Loaded once and reused by every CreateRewardObject call.
		this.rewardBoxPrefab = ResourceAssetService.Load<GameObject>(REWARD_BOX_PATH);
		
		// Keeps the faded box in step with wherever the character stops on the map.
		G.ED.AddEventListener<EUIEvent>(SolvonorEventType.MOVE_END_CHARACTER_ON_STAGE_MAP, OnMoveEndSolvonorOnStageMap);
	}
	
	void OnDestroy ()
	{
        if (G.ED != null) {
		    G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.MOVE_END_CHARACTER_ON_STAGE_MAP, OnMoveEndSolvonorOnStageMap);
        }
	}
	
	GameObject CreateRewardObject (int _stageID, LobbyStageMapBlock _stageBlock)
	{
		GameObject rewardBox = ResourceAssetService.Instantiate(rewardBoxPrefab);
		// Parented to the block with a reset local transform, so the box sits at the block's
		// origin and moves with it.
		rewardBox.transform.parent = _stageBlock.transform;
		rewardBox.transform.localPosition = Vector3.zero;
		rewardBox.transform.localRotation = Quaternion.identity;
		rewardBox.transform.localScale = Vector3.one;

		// Dictionary.Add throws if the stage already has a box, so each stage ID may appear only
		// once per SetRewardBoxes call.
		rewardBoxs.Add(_stageID,rewardBox);
        rewardBoxList.Add(rewardBox);

		List<Material> materials = new List<Material>();
		// Only renderers under the PIM_Model child are collected. Renderer.material returns a
		// per-renderer instance, and Clear destroys these instances later.
		Renderer[] renderers = rewardBox.transform.Find("PIM_Model").GetComponentsInChildren<Renderer>();
		foreach (Renderer renderer in renderers) {
			if (null == renderer || null == renderer.material) {
                continue;
            }
			materials.Add(renderer.material);
        }
		rewardBoxMaterials.Add(_stageID,materials);
		
		return rewardBox;
	}

	void Clear () 
	{
		rewardBoxs = new Dictionary<int, GameObject>();
		rewardBoxList = new List<GameObject>();

		// Destroys the material instances from the previous build. On the first call there are
		// none.
		if (null != rewardBoxMaterials) {
			foreach (KeyValuePair<int, List<Material>> pair in rewardBoxMaterials) {
            	for (int i=0; i<pair.Value.Count; ++i) {
                	UnityEngine.Object.Destroy(pair.Value[i]);
            	}
			}
		}

		rewardBoxMaterials = new Dictionary<int, List<Material>>();
	}

    bool IsRewardStage (int _stageID)
    {
        // A stage that is already cleared never counts as a reward stage. Past that, a nonzero
        // clearRt marks one.
        if (_stageID <= G.ME.finalClearedStageId) {
            return false;
        }
        DAdventureStage db = new DAdventureStage(_stageID);
        return 0 != db.clearRt;
    }

	bool IsCurrentRewardActStage (int _stageID)
	{
		// True only for the latest cleared stage, and only while G.advClearReward holds a pending
		// reward.
		return (_stageID == G.ME.finalClearedStageId && null != G.advClearReward);
	}

	IEnumerator PlayAni (GameObject _target)
	{
		PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.normal);
		// ANI_DELAY is 1, so the clip starts one second after input is blocked.
		yield return new WaitForSeconds(ANI_DELAY);

		Animation anim = _target.GetComponentInChildren<Animation>();
		anim.Play(ACT_ANI_NAME);
		// Polls once per frame until the named clip stops.
		while (true) {
			if(false == anim.IsPlaying(ACT_ANI_NAME)) {
				break;
			}
			yield return null;
		}
        
		// The callback runs before input is unblocked.
		onEnd();
        PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);
	}

	void SetAlpha (int _stageID, float _alpha)
	{
		if (false == rewardBoxMaterials.ContainsKey(_stageID)) {
			return;
		}

		List<Material> materials = rewardBoxMaterials[_stageID];
		for (int i=0; i<materials.Count; ++i) {
			Color color = materials[i].color;
			color.a = _alpha;
			materials[i].color = color;
		}
		
		// Remembered so that the next UpdateRewardBoxAlpha can set this box back to opaque.
		curAlphaRewardBoxStageID = _stageID;
	}
	
	void UpdateRewardBoxAlpha (int _stageID)
	{
		// Restores the previously faded box before any new fade. Example: with stage 12 faded to
		// 0.3, the next call sets 12 back to 1 first.
		if (-1 != curAlphaRewardBoxStageID) {
			SetAlpha(curAlphaRewardBoxStageID, 1f);
		}

        if (false == rewardBoxs.ContainsKey(G.stageId)) {
	        return;
        }

		SetAlpha(_stageID, 0.3f);
	}

	void OnMoveEndSolvonorOnStageMap (EUIEvent _e)
	{
		UpdateRewardBoxAlpha(_e.stageID);
	}

    /// <summary>
    /// Runs _do once after _delay seconds of scaled time.
    /// </summary>
    IEnumerator DoAfterDelay (float _delay, Action _do)
    {
        yield return new WaitForSeconds(_delay);
        _do();
    }
}
