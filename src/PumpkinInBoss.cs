using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Class holding pumpkin for director act of first clearing adventure boss
/// </summary>
public class PumpkinInBoss : MonoBehaviour
{
    [SerializeField] WELVANIXAnimation anim = null;
    [SerializeField] GameObject model = null;
    [SerializeField] Transform solvonorStone = null;


    public void Init(Vector3 _solvonorStoneStartTargetPos)
    {
        SetStartPos(_solvonorStoneStartTargetPos);
        Hide();
    }

    public void PlaySolvonorStoneGetAct(Action _onEnd)
    {
        Show();

        StartCoroutine(PlayAni("Get", () =>
           {
             Hide();
             _onEnd();
           }));
    }
    
    public void Show()
    {
        model.SetActive(true);
    }

    /// <summary>
    /// Moves the whole pumpkin so its solvonor stone child lands on the target position.
    /// </summary>
    void SetStartPos(Vector3 _solvonorStoneStartTargetPos)
    {
        Vector3 deltaBetweenPumpkinAndSolvonorStone = _solvonorStoneStartTargetPos - solvonorStone.position;
        transform.position = transform.position + deltaBetweenPumpkinAndSolvonorStone;
    }

    void Hide()
    {
         model.SetActive(false);
    }

    /// <summary>
    /// Waits one frame before polling so IsPlaying reflects the animation just started.
    /// </summary>
    IEnumerator PlayAni(string _aniName, Action _onEnd)
    {
        anim.Play(_aniName);

        yield return null;

        while (true)
        {
            if (anim.IsPlaying(_aniName) == false)
            {
                _onEnd();
                break;
            }

            yield return null;
        }
    }
}
