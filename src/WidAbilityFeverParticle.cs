/*
 * Drives a particle system's emission rate from a progress value: Init activates the object and
 * captures the emission module, then UpdateEmission sets the rate.
 */
using UnityEngine;

public class WidAbilityFeverParticle : MonoBehaviour {

    public ParticleSystem ps;
    
    private ParticleSystem.EmissionModule em;
    private ParticleSystem.MinMaxCurve emRate;

    protected float progress = 0;
	
    public WidAbilityFeverParticle() {}

    // --------------------------------------------------
    // Init

    public void Init() {
        NGUITools.SetActive(gameObject, true);
        // UpdateEmission writes through em, so Init must run first.
        em = ps.emission;
        emRate = em.rateOverTime;
        emRate.constantMax = 0;
    }

    // --------------------------------------------------
    // Public Methods : Update

    public void UpdateEmission(float _progress) {
        if (_progress < 1.0f) {            
            // Below 1 the rate is progress × 10, and from 1 up it is progress × 65, so 0.9 gives 9
            // per second but 1.0 gives 65.
            emRate.constantMax = _progress * 10;
        }
        else {
            emRate.constantMax = _progress * 65;
        }
        em.rateOverTime = emRate;
    }
}
