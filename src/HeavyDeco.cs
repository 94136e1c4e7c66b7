/*
 * Shows the listed effect objects only at high game quality. The setting is applied once at Start
 * and again on every quality-change event, and the listener is removed when the object is
 * destroyed.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class HeavyDeco : MonoBehaviour
{
    [SerializeField] List<GameObject> effects;

    void Start()
    {
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CHANGE_GAME_QUALITY, OnChangeGameQuality);
        SetEffectActive(G.gameQuality);
    }

    void SetEffectActive(float _gameQuality)
    {
        // Any quality that MathUtil.IsSame does not match to the high setting hides every listed
        // effect.
        bool enable = MathUtil.IsSame(_gameQuality, UserStorage.QUALITY_HIGH);

        int count = effects.Count;
        for (int i = 0; i < count; i++)
        {
            effects[i].SetActive(enable);
        }
    }

    void OnChangeGameQuality(EUIEvent _e)
    {
        SetEffectActive(_e.quality);
    }

    void OnDestroy()
    {
        // Skipped when the dispatcher is already gone during teardown.
        if (G.ED != null)
            G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CHANGE_GAME_QUALITY, OnChangeGameQuality);
    }
}
