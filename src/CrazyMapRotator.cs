/*
 * Turns the crazy map's "RotationCenter" so that a chosen sign lines up with a fixed reference
 * direction. Create makes one instance under the map. Init collects the first child of each group
 * under the rotation center as the sign list, takes the flat direction from the center to sign 3
 * as the reference, and immediately turns toward sign 1. Rotate computes a signed angle on the XZ
 * plane and passes it to RotateUtil.
 */
using System;
using UnityEngine;

public class CrazyMapRotator : MonoBehaviour
{

    private const float ROTATION_STRENGTH = 15f;//回転の強さ
    private static CrazyMapRotator instance = null;
    private Vector3 baseDir = Vector3.zero;
    private Transform rotationCenter;
    //すべてのチャプターのサインすうは同じであり、Listの順番によってすうは決める（1,2,3,4）
    private System.Collections.Generic.List<Transform> signList;

    public static CrazyMapRotator Create(Transform _crazyMap)
    {

        //生成
        if (null == instance)
        {
            var _obj = new GameObject();
            _obj.transform.parent = _crazyMap;
            _obj.transform.localPosition = Vector3.zero;
            _obj.name = "CrazyMapRotator";
            instance = _obj.AddComponent<CrazyMapRotator>();
            // Init runs only when the instance is first created; later calls return the existing
            // rotator unchanged.
            instance.Init(_crazyMap);
        }

        return instance;
    }
    
    //クレイジーIDから回転させる
    public void Rotate(int _crazyIndex, bool _immediately)
    {
        Rotate(_crazyIndex, _immediately, () => { });
    }

    //クレイジーIDから回転させる
    public void Rotate(int _crazyIndex, bool _immediately, Action _onEnd)
    {
        float _angle = GetDeltaAngleForLookingAtBlock(_crazyIndex);

        RotateUtil.Rotate(rotationCenter, _angle, ROTATION_STRENGTH, _onEnd, _immediately);
    }

    private void OnDestroy()
    {
        instance = null;
    }

    private void Init(Transform _crazyMap)
    {
        rotationCenter = _crazyMap.Find("RotationCenter");

        InitSignList(_crazyMap);

        //rotation
        baseDir = GetSignDir(3);

        // Sign indexes are 1-based; rotating to sign 1 here sets the starting view without
        // animation.
        Rotate(1, true);

    }

    private void InitSignList(Transform _crazyMap)
    {
        signList = new System.Collections.Generic.List<Transform>();

        for (int i = 0; i < rotationCenter.childCount; i++)
        {
            signList.Add(rotationCenter.GetChild(i).GetChild(0));
        }

    }
    
    private float GetDeltaAngleForLookingAtBlock(int _crazyIndex)
    {
        Vector3 _vec = GetSignDir(_crazyIndex);

        // Vector3.Angle gives 0 to 180 degrees, so the direction of turn comes from the cross
        // product: a negative y negates the angle. Sign 3 gives 0 while its direction still
        // matches baseDir.
        float _angle = Vector3.Angle(baseDir, _vec);

        bool _minus = (Vector3.Cross(_vec, baseDir).y < 0);
        if (_minus)
        {
            _angle *= -1;
        }

        return _angle;
    }

    private Vector3 GetSignDir(int _crazyIndex)
    {
        //移動目標ブロック
        Vector3 _vecBlock = signList[ConvertToIndex(_crazyIndex)].position;
        _vecBlock.y = 0;

        //平面移動に落とし込む ※Y軸変化すると傾けたときの見栄えが悪いため
        Vector3 _vecCenter = rotationCenter.position;
        _vecCenter.y = 0;

        // Normalizing makes the angle depend only on direction, not on how far the sign is from
        // the center.
        return (_vecBlock - _vecCenter).normalized;
    }

    private int ConvertToIndex(int _crazyIndex)
    {
        //クレイジーサインは1以降はじまるため、Listのインデックスはそのままでは使えない
        return (_crazyIndex - 1);
    }

    //回転終了時の処理
    private void OnRotationEnd()
    {
    }
}
