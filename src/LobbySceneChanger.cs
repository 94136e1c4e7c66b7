/*
 * Turns the lobby camera around a pivot between four areas and keeps the matching area manager
 * active. Drags nudge a target yaw that the RotateCam coroutine springs toward. Releasing the
 * press settles on the nearest area or steps to a neighbour, and navigation clicks snap near the
 * target and then spring into place. Area indices come from casting LobbySceneType, so the enum
 * order must match the Home, Stage, Crazy, Race order of the center and manager lists, with the
 * common manager at index 4.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class LobbySceneChanger : MonoBehaviour
{
	private class RotationParam
	{
		public float angle;
		public bool immediately;
		public float rotationStrengh;
		public Action onEnd = () => { };
	}

	/// <summary>
	/// Used both as the spring strength of the rotation and as a 20 degree window within which a
	/// release keeps the current area.
	/// </summary>
	private const float ROTATION_STRENGTH = 20.0f;

	private SceneLobby lobbyScene;
	
	private LobbySceneType curSceneType = LobbySceneType.None;
	private Transform camPivot;
	private Transform camTF;
	/// <summary>
	/// targetAngle is where the running RotateCam coroutine is heading and curAngle is the yaw it
	/// has applied so far; after Init only RotateCam advances curAngle.
	/// </summary>
	private float targetAngle = 0;
	private float curAngle = 0;

	private List<Vector3> sceneDirList;
	private List<Transform> sceneCenterList;
	private int curSceneIndex;
	private List<LobbySceneMgrBase> lobbySceneMgrList;
	
	private float pressDownTime;

	public void Init(SceneLobby _lobbyScene, LobbySceneType lobbySceneType)
	{
		lobbyScene = _lobbyScene;
		
		InitSceneCenters(lobbyScene);
		InitLobbySceneMgrList();

		// The camera transforms must be found before RotateToScene, which reads camPivot.forward
		// and camTF.position; setting targetAngle to curAngle starts with no pending rotation.
		camPivot = transform.Find("CamPivot");
		camTF = camPivot.Find("Cam");
		curAngle = camPivot.localEulerAngles.y;
		targetAngle = curAngle;

		SetSceneDirList(sceneCenterList);

		InitListeners();

		RotateToScene(lobbySceneType, true);
		ChangeScene(lobbySceneType);
	}

	public void RotateToScene(LobbySceneType _sceneType, bool _immediately)
	{
		int nextSceneIdx = (int)_sceneType;

		float nextAngle = GetAngleForLookingAtScene(nextSceneIdx);
		Rotate(nextAngle, _immediately);
	}
	
	public void ChangeScene(LobbySceneType _sceneType)
	{
		if (curSceneType == _sceneType)
		{
			return;
		}
		
		SetActive(_sceneType);
		curSceneType = _sceneType;
		curSceneIndex = (int)curSceneType;
		
		G.ED.DispatchEvent(EventCreator.ChangeLobbyScene(curSceneType));
	}
	
	public void OnDrag(Vector2 _delta)
	{
		StopCoroutine("RotateCam");

		// Each drag adds 0.2 degrees of yaw per unit of horizontal delta to the target, not to the
		// current angle. A drag of 50 adds 10 degrees even while the camera is still catching up
		// from earlier drags.
		float tempAngle = _delta.x * 0.2f;

		RotationParam param = new RotationParam();
		param.angle = targetAngle + tempAngle;
		param.immediately = false;
		param.rotationStrengh = ROTATION_STRENGTH;
		StartCoroutine("RotateCam", param);
	}

	public void OnPress(bool _isDown)
	{
		if (_isDown)
		{
			pressDownTime = Time.time;
			
			// Picks the area whose direction makes the smallest angle with the pivot's forward; on
			// a tie the lower index wins, because only a strictly smaller angle replaces it.
			int newSceneIndex = 0;	
			float minAngle = Vector3.Angle(camPivot.forward, sceneDirList[newSceneIndex]);
			for (int i = 0; i < sceneDirList.Count; ++i)
			{
				float angle = Vector3.Angle(camPivot.forward, sceneDirList[i]);
				if (angle < minAngle)
				{
					newSceneIndex = i;
					minAngle = angle;
				}
			}
			curSceneIndex = newSceneIndex;

			ShowAllSceneModel();
		}
		else
		{
			float centerAngle = Vector3.Angle(camPivot.forward, sceneDirList[curSceneIndex]);
			
			int nextSceneIndex = 0;
			
			// Within 20 degrees of the nearest area the camera settles back on it. Beyond that it
			// goes to the next area if the camera is right of that area's center, otherwise to the
			// previous one.
			if (Math.Abs(centerAngle) < ROTATION_STRENGTH)
			{
				nextSceneIndex = curSceneIndex;
			}
			else if (IsCamRightOfScene(curSceneIndex))
			{
				nextSceneIndex = GetNextSceneIndex();
			}
			else
			{
				nextSceneIndex = GetPrevSceneIndex();
			}

			LobbySceneType nextSceneType = (LobbySceneType)nextSceneIndex;
			// The rotation sound plays only for a quick press under half a second that lands on a
			// different area.
			if (Time.time - pressDownTime < 0.5f && curSceneType != nextSceneType)
			{
				G.DispatchEvent(EventCreator.PlaySfxUI(SoundType.LobbyRotation));
			}
			
			RotateToScene(nextSceneType, false);
			ChangeScene(nextSceneType);
			
			ShowSceneDummyModelExceptCurScene();
		}
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Alpha1))
		{
			Time.timeScale = 0.3f;
		}
		if (Input.GetKeyDown(KeyCode.Alpha2))
		{
			Time.timeScale = 1;
		}
	}

	private void InitSceneCenters(SceneLobby _lobbyScene)
	{
		sceneCenterList = new List<Transform>();
		sceneCenterList.Add(_lobbyScene.HomeMgr.GetCenter());
		sceneCenterList.Add(_lobbyScene.StageMgr.GetCenter());
		sceneCenterList.Add(_lobbyScene.CrazyMgr.GetCenter());
		sceneCenterList.Add(_lobbyScene.RaceMgr.GetCenter());
	}

	private void InitLobbySceneMgrList()
	{
		lobbySceneMgrList = new List<LobbySceneMgrBase>();
		lobbySceneMgrList.Add(lobbyScene.HomeMgr);
		lobbySceneMgrList.Add(lobbyScene.StageMgr);
		lobbySceneMgrList.Add(lobbyScene.CrazyMgr);
		lobbySceneMgrList.Add(lobbyScene.RaceMgr);
		lobbySceneMgrList.Add(lobbyScene.CommonMgr);
	}

	private void ShowAllSceneModel()
	{
		for (int i = 0; i < lobbySceneMgrList.Count; ++i)
		{
			lobbySceneMgrList[i].ShowModel(false);
		}
	}

	private void ShowSceneDummyModelExceptCurScene()
	{
		for (int i = 0; i < lobbySceneMgrList.Count; ++i)
		{
			lobbySceneMgrList[i].ShowModel(true);
		}

		// Every manager is shown with the dummy flag set, then the current area is shown again
		// without it.
		lobbySceneMgrList[(int) curSceneType].ShowModel(false);
	}

	private int GetPrevSceneIndex()
	{
		int prevSceneIndex = curSceneIndex - 1;
		if (prevSceneIndex < 0)
		{
			// The index wraps around: from index 0 the previous area is the last one.
			prevSceneIndex = sceneDirList.Count - 1;
		}

		return prevSceneIndex;
	}

	private int GetNextSceneIndex()
	{
		int nextSceneIndex = curSceneIndex + 1;
		if (nextSceneIndex >= sceneDirList.Count)
		{
			nextSceneIndex = 0;
		}
		return nextSceneIndex;
	}
	
	void OnDestroy()
	{
		RemoveListeners();
	}

	private void InitListeners()
	{
		G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CLICK_LOBBY_NAVIGATION, OnClick_LobbyNav);
		G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CLICK_PREV_LOBBY_SCENE, OnClick_PrevLobbyScene);
		G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CLICK_NEXT_LOBBY_SCENE, OnClick_NextLobbyScene);
		G.ED.AddEventListener<EUIEvent>(SolvonorEventType.END_OPENING_WHOLE_POPUP, OnEndOpeningWholePopup);
		G.ED.AddEventListener<EUIEvent>(SolvonorEventType.START_CLOSING_WHOLE_POPUP, OnStartClosingWholePopup);
	}

	private void RemoveListeners()
	{
		if (G.ED != null)
		{
			G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CLICK_LOBBY_NAVIGATION, OnClick_LobbyNav);
			G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CLICK_PREV_LOBBY_SCENE, OnClick_PrevLobbyScene);
			G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CLICK_NEXT_LOBBY_SCENE, OnClick_NextLobbyScene);
			G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.END_OPENING_WHOLE_POPUP, OnEndOpeningWholePopup);
			G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.START_CLOSING_WHOLE_POPUP, OnStartClosingWholePopup);
		}
	}

	private void SetActive(LobbySceneType _sceneType)
	{
		for (int i = 0; i < lobbySceneMgrList.Count; ++i)
		{
			lobbySceneMgrList[i].SetActive(false);
		}
		
		// The chosen area's manager is switched on, and for any of the four areas the common
		// manager at index 4 is switched on too.
		lobbySceneMgrList[(int) _sceneType].SetActive(true);

		switch (_sceneType)
		{
			case LobbySceneType.Home:
			case LobbySceneType.Stage:
			case LobbySceneType.Crazy:
			case LobbySceneType.Race:
				lobbySceneMgrList[4].SetActive(true);
				break;
		}
	}
	
	private bool IsCamRightOfScene(int _sceneIdx)
	{
		Transform sceneCenter = sceneCenterList[_sceneIdx].transform;
		// The camera counts as right of the area when its position, in the area center's local
		// space, has positive x.
		var localPos = sceneCenter.InverseTransformPoint(camTF.position);
		return 0 < localPos.x;
	}

	private IEnumerator RotateCam(RotationParam _param)
	{
		targetAngle = _param.angle;

		while (true)
		{
			// Exact equality ends the loop, which is why nextAngle snaps to the target once within
			// 0.01 degrees; without the snap the spring could close in without ever matching.
			if (curAngle == targetAngle)
			{
				_param.onEnd();
				break;
			}


			float nextAngle = 0;
			if (_param.immediately)
			{
				nextAngle = targetAngle;
			}
			else
			{
				nextAngle = NGUIMath.SpringLerp(curAngle, targetAngle, _param.rotationStrengh, Time.deltaTime);
			}
			

			if (Mathf.Abs(targetAngle - nextAngle) < 0.01f)
			{
				nextAngle = targetAngle;
			}
			camPivot.eulerAngles = new Vector3(0, nextAngle, 0);

			float deltaAngle = nextAngle - curAngle;

			curAngle += deltaAngle;

			yield return null;
		}
	}

	private float GetAngleForLookingAtScene(int _sceneIdx)
	{
		// Adds to the current yaw the unsigned angle to the area direction, negated when the
		// camera is left of the area center. Example: curAngle 90 and a 30 degree gap with the
		// camera on the right give 120.
		float curAngle = Vector3.Angle(camPivot.forward, sceneDirList[_sceneIdx]);
		if (!IsCamRightOfScene(_sceneIdx))
		{
			curAngle *= -1;
		}
		return this.curAngle + curAngle;
	}
	
	private void RotateToSceneByNav(int _targetSceneIdx, bool _toRight)
	{
		G.DispatchEvent(EventCreator.PlaySfxUI(SoundType.LobbyRotation));
		
		// Because the first RotateCam is started as immediate, its first step runs at once and
		// snaps the pivot 15 degrees past the target. The second angle is then measured from
		// there, so the spring covers just those 15 degrees.
		float halfwayAngle = GetAngleForLookingAtScene(_targetSceneIdx);
		if (_toRight)
		{
			halfwayAngle += 15;
		}
		else
		{
			halfwayAngle -= 15;
		}
		Rotate(halfwayAngle, true);

		float angle = GetAngleForLookingAtScene(_targetSceneIdx);
		Rotate(angle, false);

		ChangeScene((LobbySceneType) _targetSceneIdx);
	}

	private void Rotate(float _targetAngle, bool _immediately)
	{
		StopCoroutine("RotateCam");

		RotationParam param = new RotationParam();
		param.angle = _targetAngle;
		param.immediately = _immediately;
		param.rotationStrengh = ROTATION_STRENGTH;

		StartCoroutine("RotateCam", param);
	}

	private void SetSceneDirList(List<Transform> _sceneCenterList)
	{
		sceneDirList = new List<Vector3>();

		foreach (Transform sceneCenter in _sceneCenterList)
		{
			// This is the direction from the area center toward the world origin, flattened onto
			// the horizontal plane; Vector3.Angle does not need it renormalized after y is zeroed.
			Vector3 v = -1 * sceneCenter.position.normalized;
			v.y = 0;
			sceneDirList.Add(v);
		}
	}

	private void OnClick_LobbyNav(EUIEvent _e)
	{
		LobbySceneType targetSceneType = _e.lobbySceneType;
		if (curSceneType == targetSceneType)
		{
			return;
		}

		int targetSceneIdx = (int) targetSceneType;
		// The direction comes from the index difference: Stage (1) to Race (3) gives 2, so toRight
		// is true.
		bool toRight = 0 < targetSceneIdx - (int)curSceneType;
		RotateToSceneByNav(targetSceneIdx, toRight);
	}

	private void OnClick_PrevLobbyScene(EUIEvent _e)
	{
		RotateToSceneByNav(GetPrevSceneIndex(), false);
	}

	private void OnClick_NextLobbyScene(EUIEvent _e)
	{
		RotateToSceneByNav(GetNextSceneIndex(), true);
	}

	private void OnEndOpeningWholePopup(EUIEvent _e)
	{
		// While a full-screen popup is open, every manager is switched off and its models are
		// hidden; closing the popup switches back on only the current area's managers.
		for (int i = 0; i < lobbySceneMgrList.Count; ++i)
		{
			lobbySceneMgrList[i].SetActive(false);
			lobbySceneMgrList[i].HideAllModel();
		}
	}

	private void OnStartClosingWholePopup(EUIEvent _e)
	{
		SetActive(curSceneType);
	}

	private void OnClick_CrazyWorldClose(EUIEvent _e)
	{
		ChangeScene(LobbySceneType.Crazy);
	}
}
