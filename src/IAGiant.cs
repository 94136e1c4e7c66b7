/*
 * Puts the car into giant mode and tweens its scale up, then back down on rollback, using two
 * prebuilt DOTween sequences that are kept and replayed. Execute and Rollback set the isGiantMode
 * flag, stop any sequence already playing, pass the chosen one to WELVANIXTween and dispatch a
 * giant-state event. seq tracks the sequence currently playing.
 */
using UnityEngine;
using DG.Tweening;

public class IAGiant : ItemActionBase
{
    Sequence seq;
    Sequence seqGiant;
    Sequence seqRollback;

    public IAGiant(ItemActionManager _owner)
    {
        owner = _owner;
        type = TYPE_ITEM.giant;

        seqGiant = DOTween.Sequence().SetLoops(1, LoopType.Yoyo);
        // Turning auto-kill off keeps the sequence alive after it completes, so it can play again
        // on each use.
        seqGiant.SetAutoKill(false);
        // Overshoots to 1.6 over 0.4 s, then settles at 1.5 over 0.1 s, for 0.5 s in all.
        seqGiant
            .Insert(0f, owner.ctlCar.compTransform.DOScale(new Vector3(1.6f, 1.6f, 1.6f), 0.4f).SetEase(Ease.OutSine))
            .Insert(0.4f, owner.ctlCar.compTransform.DOScale(new Vector3(1.5f, 1.5f, 1.5f), 0.1f).SetEase(Ease.InSine));


        seqRollback = DOTween.Sequence().SetLoops(1, LoopType.Yoyo);
        seqRollback.SetAutoKill(false);
        // Dips below normal size to 0.85, then returns to 1.
        seqRollback
            .Insert(0f, owner.ctlCar.compTransform.DOScale(new Vector3(0.85f, 0.85f, 0.85f), 0.4f).SetEase(Ease.OutSine))
            .Insert(0.4f,owner.ctlCar.compTransform.DOScale(Vector3.one, 0.1f).SetEase(Ease.InSine));
    }

    public override void Execute()
    {
        owner.ctlCar.ctlParam.isGiantMode = true;

        owner.ctlCar.compTransform.localScale = Vector3.one;
        KillTween();
        seq = seqGiant;
        WELVANIXTween.Add(seq, OnTweenEnd);

        G.ED.DispatchEvent(EventCreator.CarParamChangeEvent("giant", true));
    }

    public override void Rollback(bool _immediately = false)
    {
        owner.ctlCar.ctlParam.isGiantMode = false;
        // An immediate rollback skips the tween and snaps the scale straight back to 1.
        if (_immediately)
        {
            KillTween();
            owner.ctlCar.compTransform.localScale = Vector3.one;
        }
        else
        {
            owner.ctlCar.compTransform.localScale = new Vector3 (1.5f, 1.5f, 1.5f);
            KillTween();
            seq = seqRollback;
            WELVANIXTween.Add(seq, OnTweenEnd);
        }

        G.ED.DispatchEvent(EventCreator.CarParamChangeEvent("giant", false));

        G.DispatchEvent(EventCreator.EndGiant());

        owner.ctlCar.ctlParam.status.SetMomentaryShield(1f);
    }

    /// <summary>
    /// Only pauses the sequence; with auto-kill off it stays usable for the next play.
    /// </summary>
    public void KillTween()
    {
        if (seq != null)
        {
            seq.Pause();
        }
        seq = null;
    }

    private void OnTweenEnd(Sequence _tween)
    {
        KillTween();
    }
}
