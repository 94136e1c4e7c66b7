/*
 * Shows or hides a chaser's shadow and effect objects according to game quality, once at Start
 * from G.gameQuality and again on each CHANGE_GAME_QUALITY event; the listener is removed on
 * destroy when G.ED still exists.
 */
using UnityEngine;

public class ChaserControl : MonoBehaviour
{
    #region Inspector Variables
    [SerializeField]
    private GameObject effect = null;
    [SerializeField]
    private GameObject shadow = null;
    #endregion //Inspector Variables

    #region Unity Functions
    private void Start()
    {
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CHANGE_GAME_QUALITY, OnChangeGameQuality);
        SetShadowActive(G.gameQuality);
        SetEffectActive(G.gameQuality);
    }

    private void OnDestroy()
    {
        if (G.ED != null)
            G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CHANGE_GAME_QUALITY, OnChangeGameQuality);
    }
    #endregion //Unity Functions

    #region Private Functions
    private void SetShadowActive(float _gameQuality)
    {
        // The shadow shows at normal quality or above.
        bool isActive = !(_gameQuality < UserStorage.QUALITY_NORMAL);
        shadow.SetActive(isActive);
    }

    private void SetEffectActive(float _gameQuality)
    {
        // The effect shows only when quality matches high, compared through MathUtil.IsSame
        // instead of float ==.
        bool isActive = MathUtil.IsSame(_gameQuality, UserStorage.QUALITY_HIGH);
        effect.SetActive(isActive);
    }
    #endregion //Private Functions

    #region Callback
    private void OnChangeGameQuality (EUIEvent _e)
    {
        SetShadowActive(_e.quality);
        SetEffectActive(_e.quality);
    }
    #endregion //Callback
}
