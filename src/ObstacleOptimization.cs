/*
 * Turns an obstacle's shadows, animation event listeners and particle systems on when any of its
 * renderers becomes visible and off when all are invisible, and gates shadows and particles by
 * game quality. Start builds a VisibleCheckControl over the object's renderers, hands it to an
 * AnimationCull if present, subscribes to quality changes and collects the child components. Only
 * then does it run CheckImmediately, so the first state is applied after the lists exist.
 * hideShadow and hideParticle, set from quality, make the TurnOn methods return early, so becoming
 * visible never restores what quality has hidden; the TurnOff methods ignore these flags.
 */
using System.Collections.Generic;
using Cubi;
using UnityEngine;

public class ObstacleOptimization : MonoBehaviour 
{
    /// <summary>
    /// Follows the last callback from VisibleCheckControl; stays false after Start if no renderer
    /// is visible.
    /// </summary>
    bool visible = false;
    List<GameObject> textureShadows = new List<GameObject>();
    Projector[] shadowProjectors;
    ShadowFollower[] shadowFollowers;
    ObstacleAniEventListener[] aniEventListners;
    List<ParticleSystem> particles;
    bool hideShadow = false;
    bool hideParticle = false;

    public bool IsVisible() { return visible; }

    void Start()
    {
        // Creating the control adds a VisibleCheck to every child renderer that lacks one,
        // inactive ones included.
        VisibleCheckControl visibleCheckController = new VisibleCheckControl(gameObject);
        visibleCheckController.AddListener(OnVisible, OnInvisible);

        var animationCull = GetComponent<AnimationCull>();
        if (null != animationCull)
        {
            animationCull.SetVisibleCallback(visibleCheckController);
        }

        // Subscribes only when G.ED exists; OnDestroy removes the listener under the same check.
        if (G.ED != null)
        {
            G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CHANGE_GAME_QUALITY, OnChangeGameQuality);
        }

        InitShadows();
        InitAniEventListeners();
        InitParticles();

        // Runs last so the Init methods have filled the lists and set hideShadow and hideParticle
        // before OnVisible or OnInvisible touches them.
        visibleCheckController.CheckImmediately();
    }

    void OnDestroy()
    {
        if (G.ED != null)
        {
            G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CHANGE_GAME_QUALITY, OnChangeGameQuality);
        }
    }
    
    #region Shadows
    void SetShadows(float _quality)
    {
        // Anything below QUALITY_NORMAL hides shadows; a value equal to it or higher allows them.
        if (_quality < UserStorage.QUALITY_NORMAL)
        { 
            hideShadow = true;
        }
        else
        {
            hideShadow = false;
        }

        if (_quality < UserStorage.QUALITY_NORMAL)
        { 
            TurnOffShadows();
        }
        else
        {
            TurnOnShadows();
        }
    }
    
    void InitShadows()
    {
        // Called without includeInactive, so children already inactive at Start are not collected
        // and never toggled; projectors are toggled by their GameObject, followers by enabling the
        // component.
        shadowProjectors = GetComponentsInChildren<Projector>();
        shadowFollowers = GetComponentsInChildren<ShadowFollower>();

        var trans = GetComponentsInChildren<Transform>();
        for (int i = 0; i < trans.Length; i++)
        {
            // Any object whose name contains PF_Shadow counts, the root included, since
            // GetComponentsInChildren also returns the object's own Transform.
            if (trans[i].name.Contains("PF_Shadow"))
            {
                textureShadows.Add(trans[i].gameObject);
            }
        }

        SetShadows(G.gameQuality);
    }
    
    void TurnOnShadows()
    {
        if (hideShadow)
            return;

        if (shadowProjectors != null)
        {
            for (int i = 0; i < shadowProjectors.Length; i++)
            {
                // Entries are checked for null because a collected object may be destroyed after
                // Start, and Unity's == reports destroyed objects as null.
                if (null != shadowProjectors[i])
                {
                    shadowProjectors[i].gameObject.SetActive(true);
                }
            }
        }
        if (shadowFollowers != null)
        {
            for (int i = 0; i < shadowFollowers.Length; i++)
            {
                if (null != shadowFollowers[i])
                {
                    shadowFollowers[i].enabled = true;
                }
            }
        }
        for (int i = 0; i < textureShadows.Count; i++)
        {
            if (null != textureShadows[i])
            {
                textureShadows[i].SetActive(true);
            }
        }
    }

    void TurnOffShadows()
    {
        if (shadowProjectors != null)
        {
            for (int i = 0; i < shadowProjectors.Length; i++)
            {
                if (null != shadowProjectors[i])
                {
                    shadowProjectors[i].gameObject.SetActive(false);
                }
            }
        }
        if (shadowFollowers != null)
        {
            for (int i = 0; i < shadowFollowers.Length; i++)
            {
                if (null != shadowFollowers[i])
                {
                    shadowFollowers[i].enabled = false;
                }
            }
        }
        for (int i = 0; i < textureShadows.Count; i++)
        {
            if (null != textureShadows[i])
            {
                textureShadows[i].SetActive(false);
            }
        }
    }
