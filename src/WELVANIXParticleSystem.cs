/*
 * Drives a ParticleSystem in one of two modes, chosen once in Init from G.welvanixParticleType.
 * Original plays the system normally and pauses or resumes it when WELVANIXDeltaTimer.deltaTime is
 * zero. Simulation steps it by that delta each frame. Init binds four delegates so Play, Stop and
 * Update do not branch on the mode. Update works only between Play and the detected end, and then
 * applies endAction once.
 */
using UnityEngine;


public class WELVANIXParticleSystem : MonoBehaviour
{
    public enum Type
    {
        Original,
        Simulation
    }


    public TYPE_WELVANIX_END_ACTION endAction = TYPE_WELVANIX_END_ACTION.deactivate;
    public TYPE_WELVANIX_END_ACTION_PARTICLE customAction;
    
    ParticleSystem ps;
    Renderer psRenderer;

    bool started;

    float elapsed;
    bool pause;

    bool init;

    /// <summary>
    /// No-op defaults keep calls made before Init harmless.
    /// </summary>
    System.Action playActor = () => {};
    System.Action stopActor = () => {};
    System.Action updater = () => {};
    System.Func<bool> endChecker = () => false;

    
    /// <summary>
    /// Idempotent; the mode is read once from G.welvanixParticleType, so changing that later does not
    /// affect this instance.
    /// </summary>
    public void Init()
    {
        if (init)
        {
            return;
        }

        ps = GetComponent<ParticleSystem>();
        psRenderer = GetComponent<Renderer>();

        if (G.welvanixParticleType == Type.Original)
        {
            playActor = Play_Original;
            stopActor = Stop_Original;
            updater = Update_Original;
            endChecker = CheckEnd_Original;
        }
        else
        {
            playActor = Play_Simulation;
            stopActor = Stop_Simulation;
            updater = Update_Simulation;
            endChecker = CheckEnd_Simulation;
        }

        init = true;
    }


    void Awake()
    {
        if (init)
        {
            return;
        }

        Init();
    }


    void OnEnable()
    {
        // Skipped until Init has run; in Unity, Awake runs before the first OnEnable. After that,
        // playOnAwake restarts the effect on every enable.
        if (!init)
        {
            return;
        }

        if (ps.main.playOnAwake)
        {
            Play();
        }
    }


    public void Play()
    {
        // The renderer is switched on and the system is reset and cleared before the mode action,
        // so each Play starts from an empty system.
        psRenderer.enabled = true;
        started = true;
        
        ps.time = 0;
        ps.Clear(false);
        
        playActor();
    }

    void Play_Original()
    {
        ps.Play();
    }

    void Play_Simulation()
    {
        // Restarts and fast-forwards to elapsed, which is 0 after Stop or after an end.
        ps.Simulate(elapsed, false, true);
    }


    public void Stop()
    {
        started = false;
        psRenderer.enabled = false;

        ps.time = 0;
        ps.Clear(false);

        stopActor();
    }

    void Stop_Original() { }

    void Stop_Simulation()
    {
        elapsed = 0;
    }

    
    bool CheckEnd_Original()
    {
        // The pause check keeps a system paused here at zero delta from being taken as finished.
        return !ps.main.loop && !pause && !ps.isPlaying;
    }

    bool CheckEnd_Simulation()
    {
        // For example, a duration of 2 with a delta of 0.5 ends after four updates. A looping
        // system never ends.
        return !ps.main.loop && elapsed >= ps.main.duration;
    }


    void Update_Original()
    {
        // A delta of exactly zero pauses the system, and the first non-zero delta resumes it.
        if (0 == WELVANIXDeltaTimer.deltaTime)
        {
            if (!pause)
            {
                Pause();
            }
        }
        else if (pause)
        {
            Resume();
        }
    }

    void Pause()
    {
        pause = true;
        ps.Pause();
    }

    void Resume()
    {
        pause = false;
        ps.Play();
    }


    void Update_Simulation()
    {
        // restart false advances from the current state by one delta.
        ps.Simulate(WELVANIXDeltaTimer.deltaTime, false, false);
        elapsed += WELVANIXDeltaTimer.deltaTime;
    }



    void Update()
    {
        if (!started)
        {
            return;
        }

        updater();

        if (endChecker())
        {
            // Clearing started makes the end action run once and stops further updates until the
            // next Play.
            started = false;
            elapsed = 0;

            switch (endAction)
            {
            case TYPE_WELVANIX_END_ACTION.deactivate:
                gameObject.SetActive(false);
                break;

            case TYPE_WELVANIX_END_ACTION.destroy:
                gameObject.SetActive(false);
                break;

            case TYPE_WELVANIX_END_ACTION.custom:
                // Only deactivateRenderer does anything here; the object stays active.
                if (customAction == TYPE_WELVANIX_END_ACTION_PARTICLE.deactivateRenderer)
                {
                    psRenderer.enabled = false;
                }
                break;
            }
        }
    }
}
