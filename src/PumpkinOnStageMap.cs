/*
 * Drives a pumpkin figure on the stage map. Init places it at a 1-based path order and hands the
 * path to its StageMapCharacterMover. Move plays the run animation and sound while the mover walks
 * the path. SendSolvonorStoneToBoss turns toward the boss, plays Arrive, launches the stone after
 * 0.4 s and hides the pumpkin once Arrive stops playing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PumpkinOnStageMap : MonoBehaviour
{
    [SerializeField] private SolvonorStoneOfPumpkin solvonorStone;

    [SerializeField] private Animation anim;
    [SerializeField] private AudioSource sfxMove;

    private StageMapCharacterMover mover;

    public void Init(int _curPathOrder, List<Vector3> _allPathPosList)
    {
        // Path orders are 1-based: order 1 maps to _allPathPosList[0].
        transform.position = _allPathPosList[_curPathOrder - 1];
        transform.localScale = SceneLobby.CHARACTER_SCALE;

        mover = gameObject.GetComponent<StageMapCharacterMover>();
        mover.Init(transform, _curPathOrder, _allPathPosList);
    }

    public void Fall(System.Action _onEnd)
    {
        anim.Play("Start");

        StartCoroutine(CheckAniEnd("Start", _onEnd));
    }

    public void Move(List<int> _targetPathOrderList, List<Vector3> _targetPathPosList, float _duration, System.Action _onMoveEnd)
    {
        anim.Play("Run");
        sfxMove.Play();

        // The mover gets 2.5 times the given duration, so 1 s becomes 2.5 s; its per-step callback
        // does nothing.
        mover.Move(_targetPathOrderList, _targetPathPosList, false, _duration * 2.5f, (int _pathOrder) => {}, () =>
        {
            sfxMove.Stop();
            _onMoveEnd();
        });
    }

    public void SendSolvonorStoneToBoss(Transform _boss)
    {
        SetDirection(_boss.position);

        anim.Play("Arrive");

        StartCoroutine(DoAfterDelay(0.4f, () =>
        {
            solvonorStone.Move(_boss, 0.7f);
        }));

        StartCoroutine(CheckAniEnd("Arrive", () =>
        {
            G.DispatchEvent(EventCreator.HidePumpkinAfterSendSolvonorStone());
            gameObject.SetActive(false);
        }));
    }

    /// <summary>
    /// Faces the target on the horizontal plane and then turns 180 degrees, so the transform's
    /// forward ends up pointing away from the target.
    /// </summary>
    private void SetDirection(Vector3 _to)
    {
        Vector3 lookPos = _to - transform.position;
        lookPos.y = 0;
        Vector3 newRot = transform.position + lookPos;

        transform.LookAt(newRot);
        transform.Rotate(Vector3.up, 180);
    }

    private IEnumerator DoAfterDelay(float _delay, System.Action _do)
    {
        yield return new WaitForSeconds(_delay);

        _do();
    }

    /// <summary>
    /// Checks once per frame and calls _onAniEnd exactly once, on the first check where the clip is
    /// not playing, which is immediately if it is not playing at the start.
    /// </summary>
    private IEnumerator CheckAniEnd(string _animName, System.Action _onAniEnd)
    {
        while (true)
        {
            if (!anim.IsPlaying(_animName))
            {
                _onAniEnd();
                break;
            }

            yield return null;
        }
    }
}
