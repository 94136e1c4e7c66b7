/*
 * Owns the player's car model on the stage map. Create makes a single host object, which places
 * the model at a path position, parents a tail transform to the model, and adds the mover and fall
 * components that Move and Fall forward to. When the selected car changes on the UI, it loads that
 * car's asset bundle, builds a new model in the old one's place, hands the new model to the mover,
 * the fall component and the tail, and then destroys the old model. Each new model is announced
 * with a lobby character-created event.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CharacterOnStageMap : MonoBehaviour
{
	GameObject character;
	Transform tail;
    StageMapCharacterMover mover;
	CharacterFall fall;
    string currentCarBundleName;
	
	public static CharacterOnStageMap Create (Transform _stageMap, int _curPathOrder, List<Vector3> _allPathPosList)
	{
		// DestroyImmediate removes the earlier host within this call, so only the new object
		// carries the name afterwards.
		GameObject prev = GameObject.Find("CharacterOnStageMap");
		if (null != prev) {
			GameObject.DestroyImmediate(prev);
		}
	
		CharacterOnStageMap characterOnStageMap = new GameObject().AddComponent<CharacterOnStageMap>();
		characterOnStageMap.name = "CharacterOnStageMap";
		characterOnStageMap.Init(_stageMap, _curPathOrder, _allPathPosList);
		return characterOnStageMap;
	}
	
	public void Move (List<int> _targetPathOrderList,
	                  List<Vector3> _targetPathPosList,
	                  bool _immediately,
	                  float _duration,
	                  Action<int> _onArriveAtPath,
	                  Action _onMoveEnd)
	{
		mover.Move(_targetPathOrderList, 
		           _targetPathPosList, 
		           _immediately, 
		           _duration, 
		           _onArriveAtPath, 
		           _onMoveEnd);
	}

	public Transform GetTail ()
	{
		return tail;
	}

	public Transform GetCharacter ()
	{
		return character.transform;
	}

	public void Show ()
	{
		character.SetActive(true);
	}

	public void Hide ()
	{
		character.SetActive(false);
	}

	public void Fall (Vector3 _from, Vector3 _to, float _duration, Action _onEnd)
	{
		fall.Fall(_from, _to, _duration, _onEnd);
	}

	void Start ()
	{
		G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CHANGE_MY_SOLVONOR_ON_UI, OnChangeMyCharacterOnUI);
	}

	void OnDestroy ()
	{
        if (G.ED != null) {
		    G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CHANGE_MY_SOLVONOR_ON_UI, OnChangeMyCharacterOnUI);
        }
		// The model and the tail are not children of this object, so they are destroyed here along
		// with it.
		if (null != character) {
			Destroy(character);
		}
		if (null != tail) {
			Destroy(tail.gameObject);
		}
	}
    
	void Init (Transform stageMap, int curPathOrder, List<Vector3> allPathPosList)
	{
		fall = gameObject.AddComponent<CharacterFall>();
        mover = gameObject.AddComponent<StageMapCharacterMover>();
		// The tail is its own object. CreateCharacter parents it to the model.
		tail = new GameObject().transform;
		tail.name = "Tail";
        
        currentCarBundleName = AssetBundleSettings.instance.GetCarBundleName(G.ME.car.mid);
        // Called directly with success set to true, and the model is built from the bundle name
        // fetched above.
        Init_OnLoadedCharacter(true, stageMap, curPathOrder, allPathPosList);
    }
    
	void Init_OnLoadedCharacter (bool success, Transform stageMap, int curPathOrder, List<Vector3> allPathPosList)
    {
        if (false == success) {
            return;
        }

		// Path orders start at 1, so order 1 places the model at allPathPosList[0].
		CreateCharacter(stageMap, allPathPosList[curPathOrder-1], Quaternion.identity);
        mover.Init(character.transform, curPathOrder, allPathPosList);

		// Set after CreateCharacter has parented the tail, so this is an offset of 0.5 along the
		// model's local z.
		tail.localPosition = new Vector3(0f, 0f, 0.5f);
        
        SendCharacterCreationEvent();
    }

	void InitUnityShadowProjector(Transform _parent)
	{
		GameObject shadowProjectorObject = ResourceAssetService.CreateGameObject(_parent, "Game/SolvonorShadowProjector");
		shadowProjectorObject.transform.localPosition = Vector3.zero;
		shadowProjectorObject.transform.localScale = Vector3.one;

		UnityEngine.Projector projector = shadowProjectorObject.GetComponent<Projector>();
		// Sets the projected shadow's half-size to 0.45.
		projector.orthographicSize = 0.45f;
	}
	
	void SendCharacterCreationEvent ()
	{
		G.DispatchEvent(EventCreator.CreateLobbySolvonor(LobbySceneType.Stage, character));
	}

	void OnChangeMyCharacterOnUI (EUIEvent _e)
	{
        GameObject oldCharacter = character;
        currentCarBundleName = AssetBundleSettings.instance.GetCarBundleName(G.ME.car.mid);
        SingletonMB<AssetBundleManager>.instance.LoadBundle(
            currentCarBundleName,
            (AssetBundle _bundle) => {
                // Drops a load that failed or that no longer matches the latest selection, for
                // example when the car is changed again before an earlier bundle arrives.
                if (null == _bundle || _bundle.name != currentCarBundleName) {
                    return;
                }
		        // The new model takes the old one's parent, world position and rotation.
		        // CreateCharacter also moves the tail onto it before the old model is destroyed
		        // below, so the tail survives.
		        CreateCharacter(oldCharacter.transform.parent, oldCharacter.transform.position, oldCharacter.transform.rotation);
	            mover.ChangeCharacter(character.transform);
		        G.ED.DispatchEvent(EventCreator.ChangeMySolvonorOnStageMap(this));
		        Destroy(oldCharacter);
                SendCharacterCreationEvent();
            }
        );
	}

	void CreateCharacter (Transform _parent, Vector3 _pos, Quaternion _rot)
	{
        // Created without a parent and parented afterwards, so _pos is applied as a world
        // position.
        character = ResourceAssetService.CreateGameObject(null,
                                                 	  	   PrefabUtil.GetCarModel(G.ME.car.mid, TYPE_CP_MODEL.lobby),
                                                           AssetBundleSettings.instance.GetCarBundleName(G.ME.car.mid));
		character.transform.parent = _parent;
		character.transform.position = _pos;
		character.transform.rotation = _rot;
		character.transform.localScale = SceneLobby.CHARACTER_SCALE;
		InitUnityShadowProjector(character.transform);

		// Any BoxCollider on the model is removed in the same frame.
		BoxCollider bc = character.GetComponent<BoxCollider>();
	    if (null != bc) {
		    GameObject.DestroyImmediate(bc);
        }
		
		fall.SetCharacter(character);
        tail.parent = character.transform;
	}
}
