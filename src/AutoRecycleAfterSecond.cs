/*
 * Plays a pooled effect object's UI tweens and particle systems, then returns the object to its
 * pool after a set time. Awake looks up the tweens, widgets and particle systems once.
 * RecycleAfter restarts them and arms a timer that Update advances with
 * WELVANIXDeltaTimer.deltaTime, and ResetAndRecycle stops the particles and hands the object back
 * through Recycle. A timeLimit of zero is the idle state, so the countdown runs only between
 * RecycleAfter and ResetAndRecycle.
 */
using UnityEngine;

public class AutoRecycleAfterSecond : MonoBehaviour
{
    protected UIWidget[] widgets = null;
    TweenPosition[] tweenPosList = null;
    TweenScale[] tweenScaleList = null;
    TweenAlpha[] tweenAlphaList = null;

    /// <summary>
    /// Seconds until recycling; zero means no countdown is running.
    /// </summary>
    protected float timeLimit = 0;
    protected float time = 0;

    private UIWidget widget = null;
    private ParticleSystem particleRoot = null;
    private WELVANIXParticleSystem[] particles = null;
    private Renderer rendererRoot = null; // ParticleSystem이 Disable되면 보이지 않도록 Disable시킴

    // Use this for initialization
    protected virtual void Awake()
    {
        // These lookups run once, so tweens, widgets or particles added as children later are
        // never driven. GetComponentsInChildren also returns components on this object itself.
        this.tweenPosList = this.gameObject.GetComponentsInChildren<TweenPosition>();
        this.tweenScaleList = this.gameObject.GetComponentsInChildren<TweenScale>();
        this.tweenAlphaList = this.gameObject.GetComponentsInChildren<TweenAlpha>();

        this.widget = this.GetComponent<UIWidget>();
        this.widgets = this.gameObject.GetComponentsInChildren<UIWidget>();

        this.particleRoot = this.GetComponent<ParticleSystem>();
        this.particles = this.GetComponentsInChildren<WELVANIXParticleSystem>();
        if (null != this.particleRoot)
            this.rendererRoot = this.particleRoot.GetComponent<Renderer>();
    }

    protected virtual void OnDestroy()
    {
    }

    void Update()
    {
        // Nothing is armed, so an idle pooled object never recycles itself.
        if (this.timeLimit == 0)
            return;

        this.time += WELVANIXDeltaTimer.deltaTime;
        // Example: RecycleAfter(1.5) with frames of 0.5 s recycles on the third frame, when time
        // reaches 1.5. A negative limit recycles on the first Update.
        if (this.time >= this.timeLimit)
        {
            ResetAndRecycle();
        }
    }

    /// <summary>
    /// Restarts the effect and arms the countdown. Passing 0 plays everything but leaves the object
    /// alive until ResetAndRecycle is called.
    /// </summary>
    public void RecycleAfter(float _timeLimit)
    {
        this.time = 0;
        this.timeLimit = _timeLimit;

        // Alpha and scale are set back to full before the tweens restart. Scale is reset only when
        // this object itself carries a UIWidget.
        if (null != this.widget)
        {
            this.widget.alpha = 1f;
            this.transform.localScale = Vector3.one;
        }

        if(!this.widgets.IsNullOrEmpty())
        {
            for(int i = 0; i < this.widgets.Length; i++)
                this.widgets[i].alpha = 1f;
        }

        PlayTween(this.tweenPosList);
        PlayTween(this.tweenScaleList);
        PlayTween(this.tweenAlphaList);

        if (null != this.particles)
        {
            for (int i = 0; i < this.particles.Length; ++i)
                this.particles[i].Play();

            // The root ParticleSystem is driven only when there are no WELVANIXParticleSystem
            // children.
            if (this.particles.Length == 0 && null != this.particleRoot)
            {
                if (null != this.rendererRoot)
                    this.rendererRoot.enabled = true;

                // Rewinding and clearing before Play(true) makes each run start with no live
                // particles, children included.
                this.particleRoot.time = 0;
                this.particleRoot.Clear(true);
                this.particleRoot.Play(true);
            }
        }
    }

    public void ResetAndRecycle()
    {
        // Zeroing timeLimit stops Update from counting, so the same run cannot trigger a second
        // recycle.
        this.time = 0;
        this.timeLimit = 0;

        if (null != this.particles)
        {
            for (int i = 0; i < this.particles.Length; ++i)
                this.particles[i].Stop();

            if (this.particles.Length == 0 && null != this.particleRoot)
            {
                // The root system is paused, rewound and cleared so that a later RecycleAfter
                // starts from an empty emitter.
                this.particleRoot.Pause(true);
                this.particleRoot.time = 0;
                this.particleRoot.Clear(true);

                if (null != this.rendererRoot)
                    this.rendererRoot.enabled = false;
            }
        }

        // Recycle is an extension on GameObject. It runs last, after the timer and the particles
        // have been reset.
        this.gameObject.Recycle();
    }

    public void SetParticleActive(bool _active)
    {
        // particleRoot sits on this same GameObject, so passing false also deactivates this object
        // and halts its Update.
        if(null != this.particleRoot)
            this.particleRoot.gameObject.SetActive(_active);

        if (null != this.particles)
        {
            for (int i = 0; i < this.particles.Length; ++i)
                this.particles[i].gameObject.SetActive(_active);
        }

        if(null != this.tweenAlphaList)
        {
            // Only the alpha tweens are toggled; position and scale tweens are left alone.
            // PlayTween enables them again on the next RecycleAfter.
            for(int i = 0; i < this.tweenAlphaList.Length; i++)
                this.tweenAlphaList[i].enabled = _active;
        }
    }

    private void PlayTween(UITweener[] _tweeners)
    {
        if(!_tweeners.IsNullOrEmpty())
        {
            for(int i = 0; i < _tweeners.Length; i++)
            {
                // Enabling comes first because SetParticleActive(false) may have disabled alpha
                // tweens. ResetToBeginning then rewinds each tween before PlayForward.
                _tweeners[i].enabled = true;
                _tweeners[i].ResetToBeginning();
                _tweeners[i].PlayForward();
            }
        }
    }
}
