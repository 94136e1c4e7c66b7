/*
 * Plays a list of sprite names on an NGUI sprite at a fixed frame rate. Awake derives the frame
 * time and whether there is anything to show or animate, then optionally starts playback. Update
 * advances frames from accumulated time, and the public methods only reset the index or toggle
 * isPlaying.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Sprite Animation 2")]
public class UISpriteAnimation2 : MonoBehaviour
{
    [HideInInspector][SerializeField] private UISprite sprTarget;
    private bool hasSprite;   // target
    private bool hasAnimation;  // target, fps, frames

    private float frameTime;  // 1/fps
    private float deltaTime;
    private int idx;

    [HideInInspector][SerializeField] private int           fps         = 30;
    [HideInInspector][SerializeField] private bool          useLoop     = true;
    [HideInInspector][SerializeField] private bool          useSnap     = true;
    [HideInInspector][SerializeField] private bool          playOnAwake = true;
    [HideInInspector][SerializeField] private string        framePrefix = string.Empty;
    [HideInInspector][SerializeField] private List<string>  frames      = new List<string>();

    public event Action onComplete;

    public bool ready { get; private set; }

    public bool isPlaying { get; private set; }

    private void Awake()
    {
        // For example, 30 fps gives about 0.0333 seconds per frame.
        frameTime = 1 / (float)fps;

        // These are set before Play below because Reset reads hasSprite; animating needs at least
        // two frames and a positive fps.
        hasSprite    = sprTarget != null && frames.Count > 0;
        hasAnimation = sprTarget != null && fps > 0 && frames.Count > 1;

        if (playOnAwake)
        {
            this.Play();
        }
        else this.Stop();

        ready = true;
    }

    private void Update()
    {
        if (!hasAnimation) return;
        // Under ExecuteInEditMode, Update also runs in the editor, and this check keeps frames
        // from advancing outside play mode.
        if (!isPlaying || !Application.isPlaying) return;

        deltaTime += Time.deltaTime;

        // The while loop lets a long frame advance several sprites: with 0.0333 per frame and 0.08
        // accumulated, two steps run and about 0.0133 carries over.
        while (frameTime < deltaTime)
        {
            deltaTime -= frameTime;

            idx++;

            if (idx >= frames.Count)
            {
                idx       = 0;
                // onComplete fires on every wrap. Without looping, playback stops and frame 0 is
                // not shown, so the last frame stays visible.
                isPlaying = useLoop;
                if (onComplete != null) onComplete();
            }

            if (isPlaying)
            {
                sprTarget.spriteName = frames[idx];

                if (useSnap)
                {
                    sprTarget.MakePixelPerfect();
                }
            }
        }
    }

    #region PublicInterface

    public void Play()
    {
        Reset();
        this.Resume();
    }

    public void Stop()
    {
        this.Pause();
    }

    public void Pause()
    {
        isPlaying = false;
    }

    public void Resume()
    {
        isPlaying = true;
    }

    public void Reset()
    {
        if (hasSprite)
        {
            sprTarget.spriteName = frames[0];

            if (useSnap)
            {
                sprTarget.MakePixelPerfect();
            }
        }

        deltaTime = 0;
        idx       = 0;
        isPlaying = true;
    }
    #endregion
}
