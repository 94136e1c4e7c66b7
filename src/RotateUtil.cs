/*
 * Rotates a transform around the vertical axis, driven by a coroutine on one GameObject that is
 * created on first use. Each Rotate call reads the target's local yaw, cancels any rotation in
 * progress and starts a new one toward the current angle plus the delta. The coroutine either
 * jumps straight to the target or eases toward it with a spring lerp each frame. It snaps once
 * within 0.01 degrees and then calls onEnd. All calls share the one instance, so only one rotation
 * runs at a time.
 */
using System.Collections;
using UnityEngine;

public class RotateUtil : MonoBehaviour
{
    private static RotateUtil instance = null;

    private Transform target;
    private float targetAngle;
    private float curAngle;

    private class RotationParam
    {
        public float angle;
        public bool immediately;
        public float rotationStrengh;
        public System.Action onEnd = () => { };
    }

    public static void Rotate(Transform _target, float _deltaAngle, float _strengh, System.Action _onEnd, bool _immediately)
    {
        if (null == instance)
        {
            instance = new GameObject().AddComponent<RotateUtil>();
            instance.name = "RotateUtil";
        }

        instance.curAngle = _target.localEulerAngles.y;
        instance.target = _target;
        // Stopping by name matches the string-based start below, so a new call cancels the earlier
        // rotation and that rotation's onEnd never runs.
        instance.StopCoroutine("Rotate_Coroutine");

        RotationParam param = new RotationParam();
        // The target isn't wrapped. For example, yaw 350 plus 20 gives 370, which displays as 10.
        param.angle = instance.curAngle + _deltaAngle;
        param.immediately = _immediately;
        param.rotationStrengh = _strengh;
        param.onEnd = _onEnd;

        instance.StartCoroutine("Rotate_Coroutine", param);
    }

    private IEnumerator Rotate_Coroutine(RotationParam _param)
    {
        targetAngle = _param.angle;

        while (true)
        {

            // Exact equality is reachable because the snap below sets the angle to the target
            // exactly.
            if (curAngle == targetAngle)
            {
                _param.onEnd();
                break;
            }

            float _nextAngle = 0f;

            if (_param.immediately)
            {
                _nextAngle = targetAngle;
            }
            else
            {
                _nextAngle = NGUIMath.SpringLerp(curAngle, targetAngle, _param.rotationStrengh, Time.deltaTime);
            }

            if (Mathf.Abs(targetAngle - _nextAngle) < 0.01f)
            {
                _nextAngle = targetAngle;
            }

            // Writes the world rotation with x and z set to zero.
            target.eulerAngles = new Vector3(0f, _nextAngle, 0f);

            float _deltaAngle = _nextAngle - curAngle;
            // curAngle follows the values written here rather than reading them back, so the 0 to
            // 360 range of eulerAngles can't keep it from reaching an unwrapped target like 370.
            curAngle += _deltaAngle;

            yield return null;
        }
    }
}
