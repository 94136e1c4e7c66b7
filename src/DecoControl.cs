/*
 * Collects decoration objects and the shadow child of each one, and shows the collected shadows
 * only at high game quality. The setting is applied once by Init and again on every quality-change
 * event. Add does not apply it, so shadows added after Init keep their own state until the next
 * quality change.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class DecoControl : SingletonMB2<DecoControl>
{
    /// <summary>
    /// 100 is only the initial capacity; both lists grow past it.
    /// </summary>
    List<GameObject> decos = new List<GameObject>(100);
    List<GameObject> shadows = new List<GameObject>(100);

    public void Init()
    {
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CHANGE_GAME_QUALITY, OnChangeGameQuality);
        SetShadowActive(G.gameQuality);
    }

    public void Add(GameObject _deco)
    {
        decos.Add(_deco);

        GameObject shadow = FindShadow(_deco);
        if (null != shadow)
        {
            shadows.Add(shadow);
        }
    }

    void SetShadowActive(float _gameQuality)
    {
        // Exact float equality with the high-quality constant; any other value hides the shadows.
        bool enable = (_gameQuality == UserStorage.QUALITY_HIGH);

        int count = shadows.Count;
        for (int i = 0; i < count; i++)
        {
            shadows[i].SetActive(enable);
        }
    }

    /// <summary>
    /// Returns the first direct child tagged objectShadow, or null; grandchildren are not searched,
    /// and at most one shadow is kept per decoration.
    /// </summary>
    GameObject FindShadow(GameObject _deco)
    {
        GameObject retVal = null;
        Transform trans = _deco.transform;
        int count = trans.childCount;
        for (int i = 0; i < count; i++)
        {
            Transform t = trans.GetChild(i);
            if (true == t.CompareTag("objectShadow"))
            {
                retVal = t.gameObject;
                break;
            }
        }

        return retVal;
    }

    void OnChangeGameQuality(EUIEvent _e)
    {
        SetShadowActive(_e.quality);
    }
}
