/*
 * Shows the player's placing as a localized label and a single UITweener, which may be a
 * TweenPosition or a TweenScale. PlayAct plays the tween forward and SkipAct jumps it to its to
 * value.
 */
using UnityEngine;

public class ResultMyRank : MonoBehaviour
{
    [SerializeField] UILabel lblRank;
    [SerializeField] UITweener tween;
    
    /// <summary>
    /// Ranks 1 to 5 each pick their own localization key, and any other rank leaves the label
    /// empty. The tween is reset either way.
    /// </summary>
    public void Init(int _rank)
    {
        string textRank = string.Empty;
        switch (_rank)
        {
            case 1: textRank = Localization2.Get("@AD_0322"); break;
            case 2: textRank = Localization2.Get("@AD_0323"); break;
            case 3: textRank = Localization2.Get("@AD_0324"); break;
            case 4: textRank = Localization2.Get("@AD_0325"); break;
            case 5: textRank = Localization2.Get("@AD_0326"); break;
            default: textRank = string.Empty; break;
        }
        
        lblRank.text = textRank;
        Init();
    }

    public void Init()
    {
        InitTween(tween);
    }

    public void PlayAct(System.Action _onEnd)
    {
        PlayTween(this.tween, ()=> 
        {
            _onEnd();
        });
    }

    public void SkipAct(System.Action _onEnd)
    {
        SkipTween(this.tween);
        _onEnd();
    }

    /// <summary>
    /// For a tweener of any other type, only enabled is cleared and no transform is reset.
    /// </summary>
    void InitTween(UITweener _tween)
    {
        _tween.enabled = false;
        if (_tween is TweenPosition)
        {
            _tween.transform.localPosition = (_tween as TweenPosition).from;
        }
        else if (_tween is TweenScale)
        {
            _tween.transform.localScale = (_tween as TweenScale).from;
        }
    }

    /// <summary>
    /// Set replaces earlier onFinished callbacks, so only this act's _onEnd runs when the tween
    /// finishes.
    /// </summary>
    void PlayTween(UITweener _tween, System.Action _onEnd)
    {
        _tween.ResetToBeginning();
        _tween.PlayForward();

        EventDelegate.Set(_tween.onFinished, () => 
        {
            _onEnd();
        });
    }

    void SkipTween(UITweener _tween)
    {
        _tween.enabled = false;
        if (_tween is TweenPosition)
        {
            _tween.transform.localPosition = (_tween as TweenPosition).to;
        }
        else if (_tween is TweenScale)
        {
            _tween.transform.localScale = (_tween as TweenScale).to;
        }        
    }
}
