/*
 * Plays the door's start animation and then, on fixed Invoke delays, its ShowIn clip and a
 * separate sync animation taken from another transform. After the sync starts, SyncPosition copies
 * the car and pet anchor poses of that rig onto real objects. Regist_StartAnim must run before
 * PlayAnimation_Start, because it supplies the sync animation and the anchors; it also hides the
 * door until the start.
 */
using UnityEngine;

/// <summary>
/// CubiDoor Class
/// Animation 제어 관련 역할 담당
/// </summary>
public class CubiDoor : MonoBehaviour
{
    [SerializeField] Animation animStart = null;
    [SerializeField] Animation animModel = null;
    [SerializeField] GameObject sfxFallPuff = null;

    // 보스 차량 연출과 강제 싱크가 이루어지도록 한다 (강제 싱크는 연출력 강화 위하함이다)
    [SerializeField] float syncAnimSpeed = 1.0f;
    [SerializeField] float showInDelay = 3.8f;       // Animation_Active의 ShowIn 시간과 매칭되어야 함. 그걸 싱크 환경에서 다시 재생하면 반복적으로 나옴
    /// <summary>
    /// Seconds from PlayAnimation_Start to PlayAnimation_Sync; exposed through delay.
    /// </summary>
    [SerializeField] float syncDelay = 4.3f;
    public float delay { get { return syncDelay; } }

    Animation animSync = null;
    Transform car = null;
    Transform pet = null;
    bool syncStarted = false;
    /// <summary>
    /// Becomes true at PlayAnimation_Sync, and nothing here resets it.
    /// </summary>
    public bool sync { get { return syncStarted; } }

    public void Regist_StartAnim(Transform _tf)
    {
        animSync = _tf.GetComponent<Animation>();
        // Child names looked up on the registered rig; SyncPosition reads these two anchors.
        car = _tf.Find("P_Car");
        pet = _tf.Find("P_Pet");

        NGUITools.SetActive(gameObject, false);
    }

    public void PlayAnimation_Start()
    {
        NGUITools.SetActive(gameObject, true);
        NGUITools.SetActive(sfxFallPuff, true);

        animStart.Play();
        // Both methods are invoked by name, so renaming either one breaks the timing without a
        // compile error.
        Invoke("PlayAnimation_ShowIn", showInDelay);
        Invoke("PlayAnimation_Sync", syncDelay);
    }

    public void PlayAnimation_ShowIn()
    {
        animModel.Play("ShowIn");
    }

    public void PlayAnimation_Sync()
    {
        syncStarted = true;
        animSync.SetSpeed(syncAnimSpeed);
        animSync.Play();
    }

    public void SyncPosition(Transform _car, Transform _pet)
    {
        _car.position = car.position;
        _car.rotation = car.rotation;

        // The car pose is always copied; the pet pose only when a pet is passed.
        if (_pet != null)
        {
            _pet.position = pet.position;
            _pet.rotation = pet.rotation;
        }
    }

    public void PlayAnimation_Wait()
    {
        animModel.Play("Wait");
    }

    public void PlayAnimation_Finish()
    {
        animModel.Play("Finish");
    }

    public void PlayAnimation_Slot()
    {
        animModel.Play("Slot");
    }

    public void PlayAnimation_ShowOut()
    {
        animModel.Play("ShowOut");
    }
}
