/*
 * Keeps each lobby area's character and pet visible only while that area is current, and drops
 * them in with a bounce when the player switches to it. Creation events fill a per-area Data entry
 * with the object and its rest height. The scene-change event hides every area, shows the new one
 * and starts two named iTween value tweens whose update callbacks move the objects. Map move-end
 * events refresh the stored rest height, and StopFalling uses it to snap a cut-short bounce back
 * to rest.
 */
using System.Collections.Generic;
using UnityEngine;

public class LobbySceneChangeCharacterAct : MonoBehaviour
{
	/// <summary>
	/// Per-area solvonor and pet, plus the rest height each one falls back to when a bounce is cut
	/// short.
	/// </summary>
	private class Data
	{
		public GameObject solvonor;
		private float originSolvonorHeight;

		public GameObject pet;
		private float originPetHeight;

		public void SetSolvonor(Transform _solvonor, float _originSolvonorHeight)
		{
			solvonor = _solvonor.gameObject;
			originSolvonorHeight = _originSolvonorHeight;
		}

		public void SetPet(Transform _pet, float _originPetHeight)
		{
			pet = _pet.gameObject;
			originPetHeight = _originPetHeight;
		}

		public void ResetPosition()
		{
			if (null != solvonor)
			{
				solvonor.transform.position = new Vector3(solvonor.transform.position.x, originSolvonorHeight, solvonor.transform.position.z);
			}
			if (null != pet)
			{
				pet.transform.position = new Vector3(pet.transform.position.x, originPetHeight, pet.transform.position.z);
			}
		}

		public void UpdateSolvonorPosition()
		{
			if (null != solvonor)
			{
				originSolvonorHeight = solvonor.transform.position.y;
			}
		}

		public void UpdatePetPosition()
		{
			if (null != pet)
			{
				originPetHeight = pet.transform.position.y;
			}
		}

		public void Hide()
		{
			if (null != solvonor)
			{
				solvonor.SetActive(false);
			}
			if (null != pet)
			{
				pet.SetActive(false);
			}
		}

		public void Show()
		{
			if (null != solvonor)
			{
				solvonor.SetActive(true);
			}
			if (null != pet)
			{
				pet.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Each drop lasts 0.35 seconds and starts 3 units above the rest height.
	/// </summary>
	private readonly float FALL_DURATION = 0.35f;
	private readonly float FALL_HEIGHT = 3.0f;

	/// <summary>
	/// curLobbySceneType is either None or a key of dataList, because OnChangeLobbyScene returns
	/// early for areas with no entry; the move-end handlers and StopFalling index dataList on that
	/// basis.
	/// </summary>
	private Dictionary<LobbySceneType, Data> dataList = new Dictionary<LobbySceneType, Data>();
	private LobbySceneType prevLobbySceneType = LobbySceneType.None;
	private LobbySceneType curLobbySceneType = LobbySceneType.None;

	public void Init()
	{
		G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CREATE_LOBBY_SOLVONOR, OnCreateLobbySolvonor);
		G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CREATE_LOBBY_PET, OnCreateLobbyPet);
		G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CHANGE_LOBBY_SCENE, OnChangeLobbyScene);
		G.ED.AddEventListener<EUIEvent>(SolvonorEventType.MOVE_END_CHARACTER_ON_STAGE_MAP, OnMoveEndCharacterOnStageMap);
		G.ED.AddEventListener<EUIEvent>(SolvonorEventType.MOVE_END_PET_ON_STAGE_MAP, OnMoveEndPetOnStageMap);
		G.ED.AddEventListener<EUIEvent>(SolvonorEventType.MOVE_END_CHARACTER_ON_CRAZY_MAP, OnMoveEndCharacterOnCrazyMap);
	}

