/*
 * Runs the closing cutscene of a boss fight as a four-step chain. The crash of the finishing
 * attack starts step 0, and each step calls PlayNextActSchedule from its last tween or delay
 * callback to start the next one. Init must run first: it registers both event listeners and
 * builds the schedule, and when the current stage is the last unlocked one it also spawns the
 * pumpkin that the first-clear ending needs. Separately, the start of the finishing attack slows
 * the game clock until the attacker comes within 30% of its starting ground distance to the boss.
 * The last step dispatches the end-of-act event and closes the block popup that was opened when
 * the chain began.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Class for directing act said to be last for adventure boss
/// </summary>
public class BossClearActor : MonoBehaviour
{
    /// <summary>
    /// Drives the full-screen overlay: the white flash in step 2, then either the alpha blink and
    /// scale of the first-clear ending or the fade of the repeat ending.
    /// </summary>
    [SerializeField] ScreenColorChanger screenColorChanger = null;
    /// <summary>
    /// Started together with the camera shake in step 0 and stopped when the shake stops in step 2.
    /// </summary>
    [SerializeField] AudioSource sfxShake = null;
    [SerializeField] AudioSource sfxExplosion = null;
    /// <summary>
    /// Played only in the first-clear ending.
    /// </summary>
    [SerializeField] AudioSource sfxCubistone = null;

    /// <summary>
    /// Init sets these references, and every act step dereferences them, so Init must run before
    /// either boss event arrives.
    /// </summary>
    GameCamera gameCam = null;
    /// <summary>
    /// Created only on a first clear and null otherwise; only ActStep_3_FirstClear uses it.
    /// </summary>
    PumpkinInBoss pumpkin = null;
    BossControl boss = null;
    PanelGameUiBase panelUI = null;
    /// <summary>
    /// The four step actions in play order, rebuilt by InitActScheduler.
    /// </summary>
    List<Action> actScheduler = null;
    /// <summary>
    /// Index of the step now running, where -1 means idle; PlayNextActSchedule increments before
    /// indexing, so its first call runs index 0.
    /// </summary>
    int curScheduleIndex = -1;

    #region Act-related methods
    /// <summary>
    /// Initial setting.
    /// </summary>
    public void Init(BossControl _boss, GameCamera _gameCam, PanelGameUiBase _panelUI)
    {
        boss = _boss;
        gameCam = _gameCam;
        panelUI = _panelUI;

        AddListeners();
        // The schedule variant and the pumpkin both use the same IsFirstClear test at this moment,
        // so the first-clear ending never runs without a pumpkin.
        InitActScheduler();

        if (IsFirstClear())
        {
            InitPumpkin();
        }

        screenColorChanger.Init();
    }

    /// <summary>
    /// Unhooks the two boss-event handlers so the dispatcher stops calling into this destroyed
    /// actor.
    /// </summary>
    void OnDestroy()
    {
        RemoveListeners();
    }

    void AddListeners()
    {
        G.ED.AddEventListener<EGameEvent>(SolvonorEventType.START_FINISH_ATTACK_TO_BOSS, OnStartFinishAttackToBoss);
        G.ED.AddEventListener<EGameEvent>(SolvonorEventType.CRASH_FINISH_ATTACK_TO_BOSS, OnCrashFinishAttackToBoss);
    }

    void RemoveListeners()
    {
        // The dispatcher may already be gone during teardown, so removal is skipped when G.ED is
        // null.
        if (G.ED != null)
        {
            G.ED.RemoveEventListener<EGameEvent>(SolvonorEventType.START_FINISH_ATTACK_TO_BOSS, OnStartFinishAttackToBoss);
            G.ED.RemoveEventListener<EGameEvent>(SolvonorEventType.CRASH_FINISH_ATTACK_TO_BOSS, OnCrashFinishAttackToBoss);
        }
    }

    void InitPumpkin()
    {
        GameObject resource = ResourceAssetService.CreateGameObject("Game/AdventureBoss/PumpkinInBoss");
        pumpkin = resource.GetComponent<PumpkinInBoss>();
        // Places the pumpkin so that its stone sits at the boss's final-act position, the same
        // point the camera focuses on in steps 0 and 2; PumpkinInBoss.Init also hides it until
        // step 3.
        pumpkin.Init(boss.GetPosForFinalClearAct());
    }

    void InitActScheduler()
    {
        if (IsFirstClear())
        {
            InitActScheduler_FirstClear();
        }
        else
        {
            InitActScheduler_NoFirstClear();
        }
    }

    /// <summary>
    /// First-clear chain: the shared steps 0 to 2, then the pumpkin ending.
    /// </summary>
    void InitActScheduler_FirstClear()
    {
        actScheduler = new List<Action>();
        actScheduler.Add(() => { ActStep_0(); });
        actScheduler.Add(() => { ActStep_1(); });
        actScheduler.Add(() => { ActStep_2(); });
        actScheduler.Add(() => { ActStep_3_FirstClear(); });

        // Resets the index so the next PlayNextActSchedule call starts at step 0.
        curScheduleIndex = -1;
    }

    /// <summary>
    /// Repeat-clear chain: the same steps 0 to 2, then a plain overlay fade ending.
    /// </summary>
    void InitActScheduler_NoFirstClear()
    {
        actScheduler = new List<Action>();
        actScheduler.Add(() => { ActStep_0(); });
        actScheduler.Add(() => { ActStep_1(); });
        actScheduler.Add(() => { ActStep_2(); });
        actScheduler.Add(() => { ActStep_3_NoFirstClear(); });

        curScheduleIndex = -1;
    }

    bool IsFirstClear()
    {
        // True only when the stage being played is the last unlocked one, for example stageId 12
        // with lastUnlockStageID 12.
        return (G.stageId == G.ME.lastUnlockStageID);
    }

    void PlayNextActSchedule()
    {
        // Example with four steps: successive calls run indices 0, 1, 2 and 3; the fifth call
        // reaches 4, resets the index to -1 and runs nothing, so the schedule can play again.
        curScheduleIndex++;
        if (actScheduler.Count <= curScheduleIndex)
        {
            curScheduleIndex = -1;
            return;
        }
        else
        {
            actScheduler[curScheduleIndex]();
        }
    }

    //카메라가 보스에게 다가가고, 화면이 약간 하얗게
    void ActStep_0()
    {
        // Hides the game UI and detaches the camera from its follow target before the focus move
        // toward the boss.
        panelUI.Hide();
        gameCam.SetFollowTarget(null, TYPE_CAMERA_TARGET.actor);
        // The brightness tween's callback is empty; step 0 advances from the camera focus callback
        // instead.
        boss.SetBrightness(1.0f, 0.1f, 2.0f, iTween.EaseType.linear, () =>
        {
            // Nothing to do
        });
        gameCam.PlayShakingUnaffectedly();
        sfxShake.Play();

        // PlayEffect waits one second and then runs this empty callback, so it does not hold back
        // the step.
        PlayEffect(() =>
        {
            // Noting to do
        });

        Vector3 focusTargetBefore = boss.GetPosForFinalClearAct();
        // This 2-second focus is what gates the chain: its completion starts step 1.
        gameCam.FocusTo(focusTargetBefore, -0.5f, 2.0f, DG.Tweening.Ease.InOutSine, () =>
        {
            PlayNextActSchedule();
        });
    }

    //잠시 대기
    void ActStep_1()
    {
        // Step 1 is only a 0.8-second pause before step 2.
        StartCoroutine(DoAfterDelay(() =>
        {
            PlayNextActSchedule();
        }, 0.8f));
    }

    //카메라가 보스에게 점점 다가가고, 보스는 하얗게 점멸하다가 사라지며, 화면도 하얗게 점점 변함
    void ActStep_2()
    {
        // Ends the shake and its sound that started in step 0.
        gameCam.StopShakingUnaffectedly();
        sfxShake.Stop();

        boss.SetWhite();
        Vector3 focusTargetAfter = boss.GetPosForFinalClearAct();
        // A quick 0.25-second OutBack focus move whose callback is empty; the chain continues from
        // the white-screen tween below instead.
        gameCam.FocusTo(focusTargetAfter, 20.0f, 0.25f, DG.Tweening.Ease.OutBack, () =>
        {
            //Nothing to do
        });

        sfxExplosion.Play();
        // Once the screen has turned white, the boss is hidden behind it, and one second later
        // step 3 starts.
        screenColorChanger.SetWhite(0.0f, 1.0f, 0.1f, iTween.EaseType.easeOutCubic, () =>
        {
            boss.Hide();

            StartCoroutine(DoAfterDelay(() =>
            {
                PlayNextActSchedule();
            }, 1.0f));
        });
    }

    //최초 해금시 에는 큐브 스톤이 따라가면서 화면은 밝아지고, 일반 해금시에는 화면이 그대로
    void ActStep_3_FirstClear()
    {
        // Reveals the pumpkin model, which has been hidden since Init.
        pumpkin.Show();

        //화면 깜빡임
        screenColorChanger.TweenAlpha(1.0f, 0.5f, 0.15f, iTween.EaseType.linear, () =>
        {
            // Second half of the blink, chained on the completion of the first half; its own
            // callback is empty.
            screenColorChanger.TweenAlpha(0.5f, 1.0f, 0.15f, iTween.EaseType.linear, () =>
            {
                // Nothing to do
            });
        });

        //큐브 스톤은 흡수되는 듯하게 사라짐
        sfxCubistone.Play();
        // The chain continues from the scale tween: when it completes, the pumpkin plays its
        // stone-get animation, and the act closes only when that animation ends.
        screenColorChanger.TweenScale(0.3f, () =>
        {
            pumpkin.PlaySolvonorStoneGetAct(()=>
            {
                // Listeners are told the act has ended before the block popup opened in
                // OnCrashFinishAttackToBoss is closed.
                G.DispatchEvent(EventCreator.EndBossClearAct());

                PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);
                // Moves the index past the last step, which resets it to -1.
                PlayNextActSchedule();
            });
        });
    }

    /// <summary>
    /// Repeat-clear ending: the overlay alpha is tweened down over 0.15 seconds, then the same
    /// closing steps as the first-clear ending run.
    /// </summary>
    void ActStep_3_NoFirstClear()
    {
        screenColorChanger.TweenAlpha(1.0f, 0.0f, 0.15f, iTween.EaseType.linear, () =>
        {
            G.DispatchEvent(EventCreator.EndBossClearAct());

            PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);
            PlayNextActSchedule();
        });
    }

    void OnStartFinishAttackToBoss(EGameEvent _e)
    {
        // The event's trans is the attacker's transform, set by
        // EventCreator.StartFinishAttackToBoss.
        Transform fromTarget = _e.trans;
        // Checks every frame until the attacker's ground distance to the boss falls to 30% of the
        // distance measured now, then restores normal speed.
        StartCoroutine(CheckInDistance(fromTarget, boss.transform, 0.3f, () =>
         {
             StopSlowMode();
         }));
         // Ramps the game time scale from 1 toward 0.2 over 1.5 seconds.
         PlaySlowMode(0.2f, 1.5f);
    }

    void OnCrashFinishAttackToBoss(EGameEvent _e)
    {
        // Blocks the screen for the whole act; the final step closes this same block type.
        PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.normal);
        // Starts step 0, which relies on the index being -1, either from Init or from a finished
        // run.
        PlayNextActSchedule();
    }
    #endregion Act-related methods


    #region Common methods
    /// <summary>
    /// Runs _do after _delay seconds of Unity's scaled time, since WaitForSeconds follows
    /// Time.timeScale.
    /// </summary>
    IEnumerator DoAfterDelay(Action _do, float _delay)
    {
        yield return new WaitForSeconds(_delay);
        _do();
    }

    /// <summary>
    /// 여러 이펙트들이 추가될 경우, 실행이 완전히 끝나고 ActStep이 끝나도록 해 준다
    /// </summary>
    void PlayEffect(Action _onEnd)
    {
        // The wait is always one second, whatever the effect.
        StartCoroutine(DoAfterDelay(() =>
        {
            _onEnd();

        }, 1.0f));
    }
    #endregion Common methods

    #region Slow mode-related methods
    void PlaySlowMode(float _to, float _duration)
    {
        // The music fades out while time is slowed and fades back in at StopSlowMode.
        SingletonMB<SoundManager>.instance.FadeOutBgm();

        // Stopping the named tween first means a repeated call restarts the ramp instead of
        // running two tweens on the time scale.
        iTween.StopByName("BossClearActor_PlaySlowMode");
        // iTween calls UpdateSlowMode on this object at each update with the eased value moving
        // from 1 to _to.
        iTween.ValueTo(gameObject, iTween.Hash("name", "BossClearActor_PlaySlowMode",
                                                "from", 1, 
                                                "to", _to, 
                                                "time", _duration, 
                                                "easetype", iTween.EaseType.easeOutQuint,
                                                "onupdate", "UpdateSlowMode",
                                                "onupdatetarget", gameObject));
    }

    IEnumerator CheckInDistance(Transform _a, Transform _b, float _targetDistanceRate, Action _onInDistance)
    {
        // Distances are measured on the XZ plane, so height differences do not delay the trigger.
        Vector3 _aNoY = Vector3.zero;
        ConvertPosWithZeroY(ref _aNoY, _a.position);

        Vector3 _bNoY = Vector3.zero;
        ConvertPosWithZeroY(ref _bNoY, _b.position);        

        float _totalDistance = Vector3.Distance(_aNoY, _bNoY);
        float _curDistance = _totalDistance;
        // Example: a starting gap of 10 units with rate 0.3 triggers once the gap is 3 units or
        // less.
        float _targetDistance = _totalDistance * _targetDistanceRate;

        // Loops until the threshold is met; if it never is met, the coroutine runs until this
        // object is disabled or destroyed.
        while (true)
        {
            ConvertPosWithZeroY(ref _aNoY, _a.position);
            ConvertPosWithZeroY(ref _bNoY, _b.position);
            _curDistance = Vector3.Distance(_aNoY, _bNoY);

            if (_curDistance <= _targetDistance)
            {
                _onInDistance();
                break;
            }

            // Waits one frame between checks.
            yield return null;
        }
    }

    /// <summary>
    /// Writes through ref so that the loop can reuse its two vectors.
    /// </summary>
    void ConvertPosWithZeroY(ref Vector3 _dest, Vector3 _source)
    {
        _dest = _source;
        _dest.y = 0.0f;
    }

    void UpdateSlowMode(float _timeScale)
    {
        SetTimeScale(_timeScale);
    }

    /// <summary>
    /// Stops the ramp first, so it cannot overwrite the reset that follows, then forces the time
    /// scale back to 1.
    /// </summary>
    void StopSlowMode()
    {
        SingletonMB<SoundManager>.instance.FadeInBgm();

        iTween.StopByName("BossClearActor_PlaySlowMode");
        SetTimeScale(1.0f);
    }

    /// <summary>
    /// 인 게임 예술을 제대로 하려면 이 부분이 필요함
    /// </summary>
    /// <param name="_timeScale"></param>
    void SetTimeScale(float _timeScale)
    {
        // Every slow-mode change reaches Game.timeScale through this method.
        Game.timeScale = _timeScale;
    }
    #endregion Slow mode-related methods
}
