/*
 * Switches four serialized lists of GameObjects on or off by game quality, once at Start from
 * G.gameQuality and again on each CHANGE_GAME_QUALITY event. SetLevel compares the value with the
 * UserStorage quality constants through MathUtil.IsSame and toggles whole lists at once.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectLevelControl : MonoBehaviour
{
#region SerializeField
    [SerializeField] List<GameObject> objectsHigh;
    [SerializeField] List<GameObject> objectsNormal;
    [SerializeField] List<GameObject> objectsLow;
    [SerializeField] List<GameObject> objectsVeryLow;
#endregion

    private void Start()
    {
        // Added here and removed in OnDestroy.
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CHANGE_GAME_QUALITY, OnChangeGameQuality);

        SetLevel(G.gameQuality);
    }

    private void OnDestroy()
    {
        // G.ED may already be null during teardown, in which case removal is skipped.
        if (G.ED != null)
            G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CHANGE_GAME_QUALITY, OnChangeGameQuality);
    }

    private void SetLevel(float _gameQuality)
    {
        // At high quality objectsHigh is the only list turned off while the other three stay on; a
        // value matching none of the three constants turns all four off.
        if (MathUtil.IsSame(_gameQuality, UserStorage.QUALITY_HIGH))
        {
            SetActive(true, objectsNormal);
            SetActive(true, objectsLow);
            SetActive(true, objectsVeryLow);
            SetActive(false, objectsHigh);
        }
        else if (MathUtil.IsSame(_gameQuality, UserStorage.QUALITY_NORMAL))
        {
            SetActive(false, objectsHigh);
            SetActive(false, objectsNormal);
            SetActive(true, objectsLow);
            SetActive(true, objectsVeryLow);
        }
        else if (MathUtil.IsSame(_gameQuality, UserStorage.QUALITY_LOW))
        {
            SetActive(false, objectsHigh);
            SetActive(false, objectsNormal);
            SetActive(false, objectsLow);
            SetActive(true, objectsVeryLow);
        }
        else
        {
            SetActive(false, objectsHigh);
            SetActive(false, objectsNormal);
            SetActive(false, objectsLow);
            SetActive(false, objectsVeryLow);
        }
    }

    private void SetActive(bool _active, List<GameObject> _objects)
    {
        // Each entry is used without a null check, so every list element must be set.
        for (int i = 0; i < _objects.Count; ++i)
        {
            _objects[i].SetActive(_active);
        }
    }
    
    private void OnChangeGameQuality(EUIEvent _e)
    {
        SetLevel(_e.quality);
    }
}
