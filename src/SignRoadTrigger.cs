/*
 * A road piece that falls away after the car has entered its trigger hitCountMax times. Its
 * direction mode decides which headings count: none skips the check, dir4 needs an exact match,
 * axis also accepts the index two steps on, and other values accept any heading. On the final hit
 * the collider is disabled and a DOTween sequence drops the road. When the sequence completes, the
 * sign's GameObject is destroyed.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class SignRoadTrigger : SignBase {
    public int hitCountMax = 1;
    public float delay = 0.3F;
    public float duration = 0.2F;
    public float fallDist = 3F;

    [NonSerialized]
    public int hitCount;
    public Transform road;
    public TYPE_CHECK_DIRECTION direction;

    protected Sequence tween;

    protected override void Awake() {
        base.Awake();
        useTriggerEnter = true;
    }

    protected override bool GetCheckDirection() {
        // Read in the base Awake, so direction must already hold its serialized value then.
        if (direction == TYPE_CHECK_DIRECTION.none) { return false; }
        return true;
    }

    public override bool IsCorrectDirection(int _dirIdx) {
        if (direction == TYPE_CHECK_DIRECTION.dir4) {
            return dirIdx == _dirIdx;
        } else if (direction == TYPE_CHECK_DIRECTION.axis) {
            return dirIdx == _dirIdx || MathUtil.AddDirectionIndex(dirIdx, 2) == _dirIdx;
        } else {
            return true;
        }
    }

    public override void OnSignAction(CarActor _ctlCar) {
        base.OnSignAction(_ctlCar);

        hitCount++;
        // With hitCountMax 3, the first two hits only count and the third one drops the road. Any
        // value of 1 or less drops it on the first hit.
        if (hitCount < hitCountMax) {
            return;
        }

        // The collider is disabled first so no further entries are counted while the road falls.
        gameObject.GetComponent<Collider>().enabled = false;

        DoFall();
    }

    void DoFall() {

        // After delay seconds, the road moves down by fallDist and scales to one over duration
        // seconds, both with an OutSine ease.
        tween = DOTween.Sequence()
            .SetLoops(1, LoopType.Yoyo)
            .Insert(delay, road.DOMoveY(road.position.y - fallDist, duration).SetEase(Ease.OutSine))
            .Insert(delay, road.DOScale(Vector3.one, duration).SetEase(Ease.OutSine));

        WELVANIXTween.Add(tween, DoFall_End);
    }

    /// <summary>
    /// Kills the stored sequence and destroys this sign's GameObject, not the road transform.
    /// </summary>
    void DoFall_End(Sequence _tween) {
        if (tween != null) {
            tween.Pause();
            tween.Kill();
        }
        tween = null;

        if (gameObject != null) {
            Destroy(gameObject);
        }
    }
}
