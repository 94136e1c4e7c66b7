/*
 * Moves the game camera so that its target sits at the center of the view. It sets the field of
 * view from the camera's distance to the target and supports a timed shake, a tweened focus move
 * and a boss intro zoom. A zoom-in tween or StartZoomIn(false) sets isReady, and the
 * distance-based FOV adjustment in normal play starts only after that. Update applies the shake,
 * and LateUpdate stops following while a shake runs so the two do not fight.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 게임 중 카메라의 이동을 담당하는 기능
/// </summary>
public class GameCamera : MonoBehaviour
{
    public Transform camTR;
    public float camFovOrg;
    public float camDistOrg;
    public float camDistRatio;
    public float camFovLow;
    public float camFovHigh;
    public float camLerp;
    public float camDistOrgRev;
    public float camLerpRev;

    [SerializeField]
    private CamShaker camShaker;

    private Camera cam;
    private Transform target;
    private TYPE_CAMERA_TARGET targetType;
    private Vector3 targetOffset = Vector3.zero;
    private float shakeIntensity = 0.07f;
    private float shakeTime;
    private float shakeTimeTotal;
    private bool shakeWithRotation;
    private Vector3 shakeOriginPos;  
    private Quaternion shakeOriginRot;
    private Sequence zoomInTween;
    private bool isReady;
    private Sequence focusTween;
    private float duration = 1.2f;
    private float elapsed = 0.0f;

    /// <summary>
    /// The zoom sequence animates the FOV to camFovOrg over 3 s, and its completion marks the
    /// camera ready.
    /// </summary>
    private void Start()
    {
        cam = GetComponent<Camera>();
        camTR = transform;

        zoomInTween = DOTween.Sequence().SetLoops(1, LoopType.Yoyo).OnComplete(OnZoomEnd);
                zoomInTween.Insert(0.0f, cam.DOFieldOfView(camFovOrg, 3f).SetEase(Ease.InOutSine));
    }

    public void SetFollowTarget(Transform _target, TYPE_CAMERA_TARGET _type = TYPE_CAMERA_TARGET.actor)
    {
        target = _target;
        targetType = _type;

        if (targetType == TYPE_CAMERA_TARGET.boss)
        {
            targetOffset = Vector3.up;
        }
    }

    /// <summary>
    /// Without a tween, the FOV jumps straight to camFovOrg and the camera is ready at once.
    /// </summary>
    public void StartZoomIn(bool _useTween = true)
    {
        if (_useTween)
        {
            zoomInTween.Play();
        }
        else
        {
            cam.fieldOfView = camFovOrg;
            isReady = true;
        }
    }

    private void OnZoomEnd()
    {
        isReady = true;
    }

    /// <summary>
    /// Records the current pose so the jitter in Update stays centered on it.
    /// </summary>
    public void Shake(float _duration, bool _withRotation)
    {
        shakeTime = _duration;
        shakeTimeTotal = _duration;
        shakeOriginPos = camTR.position;
        shakeOriginRot = camTR.rotation;
        shakeWithRotation = _withRotation;
    }

    public void PlayShakingUnaffectedly()
    {
        camShaker.Play();
    }

    public void StopShakingUnaffectedly()
    {
        camShaker.Stop();
    }

    public void FocusTo(Vector3 _pos, float _deltaY)
    {
        FocusTo(_pos, _deltaY, 0.3f, Ease.InOutSine, () => { });
    }

    public void FocusTo(Vector3 _pos, float _deltaY, float _duration, Ease _easeType, System.Action _onEnd)
    {
        if (null != focusTween)
        {
            focusTween.Pause();
            focusTween.Kill(false);
        }

        // Finds the world point at the viewport center at the same depth as _pos. Shifting the
        // camera by the difference brings _pos to the center of the screen.
        Vector3 screenPoint = cam.WorldToViewportPoint(new Vector3(_pos.x, _pos.y, cam.transform.position.z));
        Vector3 delta = _pos - cam.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, screenPoint.z));

        Vector3 camPos = camTR.position + delta;
        // A positive _deltaY pulls the camera back along its view direction.
        camPos += -1.0f * camTR.forward * _deltaY;

        focusTween = DOTween.Sequence().SetLoops(1, LoopType.Yoyo).OnComplete(() =>
        {
            _onEnd();
        });
        focusTween.Insert(0.0f, camTR.DOMove(camPos, _duration).SetEase(_easeType));
        focusTween.Play();
    }

    public void ResetSetting(GameCameraSetting _setting)
    {
        camFovOrg = _setting.fov;
        camFovLow = _setting.fovLow;
        camFovHigh = _setting.fovHigh;
        camDistOrg = _setting.dist;
        camDistOrgRev = _setting.distRev;
        camDistRatio = _setting.distRatio;
        camLerp = _setting.lerp;
        camLerpRev = _setting.lerpRev;
        // The FOV starts at the low value, so a later zoom-in moves it up to camFovOrg.
        cam.fieldOfView = _setting.fovLow;
    }

    private void Update()
    {
        // The first check catches a plain null reference. The second also catches a destroyed
        // Unity object.
        if (null == target || target == null)
        {
            return;
        }

        if (shakeTime > 0.0f)
        {
            // The amplitude falls off linearly. With intensity 0.07 and a 0.5 s shake, 0.25 s
            // remaining gives 0.035.
            float speed = shakeIntensity * shakeTime / shakeTimeTotal;
            shakeTime -= Game.deltaTime;
            camTR.position = shakeOriginPos + (Random.insideUnitSphere * speed);
            if (shakeWithRotation == true)
            {
                // Each quaternion component is offset by up to 0.2 times the current amplitude.
                camTR.rotation = new Quaternion(shakeOriginRot.x + Random.Range(-speed, speed) * 0.2f, shakeOriginRot.y + Random.Range(-speed, speed) * 0.2f, shakeOriginRot.z + Random.Range(-speed, speed) * 0.2f, shakeOriginRot.w + Random.Range(-speed, speed) * 0.2f);
            }
        }
    }

    /// <summary>
    /// Centers the camera on the boss every frame. The FOV eases from camFovOrg toward camFovLow
    /// over duration seconds, with the progress capped at 1.
    /// </summary>
    private void UpdateFovOnBossIntro()
    {
        Vector3 camTargetPos = target.position + targetOffset;
        Vector3 viewportPos = cam.WorldToViewportPoint(camTargetPos);
        Vector3 delta = camTargetPos - cam.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, viewportPos.z));
        Vector3 camPos = camTR.position + delta;
        camTR.position = camPos;

        // While the boss object is inactive, the camera keeps centering but the zoom does not
        // advance.
        if (!NGUITools.GetActive(target.gameObject))
        {
            return;
        }

        elapsed += Game.deltaTime;
        cam.fieldOfView = EasingUtil.QuadInOut((Mathf.Min(elapsed, duration) / duration), camFovOrg, (camFovLow - camFovOrg), 1.0f);
    }

    /// <summary>
    /// Centers the target in the viewport. While a tutorial is open or the game is not ready, the
    /// camera eases toward the target and adjusts its FOV. Otherwise it snaps to the target, and
    /// the FOV tracks distance only after the zoom-in has finished.
    /// </summary>
    private void LateUpdate()
    {
        if (null == target || target == null)
        {
            return;
        }

        if (shakeTime > 0.0f)
        {
            // Following is skipped during a shake, so the jitter around the recorded pose is not
            // overwritten.
            return;
        }

        Vector3 camTargetPos = target.position + targetOffset;
        Vector3 viewportPos = cam.WorldToViewportPoint(camTargetPos);

        Vector3 delta = camTargetPos - cam.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, viewportPos.z));

        Vector3 camPos = camTR.position + delta;

        if (targetType == TYPE_CAMERA_TARGET.boss)
        {
            UpdateFovOnBossIntro();
            return;
        }

        if (SingletonMB2<InGameTutorialControl>.instance.IsOpen() || !Game.isReady)
        {
            camTR.position = Vector3.Lerp(camTR.position, camPos, Game.deltaTime * 3.47f);

            float dist = Vector3.Distance(camTR.position, camTargetPos);

            // Target FOV = camFovOrg - (dist - camDistOrg) * camDistRatio, clamped to [camFovLow,
            // camFovHigh]. For example, FOV 60, dist 12, camDistOrg 10 and ratio 2 give 56.
            cam.fieldOfView = Mathf.Lerp(cam.fieldOfView, Mathf.Clamp(camFovOrg - (dist - camDistOrg) * camDistRatio,
                camFovLow, camFovHigh), Game.deltaTime * camLerp);
        }
        else
        {
            camTR.position = camPos;

            if (isReady)
            {
                float dist = Vector3.Distance(camTR.position, camTargetPos);

                // While paused, the reverse distance and lerp speed are used, so the FOV settles
                // toward a different framing.
                if (Game.isPaused || Game.carPaused)
                {
                    cam.fieldOfView = Mathf.Lerp(cam.fieldOfView, Mathf.Clamp(camFovOrg - (dist - camDistOrgRev) * camDistRatio,
                        camFovLow, camFovHigh), Game.deltaTime * camLerpRev);
                }
                else
                {
                    cam.fieldOfView = Mathf.Lerp(cam.fieldOfView, Mathf.Clamp(camFovOrg - (dist - camDistOrg) * camDistRatio,
                        camFovLow, camFovHigh), Game.deltaTime * camLerp);
                }
            }
        }
    }
}
