/*
 * Makes a pet model follow the stage map character, aiming for a point 0.5 units behind the body
 * toward its tail. Create first destroys an active object named PetOnStageMap, so one instance is
 * kept. A coroutine checks every 0.1 s and, when the pet is more than 0.01 away, sets petMover so
 * Update runs MovePet each frame. MovePet eases toward the target, snaps to the ground and turns
 * toward the body; once close it clears petMover and dispatches a move-end event. Fall pauses
 * tracking during a CharacterFall drop.
 */
using UnityEngine;
using System.Collections;

public class PetOnStageMap : MonoBehaviour
{
  /// <summary>
  /// Lerp factor per second: at 60 fps the pet covers about 4/60, roughly 6.7%, of the remaining
  /// gap each frame, so it slows as it nears the target.
  /// </summary>
  private float moveSpeed = 4.0f;
  /// <summary>
  /// Fraction of the remaining turn applied by Slerp each frame, not scaled by frame time.
  /// </summary>
  private float rotateSpeed = 0.16f;
  private const float heightOffset = 0.0f;
  private Vector3 offset;

  private Transform parent;
  private GameObject pet;
  private Transform carBody;
  private Transform carTail;

  private CharacterFall fall;

  /// <summary>
  /// Swapped between MovePet and a no-op; Update calls whatever is set.
  /// </summary>
  private System.Action petMover = () => { };
  /// <summary>
  /// Cleared during Fall so that MovePet returns early while CharacterFall moves the pet.
  /// </summary>
  private bool track = true;

  public static PetOnStageMap Create(Transform _stageMap, Transform _character, Transform _characterTail)
  {
    GameObject before = GameObject.Find("PetOnStageMap");
    if (null != before)
    {
      GameObject.DestroyImmediate(before);
    }

    PetOnStageMap petOnStageMap = new GameObject().AddComponent<PetOnStageMap>();
    petOnStageMap.name = "PetOnStageMap";
    petOnStageMap.Init(_stageMap, _character, _characterTail);

    return petOnStageMap;
  }

  public void Show()
  {
    pet.SetActive(true);
  }

  public void Hide()
  {
    pet.SetActive(false);
  }

