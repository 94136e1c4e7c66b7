/*
 * Animates a target GameObject's brightness through MaterialColorManager with an iTween value
 * tween, and restores the target's original material when this component is destroyed. Init must
 * set the target before Apply is called. Each tween step calls UpdateBrightness, and the finish
 * calls OnCompleteBrightness, which may revert the material and then runs the caller's callback.
 */
using UnityEngine;

public class BrightnessChanger : MonoBehaviour
{
    GameObject target = null;
    bool revertWhenEnd = false;
    System.Action onEnd = () => { };

    public void Init(GameObject _target)
    {
        this.target = _target;
    }

    public void Apply(float _fromRate, float _toRate, float _duration, iTween.EaseType _easeType, bool _revertWhenEnd, System.Action _onEnd)
    {
        this.revertWhenEnd = _revertWhenEnd;
        this.onEnd = _onEnd;

        // The tween runs on this component's GameObject, so destroying that object ends the tween
        // and reverts the material in OnDestroy.
        iTween.ValueTo(this.gameObject, iTween.Hash(
        "name", "BrightnessChanger_Apply",
        "from", _fromRate,
        "to", _toRate,
        "time", _duration,
        "easetype", _easeType,
        "onupdate", "UpdateBrightness",
        "onupdatetarget", this.gameObject,
        "oncomplete", "OnCompleteBrightness",
        "oncompletetarget", this.gameObject
        ));
    }

    void OnDestroy()
    {
        MaterialColorManager.instance.RevertMaterial(this.target);
    }

    void UpdateBrightness(float _curRate)
    {
        MaterialColorManager.instance.SetBrightness(this.target, _curRate);
    }

    void OnCompleteBrightness()
    {
        if(this.revertWhenEnd)
            MaterialColorManager.instance.RevertMaterial(this.target);

        // onEnd starts as an empty action, but Apply replaces it, so passing a null callback there
        // makes this call throw.
        this.onEnd();
    }
}
