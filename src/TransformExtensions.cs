/*
 * Extension helpers for Unity transforms and game objects. They cover component lookups through
 * the owning GameObject, listing the states of an Animation component, estimating a center point
 * from a collider, and setters that change one axis of rotation, position or scale. Each axis
 * setter reads the current value, changes one component and assigns the whole value back.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Transform类扩展
/// </summary>
public static class TransformExtensions
{
    /// <summary>
    /// 判断gameObject是否有指定组件.
    /// </summary>
    /// <returns><c>true</c>, if has was gotten, <c>false</c> otherwise.</returns>
    /// <typeparam name="T">The 1st type parameter.</typeparam>
    public static bool Has<T>(this Transform _tf) where T : Component
    {
        return _tf.gameObject.GetComponent<T>() != null;
    }

    /// <summary>
    /// 获取相应的Component.
    /// </summary>
    /// <returns>The was gotten.</returns>
    /// <typeparam name="T">The 1st type parameter.</typeparam>
    public static T Get<T>(this Transform _tf) where T : Component
    {
        return _tf.gameObject.GetComponent<T>();
    }

    /// <summary>
    /// 获取所有相应Component.
    /// </summary>
    /// <returns>The all.</returns>
    /// <param name="_tf">Tf.</param>
    /// <typeparam name="T">The 1st type parameter.</typeparam>
    public static T[] GetAll<T>(this Transform _tf) where T : Component
    {
        return _tf.gameObject.GetComponents<T>();
    }

    public static T GetOrAddComponent<T>(this GameObject _tf) where T : Component
    {
        // This extends GameObject despite the parameter name, and on a GameObject, gameObject
        // returns the object itself. A component is added only when none of type T exists, so
        // repeated calls return the same one.
        var component = _tf.gameObject.GetComponent<T>();

        if (component == null)
        {
            component = _tf.gameObject.AddComponent<T>();
        }

        return component;
    }

    public static List<string> GetAnimationNames(this Transform _tf)
    {
        var animation = _tf.GetComponent<Animation>();

        List<string> lists = new List<string>();

        // With no Animation component the list is empty rather than null.
        if (animation == null)
        {
            return lists;
        }

        // Enumerating an Animation yields its AnimationState entries, one per clip.
        foreach (object item in animation)
        {
            lists.Add((item as AnimationState).name);
        }

        return lists;
    }

    /// <summary>
    /// Get the positon of the center of the transform.
    /// </summary>
    /// <returns>position.</returns>
    /// <param name="tf">Tf.</param>
    public static Vector3 GetCenterPosition(this Transform _tf)
    {
        // A SphereCollider is checked before a BoxCollider, so with both present the sphere's
        // center wins; with neither, the plain position is returned.
        var com = _tf.GetComponent<SphereCollider>();

        if (com != null)
        {
            // The collider's local center offset is added to the world position as is, without the
            // transform's rotation or scale; for example position (1,0,0) and center (0,0.5,0)
            // give (1,0.5,0).
            return _tf.position + com.center;
        }

        var com2 = _tf.GetComponent<BoxCollider>();
        if (com2 != null)
        {
            return _tf.position + com2.center;
        }

        return _tf.position;
    }

    public static void SetRotationX(this Transform _tf, float _n)
    {
        // The other two angles are read back from eulerAngles, which Unity reports in the 0 to 360
        // range. These may decompose differently from the angles last set, for example after a
        // pitch beyond 90 degrees.
        _tf.rotation = Quaternion.Euler(_n, _tf.rotation.eulerAngles.y, _tf.rotation.eulerAngles.z);
    }

    public static void SetRotationY(this Transform _tf, float _n)
    {
        _tf.rotation = Quaternion.Euler(_tf.rotation.eulerAngles.x, _n, _tf.rotation.eulerAngles.z);
    }

    public static void SetRotationZ(this Transform _tf, float _n)
    {
        _tf.rotation = Quaternion.Euler(_tf.rotation.eulerAngles.x, _tf.rotation.eulerAngles.y, _n);
    }

    public static void SetPositionX(this Transform _tf, float _n)
    {
        // position returns a copy of a Vector3 struct, so the change only takes effect when the
        // whole vector is assigned back.
        var pos = _tf.position;
        pos.x = _n;
        _tf.position = pos;
    }

    public static void SetPositionY(this Transform _tf, float _n)
    {
        var pos = _tf.position;
        pos.y = _n;
        _tf.position = pos;
    }

    public static void SetPositionZ(this Transform _tf, float _n)
    {
        var pos = _tf.position;
        pos.z = _n;
        _tf.position = pos;
    }

    public static void AddPositionX(this Transform _tf, float _n)
    {
        var pos = _tf.position;
        // Adds to the current world value, so repeated calls accumulate; for example x 2 with _n
        // 0.5 gives 2.5.
        pos.x += _n;
        _tf.position = pos;
    }


    public static void AddPositionY(this Transform _tf, float _n)
    {
        var pos = _tf.position;
        pos.y += _n;
        _tf.position = pos;
    }

    public static void AddPositionZ(this Transform _tf, float _n)
    {
        var pos = _tf.position;
        pos.z += _n;
        _tf.position = pos;
    }





    public static void SetLocalPositionX(this Transform _tf, float _n)
    {
        // Same copy, change and assign pattern, but on localPosition, which is relative to the
        // parent.
        var pos = _tf.localPosition;
        pos.x = _n;
        _tf.localPosition = pos;
    }

    public static void SetLocalPositionY(this Transform _tf, float _n)
    {
        var pos = _tf.localPosition;
        pos.y = _n;
        _tf.localPosition = pos;
    }

    public static void SetLocalPositionZ(this Transform _tf, float _n)
    {
        var pos = _tf.localPosition;
        pos.z = _n;
        _tf.localPosition = pos;
    }

    public static void AddLocalPositionX(this Transform _tf, float _n)
    {
        var pos = _tf.localPosition;
        pos.x += _n;
        _tf.localPosition = pos;
    }


    public static void AddLocalPositionY(this Transform _tf, float _n)
    {
        var pos = _tf.localPosition;
        pos.y += _n;
        _tf.localPosition = pos;
    }

    public static void AddLocalPositionZ(this Transform _tf, float _n)
    {
        var pos = _tf.localPosition;
        pos.z += _n;
        _tf.localPosition = pos;
    }

    public static void SetLocalScaleX(this Transform _tf, float _n)
    {
        var scale = _tf.localScale;
        scale.x = _n;
        _tf.localScale = scale;
    }

    public static void SetLocalScaleY(this Transform _tf, float _n)
    {
        var scale = _tf.localScale;
        scale.y = _n;
        _tf.localScale = scale;
    }

    public static void SetLocalScaleZ(this Transform _tf, float _n)
    {
        var scale = _tf.localScale;
        scale.z = _n;
        _tf.localScale = scale;
    }

    public static void AddLocalScaleX(this Transform _tf, float _n)
    {
        var scale = _tf.localScale;
        // A negative _n can pass through zero and mirror the axis; for example x 1 with _n -1.5
        // gives -0.5.
        scale.x += _n;
        _tf.localScale = scale;
    }

    public static void AddLocalScaleY(this Transform _tf, float _n)
    {
        var scale = _tf.localScale;
        scale.y += _n;
        _tf.localScale = scale;
    }

    public static void AddLocalScaleZ(this Transform _tf, float _n)
    {
        var scale = _tf.localScale;
        scale.z += _n;
        _tf.localScale = scale;
    }
}