#endregion

#region Animation
    void InitAniEventListeners()
    {
        // Collected once; listeners added later are never turned on or off here.
        aniEventListners = GetComponentsInChildren<ObstacleAniEventListener>();
    }

    void TurnOnAniEventListeners()
    {
        if (aniEventListners == null)
            return;

        for (int i = 0; i < aniEventListners.Length; i++)
        {
            aniEventListners[i].TurnOn();
        }
    }

    void TurnOffAniEventListeners()
    {
        if (aniEventListners == null)
            return;

        for (int i = 0; i < aniEventListners.Length; i++)
        {
            aniEventListners[i].TurnOff();
        }
    }
#endregion

#region Particle
    void InitParticles()
    {
        // Copied into a list so that particles tagged except can be removed; those are left in
        // whatever state they have.
        particles = new List<ParticleSystem>(GetComponentsInChildren<ParticleSystem>());
        List<ParticleSystem> escape = new List<ParticleSystem>();

        for (int i = 0; i < particles.Count; i++)
        {
            if (particles[i].gameObject.CompareTag("except"))
            {
                escape.Add(particles[i]);
            }
        }

        for (int i = 0; i < escape.Count; i++)
        {
            particles.Remove(escape[i]);
        }

        SetParticles(G.gameQuality);
    }

    void SetParticles(float _quality)
    {
        // Particles show only at exactly QUALITY_HIGH, matched with MathUtil.IsSame, while shadows
        // use the < QUALITY_NORMAL threshold.
        if (MathUtil.IsSame(_quality, UserStorage.QUALITY_HIGH))
        {
            hideParticle = false;
        }
        else
        {
            hideParticle = true;
        }

        if (MathUtil.IsSame(_quality, UserStorage.QUALITY_HIGH))
        {
            TurnOnParticles();
        }
        else
        {
            TurnOffParticles();
        }
    }

    void TurnOnParticles()
    {
        // Keeps a visibility change from re-enabling particles that quality has hidden.
        if (hideParticle)
            return;

        if (null == particles)
            return;

        for (int i = 0; i < particles.Count; i++)
        {
            particles[i].gameObject.SetActive(true);
        }
    }

    void TurnOffParticles()
    {
        if (null == particles)
            return;

        for (int i = 0; i < particles.Count; i++)
        {
            particles[i].gameObject.SetActive(false);
        }
    }
#endregion
    
    /// <summary>
    /// Called when the first renderer becomes visible after all were invisible.
    /// </summary>
    void OnVisible()
    {
        visible = true;

        TurnOnShadows();
        TurnOnAniEventListeners();
        TurnOnParticles();
    }

    /// <summary>
    /// Called once every renderer reports invisible; turns everything off whatever the quality.
    /// </summary>
    void OnInvisible()
    {
        visible = false;

        TurnOffShadows();
        TurnOffAniEventListeners();
        TurnOffParticles();
    }

    /// <summary>
    /// Shadows and particles follow the new quality; animation event listeners depend only on
    /// visibility.
    /// </summary>
    private void OnChangeGameQuality(EUIEvent _e)
    {
        SetShadows(_e.quality);
        SetParticles(_e.quality);
    }
}
