/*
 * Shows the stage clear or perfect banner and counts the bonus score label up toward the latest
 * total. Bonus events set the target and a per-frame step, and Update moves the shown value each
 * frame. The score sound starts when the score fade-in finishes after a first-score event, and
 * stops once the count settles after a final-score event.
 */
using System.Collections.Generic;
using UnityEngine;

public class PanelGameClearShow : BasePanel
{
    /// <summary>
    /// Values index stateList, so its entries must be ordered Clear, then Perfect.
    /// </summary>
    private enum StateType
    {
        Clear = 0,
        Perfect,
    }

    [SerializeField]
    private UILabel scoreLabel;
    [SerializeField]
    private AudioSource sfxScore;
    [SerializeField]
    private TweenAlpha tweenAlpahScore;

    [SerializeField]
    private List<GameObject> stateList;

    /// <summary>
    /// score holds the last rounded value shown, curr the animated value, and last the target
    /// total.
    /// </summary>
    int score;
    int currInt;
    float curr;
    float last;
    float step;

    bool isFirstScore;
    bool isFinalScore;

    public void Init(bool _perfect)
    {
        StartTweenDelay(() =>
        {
            SetState(_perfect);
        });
    }

    protected override void InitPanel()
    {
        autoStartTween = false;

        G.ED.AddEventListener<EScoreEvent>(SolvonorEventType.INCR_BONUS_SCORE, OnBonusScore);
        EventDelegate.Set(tweenAlpahScore.onFinished, OnShowScore);

        for (int i = 0; i < stateList.Count; i++)
        {
            stateList[i].SetActive(false);
        }

        base.InitPanel();
    }

    /// <summary>
    /// Adds step until the value reaches or passes last, then snaps it to last; the label is
    /// rewritten only when the rounded value changes, with thousands separators, as in +1,200.
    /// </summary>
    void Update()
    {
        if (curr == last)
        {
            if (isFinalScore)
            {
                isFinalScore = false;
                sfxScore.Stop();
            }
            return;
        }

        if (curr < last)
        {
            curr += step;
        }
        else
        {
            curr = last;
        }

        currInt = Mathf.RoundToInt(curr);

        if (currInt != score)
        {
            score = currInt;
            var scoreString = string.Format("+{0}", score.ToString("N0"));
            scoreLabel.text = scoreString;
        }
    }

    void SetState(bool _perfect)
    {
        for (int i = 0; i < stateList.Count; i++)
        {
            stateList[i].SetActive(false);
        }

        if (_perfect)
        {
            stateList[(int)StateType.Perfect].SetActive(true);
        }
        else
        {
            stateList[(int)StateType.Clear].SetActive(true);
        }
    }

    void OnBonusScore(EScoreEvent _e)
    {
        if (last == _e.total)
        {
            return;
        }

        last = _e.total;

        // Spreads the remaining distance over about one second of frames: 1200 to go at 0.02 s per
        // frame gives 1200 / 50 = 24 per frame, and never less than 1.
        step = (last - curr) / (1.0f / Time.deltaTime);
        if (step < 1.0f)
        {
            step = 1.0f;
        }

        if (_e.first)
        {
            isFirstScore = true;
        }

        if (_e.final)
        {
            isFinalScore = true;
        }
    }

    void OnShowScore()
    {
        if (isFirstScore)
        {
            isFirstScore = false;
            sfxScore.Play();
        }
    }
}
