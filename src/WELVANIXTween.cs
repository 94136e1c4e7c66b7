/*
 * Singleton registry of DOTween sequences, so game-wide time-scale and pause events reach every
 * tracked tween. Add and Play wrap a sequence in a TweenInfo with a rising id and restart it. On
 * completion the user callback runs and then the entry is removed by id. Init must be called to
 * subscribe to G.ED events, and OnDestroy unsubscribes.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System;


public class WELVANIXTween : SingletonMB2<WELVANIXTween>
{
    public class TweenInfo
    {
        public Sequence tween;
        float time;
        Action<Sequence> callback;
        WELVANIXTween owner;

        int id = -1;

        public TweenInfo(WELVANIXTween _owner, int _id, Sequence _tween, Action<Sequence> _callback)
        {
            owner = _owner;
            id = _id;

            tween = _tween;
            time = 0;
            callback = _callback;
            // The user callback runs first, and then the owner drops this entry.
            tween.OnComplete(() => {
                callback(tween);
                owner.OnCompleteTween(this);
            });
        }

        public bool IsSame(TweenInfo _other)
        {
            // Identity is by id alone.
            return _other.id == id;
        }
        
        public void Play()
        {
            tween.Restart();
        }

        public void UpdateTime(float _deltaTime)
        {
            time += _deltaTime;
        }

        public void SetTimeScale(float _timeScale)
        {
            tween.timeScale = _timeScale;
        }

        public void SetPauseState(bool _pause)
        {
            if (_pause)
            {
                tween.Pause();
            }
            else
            {
                tween.Play();
            }
        }

        public void Goto()
        {
            // Jumps to the time collected through UpdateTime, which is separate from DOTween's own
            // clock.
            tween.Goto(time, false);
        }

        public bool IsEnd()
        {
            // True once the collected time reaches the sequence duration.
            return tween.Duration() <= time;
        }

        public void CallCallback()
        {
            callback(tween);
        }
    }


    List<TweenInfo> tweenInfos = new List<TweenInfo>(10);
    int tweenID;


    public static void Add(Sequence _tween, Action<Sequence> _onComplete)
    {
        instance.Play(_tween, _onComplete);
    }

    public static void Clear()
    {
        instance.RemoveAll();
    }


    public void Init()
    {
        G.ED.AddEventListener<EGameEvent>(SolvonorEventType.CHANGE_GAME_TIME_SCALE, OnChangeGameTimeScale);
        G.ED.AddEventListener<EGameEvent>(SolvonorEventType.CHANGE_GAME_PAUSE_STATE, OnChangeGamePauseState);

        Preload();
    }

    void Preload()
    {
        // Builds one throwaway 0.1 s move on a new empty GameObject and sends it through Add, so
        // the full path runs once during Init.
        Sequence tweenSequence = DOTween.Sequence().SetLoops(1, LoopType.Yoyo);
        GameObject tmp = new GameObject();
        tweenSequence.Insert(0, tmp.transform.DOMoveY(1, 0.1f).SetEase(Ease.OutSine));
        Add(tweenSequence, (_tween) => { });
    }

    void OnDestroy()
    {
        if (null != G.ED)
        {
            G.ED.RemoveEventListener<EGameEvent>(SolvonorEventType.CHANGE_GAME_TIME_SCALE, OnChangeGameTimeScale);
            G.ED.RemoveEventListener<EGameEvent>(SolvonorEventType.CHANGE_GAME_PAUSE_STATE, OnChangeGamePauseState);
        }
    }

    public void Play(Sequence _tween, Action<Sequence> _onComplete)
    {
        // The pre-increment makes the first id 1.
        TweenInfo newInfo = new TweenInfo(this, ++tweenID, _tween, _onComplete);

        tweenInfos.Add(newInfo);
        newInfo.Play();
    }

    public void RemoveAll()
    {
        // Only forgets the entries; the sequences keep running. When one of them completes,
        // OnCompleteTween finds no match and does nothing.
        tweenInfos.Clear();
    }

    public void OnCompleteTween(TweenInfo _tweenInfo)
    {
        int idx = tweenInfos.FindIndex((e) => {
            return e.IsSame(_tweenInfo);
        });

        if (-1 != idx)
        {
            tweenInfos.RemoveAt(idx);
        }
    }


    void OnChangeGameTimeScale(EGameEvent _e)
    {
        // Only tweens tracked now are changed; tweens added later keep their own time scale.
        for (int i = 0; i < tweenInfos.Count; i++)
        {
            tweenInfos[i].SetTimeScale(_e.timeScale);
        }
    }

    void OnChangeGamePauseState(EGameEvent _e)
    {
        for (int i = 0; i < tweenInfos.Count; i++)
        {
            tweenInfos[i].SetPauseState(_e.pause);
        }
    }
}