	void OnDestroy()
	{
		if (G.ED != null)
		{
			G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CREATE_LOBBY_SOLVONOR, OnCreateLobbySolvonor);
			G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CREATE_LOBBY_PET, OnCreateLobbyPet);
			G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CHANGE_LOBBY_SCENE, OnChangeLobbyScene);
			G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.MOVE_END_CHARACTER_ON_STAGE_MAP, OnMoveEndCharacterOnStageMap);
			G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.MOVE_END_PET_ON_STAGE_MAP, OnMoveEndPetOnStageMap);
			G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.MOVE_END_CHARACTER_ON_CRAZY_MAP, OnMoveEndCharacterOnCrazyMap);
		}
		StopFalling();
	}

	/// <summary>
	/// True until the first area switch has happened, so the first area shown gets a fall height of
	/// 0 and appears without a drop.
	/// </summary>
	private bool IsFirstEnter()
	{
		return prevLobbySceneType == LobbySceneType.None;
	}

	private void OnCreateLobbySolvonor(EUIEvent _e)
	{
		// The rest height is taken from where the object stands when it is created; an existing
		// entry keeps its other object.
		if (dataList.ContainsKey(_e.lobbySceneType))
		{
			dataList[_e.lobbySceneType].SetSolvonor(_e.objTF, _e.objTF.position.y);
		}
		else
		{
			Data data = new Data();
			data.SetSolvonor(_e.objTF, _e.objTF.position.y);
			dataList.Add(_e.lobbySceneType, data);
		}

		// Objects created for an area that is not current start hidden; before any switch the
		// current area is None, so every new object stays hidden until a scene-change event shows
		// its area.
		if (curLobbySceneType != _e.lobbySceneType)
		{
			dataList[_e.lobbySceneType].Hide();	
		}
	}

	private void OnCreateLobbyPet(EUIEvent _e)
	{
		if (dataList.ContainsKey(_e.lobbySceneType))
		{
			dataList[_e.lobbySceneType].SetPet(_e.objTF, _e.objTF.position.y);
		}
		else
		{
			Data data = new Data();
			data.SetPet(_e.objTF, _e.objTF.position.y);
			dataList.Add(_e.lobbySceneType, data);
		}

		if (curLobbySceneType != _e.lobbySceneType)
		{
			dataList[_e.lobbySceneType].Hide();	
		}
	}

	private void OnChangeLobbyScene(EUIEvent _e)
	{
		// Areas that never received a creation event are ignored, and so are repeated requests for
		// the area already shown.
		if (!dataList.ContainsKey(_e.lobbySceneType))
		{
			return;
		}

		if (curLobbySceneType == _e.lobbySceneType)
		{
			return;
		}

		// StopFalling must run before curLobbySceneType changes, because it resets the area that
		// was current and snaps any half-finished bounce to its rest height.
		StopFalling();

		prevLobbySceneType = curLobbySceneType;
		curLobbySceneType = _e.lobbySceneType;
		foreach (var data in dataList)
		{
			data.Value.Hide();
		}
		dataList[curLobbySceneType].Show();

		FallSolvonor();
		FallPet();
	}

	private void OnMoveEndCharacterOnStageMap(EUIEvent _e)
	{
		// Moving the character on the stage map changes its resting height, so the new y becomes
		// the height ResetPosition returns to; moves in an area that is not current are ignored.
		if (LobbySceneType.Stage == curLobbySceneType)
		{
			dataList[LobbySceneType.Stage].UpdateSolvonorPosition();
		}
	}

	private void OnMoveEndPetOnStageMap(EUIEvent _e)
	{
		if (LobbySceneType.Stage == curLobbySceneType)
		{
			dataList[LobbySceneType.Stage].UpdatePetPosition();
		}
	}

	private void OnMoveEndCharacterOnCrazyMap(EUIEvent _e)
	{
		if (LobbySceneType.Crazy == curLobbySceneType)
		{
			dataList[LobbySceneType.Crazy].UpdateSolvonorPosition();
		}
	}

	private void StopFalling()
	{
		// With no area shown yet there is nothing to stop or reset.
		if (LobbySceneType.None == curLobbySceneType)
		{
			return;
		}

		// Tweens are stopped by the names given in Fall, so these strings must match those passed
		// by FallSolvonor and FallPet.
		iTween.StopByName("FallSolvonor");
		iTween.StopByName("FallPet");
		dataList[curLobbySceneType].ResetPosition();
	}

	private void FallSolvonor()
	{
		float curFallHeight = FALL_HEIGHT;
		if (IsFirstEnter())
		{
			curFallHeight = 0;
		}

		// The tween runs from rest height plus the fall height down to rest height. Example: rest
		// y 1.0 gives a 0.35 s bounce from 4.0 to 1.0; on first entry both ends are 1.0, so
		// nothing visibly moves.
		GameObject solvonor = dataList[curLobbySceneType].solvonor;
		float end = solvonor.transform.position.y + curFallHeight;
		Fall("FallSolvonor", "UpdateSolvonorHeight", end, solvonor.transform.position.y);
	}

	private void FallPet()
	{
		GameObject pet = dataList[curLobbySceneType].pet;
		// An area may have only a character, so a missing pet just skips its fall.
		if (null == pet)
		{
			return;
		}

		float curFallHeight = FALL_HEIGHT;
		if (IsFirstEnter())
		{
			curFallHeight = 0;
		}

		float end = pet.transform.position.y + curFallHeight;
		Fall("FallPet", "UpdatePetHeight", end, pet.transform.position.y);
	}

	/// <summary>
	/// iTween calls the method named by _updateFuncName on this object with each value, so those
	/// method names must stay in step with UpdateSolvonorHeight and UpdatePetHeight.
	/// </summary>
	private void Fall(string _funcName, string _updateFuncName, float _from, float _to)
	{
		iTween.ValueTo(gameObject, iTween.Hash(
			"name", _funcName,
			"from", _from,
			"to", _to,
			"time", FALL_DURATION,
			"easetype", iTween.EaseType.easeOutBounce,
			"onupdate", _updateFuncName,
			"onupdatetarget", gameObject));
	}

	private void UpdateSolvonorHeight(float _curValue)
	{
		// Each tween step sets only y on the current area's object, leaving x and z as they are.
		GameObject solvonor = dataList[curLobbySceneType].solvonor;
		solvonor.transform.position = new Vector3(solvonor.transform.position.x, _curValue, solvonor.transform.position.z);
	}

	private void UpdatePetHeight(float _curValue)
	{
		GameObject pet = dataList[curLobbySceneType].pet;
		pet.transform.position = new Vector3(pet.transform.position.x, _curValue, pet.transform.position.z);
	}
}