  void Start()
  {
    G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CHANGE_MY_SOLVONOR_ON_STAGE_MAP, OnChangeMyCharacterOnStageMap);
    G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CHANGE_MY_PET_ON_UI, OnChangeMyPetOnUI);

    StartCoroutine(CheckTarget());
  }

  void OnDestroy()
  {
    if (G.ED != null)
    {
      G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CHANGE_MY_SOLVONOR_ON_STAGE_MAP, OnChangeMyCharacterOnStageMap);
      G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CHANGE_MY_PET_ON_UI, OnChangeMyPetOnUI);
    }

    Destroy(pet);
  }

  /// <summary>
  /// Arms MovePet when the pet is more than 0.01 from its target; it disarms only when carTail is
  /// null, since MovePet disarms itself on arrival.
  /// </summary>
  IEnumerator CheckTarget()
  {
    while (true)
    {
      if (null != carTail)
      {
        Vector3 target = CalcTargetPosition();
        Vector3 current = pet.transform.position - offset;

        if (0.01f < Vector3.Distance(target, current))
        {
          petMover = MovePet;
        }
      }
      else
      {
        petMover = () => { };
      }

      yield return new WaitForSeconds(0.1f);
    }
  }

  void MovePet()
  {
    if (!track)
    {
      return;
    }

    Vector3 target = CalcTargetPosition();
    Vector3 current = pet.transform.position - offset;

    if (Vector3.Distance(target, current) < 0.01f)
    {
      current = target;
      petMover = () => { };
      G.DispatchEvent(EventCreator.MoveEndPetOnStageMap());
      return;
    }

    // The position is eased first; y is then replaced by the ground hit from a 2-unit ray cast
    // down from 1 unit above the current point, and with no hit the eased y stays and no tilt is
    // applied.
    Vector3 pos = Vector3.Lerp(current, target, moveSpeed * Time.deltaTime);
    Quaternion normalRot = Quaternion.identity;

    RaycastHit hit;
    if (Physics.Raycast((current + Vector3.up), Vector3.down, out hit, 2.0f) && null != hit.collider)
    {
      normalRot = Quaternion.FromToRotation(Vector3.up, hit.normal);
      pos.y = hit.point.y;
    }

    Quaternion lookRot = Quaternion.LookRotation(carBody.position - pos);
    // Keeps the yaw and roll of the look direction, drops its pitch, and tilts it by the ground
    // normal.
    lookRot = normalRot * Quaternion.Euler(0, lookRot.eulerAngles.y, lookRot.eulerAngles.z);
    lookRot = Quaternion.Slerp(pet.transform.rotation, lookRot.ToQuaternion(COORDINATE_SYSTEM.toUnit5), rotateSpeed);

    pet.transform.position = pos + offset;
    pet.transform.rotation = lookRot;
  }

  void Update()
  {
    petMover();
  }

  private void Init(Transform _stageMap, Transform _character, Transform _characterTail)
  {
    parent = _stageMap;
    carBody = _character.transform;
    carTail = _characterTail;
    offset = Vector3.up * heightOffset;

    fall = gameObject.AddComponent<CharacterFall>();

    CreatePet();
  }

  /// <summary>
  /// Puts the pet 1.3 times the body-to-target distance from the body, 0.65 units instead of 0.5,
  /// so tracking then pulls it forward.
  /// </summary>
  public void Reset()
  {
    pet.transform.rotation = carBody.rotation;
    pet.transform.position = carBody.position - (carBody.position - CalcTargetPosition()) * 1.3f + offset;
  }

  /// <summary>
  /// Drops straight down at the follow point's x and z from _fromY to _toY; tracking resumes before
  /// _onEnd runs.
  /// </summary>
  public void Fall(float _fromY, float _toY, float _duration, System.Action _onEnd)
  {
    StopTrack();

    Vector3 targetPosition = CalcTargetPosition();

    Vector3 from = new Vector3(targetPosition.x, _fromY, targetPosition.z);
    Vector3 to = new Vector3(targetPosition.x, _toY, targetPosition.z);

    fall.Fall(from, to, _duration, () =>
    {
      StartTrack();
      _onEnd();
    });
  }

  private void StartTrack()
  {
    track = true;
  }

  private void StopTrack()
  {
    track = false;
  }

  /// <summary>
  /// The tail's height is flattened to the body's: body at the origin and tail at (0,3,-2) give
  /// (0,0,-0.5).
  /// </summary>
  private Vector3 CalcTargetPosition()
  {
    Vector3 tailPos = carTail.position;
    Vector3 bodyPos = carBody.position;
    tailPos.y = bodyPos.y;

    return bodyPos + (tailPos - bodyPos).normalized * 0.5f;

  }

  /// <summary>
  /// Only swaps the targets; the pet catches up on the next CheckTarget pass.
  /// </summary>
  private void OnChangeMyCharacterOnStageMap(EUIEvent _e)
  {
    carBody = _e.characterOnStageMap.GetCharacter();
    carTail = _e.characterOnStageMap.GetTail();
  }

  private void OnChangeMyPetOnUI(EUIEvent _e)
  {
    CreatePet();
  }

  private void CreatePet()
  {
    CreatePet_OnLoad(true);
  }

  /// <summary>
  /// Replaces any existing pet with the current pet model under the stage map, disables its
  /// BoxCollider, which also keeps it out of raycasts such as MovePet's ground check, places it as
  /// Reset does and announces it.
  /// </summary>
  private void CreatePet_OnLoad(bool success)
  {

    if (success == false)
    {
      return;
    }

    Destroy(pet);

    pet = ResourceAssetService.CreateGameObject(parent, PrefabUtil.GetPetModel(G.ME.pet.mid, TYPE_CP_MODEL.lobby), AssetBundleSettings.instance.GetPetBundleName(G.ME.pet.mid));

    pet.transform.localScale = SceneLobby.CHARACTER_SCALE;

    // fall must already exist here; Init adds it before calling CreatePet.
    fall.SetCharacter(pet);

    BoxCollider boxCol = pet.GetComponent<BoxCollider>();

    if (null != boxCol)
    {
      boxCol.enabled = false;
    }

    pet.transform.rotation = carBody.rotation;
    pet.transform.position = carBody.position - (carBody.position - CalcTargetPosition()) * 1.3f + offset;


    G.DispatchEvent(EventCreator.CreateLobbyPet(LobbySceneType.Stage, pet));
  }
}
