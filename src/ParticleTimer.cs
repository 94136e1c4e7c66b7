/*
 * After LazyStart is called, repeats a cycle without end: yield on startDelay, show the effect and
 * enable this object's collider, yield on duration, hide both, then yield on endDelay. After the
 * first LazyStart, OnEnable reruns StartEffectLoop, so the cycle restarts from the beginning
 * whenever the object is re-enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ParticleTimer : MonoBehaviour
{
    public bool  autoStart = true;
    public float startDelay;
    public float duration;
    public float endDelay;
    public GameObject effect;

    Collider refCollider ;

    /// <summary>
    /// False when no effect is assigned; the collider still toggles in that case.
    /// </summary>
    private bool isEffectValid;
    private bool startEffectLoop;

    void Awake()
    {
        if (effect)
        {
            isEffectValid = true;
        }

        if (isEffectValid)
            effect.SetActive(false);
    }

    public void LazyStart()
    {
        // The collider is fetched only here, so LazyStart must run before the cycle, and a
        // Collider must be on this object.
        refCollider = gameObject.GetComponent<Collider>();
        StartEffectLoop();
    }

    void OnEnable()
    {
        if (startEffectLoop)
        {
            StartEffectLoop();
        }
    }

    void StartEffectLoop()
    {
        // The coroutine is started by name so that this string-based StopCoroutine can cancel an
        // older loop before a new one begins.
        StopCoroutine("StartEffectLoop_Coroutine");
        this.startEffectLoop = true;

        // An inactive object cannot start coroutines; the flag set above lets OnEnable start the
        // loop later.
        if (gameObject.activeSelf == false)
            return;
        StartCoroutine("StartEffectLoop_Coroutine");
    }


    IEnumerator StartEffectLoop_Coroutine()
    {
        while (true)
        {
            yield return DoTimerEffect();
        }
    }

    IEnumerator DoTimerEffect()
    {

        yield return new WELVANIXWaitForSeconds( startDelay);

        if (isEffectValid)
            effect.SetActive(true);

        refCollider.enabled = true;
        yield return new WELVANIXWaitForSeconds( duration);

        if (isEffectValid)
            effect.SetActive(false);

        refCollider.enabled = false;
        yield return new WELVANIXWaitForSeconds( endDelay);
    }



}
