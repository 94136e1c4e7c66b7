/*
 * Builds a race ranking from the stage's ghosts plus the player's own entry, which is inserted at
 * the player's result rank. Each row that has data is activated and given rank i + 1; rows beyond
 * the data stay hidden. PlayAct slides the rows in from the last to the first with a short delay
 * between them, and only the first row's finish reports completion. SkipAct stops that coroutine
 * and snaps every row into place.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RaceRankBase : MonoBehaviour
{
    [SerializeField]
    private List<ItemPanelGameRaceResultBase> raceRankItemList;

    /// <summary>
    /// Delay in seconds between starting one row's act and the next.
    /// </summary>
    private readonly float DELAY_ACT_PER_ITEM = 0.1f;

    private Coroutine actCoroutine;

    public virtual void Init(bool _isClear)
    {
        for (int i = 0; i < raceRankItemList.Count; ++i)
        {
            raceRankItemList[i].gameObject.SetActive(false);
        }

        List<DUserGhost> raceInfos = new List<DUserGhost>(G.LOBBY_RAC.stage.ghostUsers);
        InsertMyInfo(raceInfos, _isClear);

        for (int i = 0; i < raceInfos.Count; ++i)
        {
            // Entries beyond the number of rows are dropped, so a list with more racers than rows
            // shows only the top ones.
            if (raceRankItemList.Count <= i)
            {
                break;
            }

            raceRankItemList[i].gameObject.SetActive(true);

            int rank = i + 1;
            raceRankItemList[i].Init(rank, raceInfos[i]);
        }
    }

    public void PlayAct(System.Action _onEnd)
    {
        actCoroutine = StartCoroutine(PlayAct_Coroutine(_onEnd));
    }

    private IEnumerator PlayAct_Coroutine(System.Action _onEnd)
    {
        // Rows play bottom-up: with 3 rows, row 2 starts, row 1 follows 0.1 s later and row 0
        // another 0.1 s later, and row 0's finish calls _onEnd.
        for (int i = raceRankItemList.Count - 1; 0 <= i; --i)
        {
            if (i == 0)
            {
                raceRankItemList[i].PlayAct(() =>
                {
                    _onEnd();
                });
                break;
            }

            raceRankItemList[i].PlayAct(() =>
            {
                
            });

            yield return new WaitForSeconds(DELAY_ACT_PER_ITEM);
        }
    }

    public void SkipAct(System.Action _onEnd)
    {
        if(null != actCoroutine)
        {
            // Stopping the coroutine keeps it from starting more rows after they have been
            // snapped.
            StopCoroutine(actCoroutine);
        }

        // Every row is snapped, including rows already played; only row 0's callback calls _onEnd,
        // and it does so during this loop.
        for (int i = raceRankItemList.Count - 1; 0 <= i; --i)
        {
            if (i == 0)
            {
                raceRankItemList[i].SkipAct(() =>
                {
                    _onEnd();
                });
            }
            else
            {
                raceRankItemList[i].SkipAct(() =>
                {

                });
            }
        }
    }

    private IEnumerator DoAfterDelay(float _delay, System.Action _do)
    {
        yield return new WaitForSeconds(_delay);

        _do();
    }

    private void InsertMyInfo(List<DUserGhost> _raceInfos, bool _isClear)
    {
        // A fresh entry built from G.ME and the race result, so the stage's ghost list itself is
        // not modified.
        DUserGhost myInfo = new DUserGhost(G.ME.uid);
        myInfo.name = G.ME.name;
        if (_isClear)
        {
            myInfo.time = Game.result.time;
        }
        else
        {
            // A failed run records a time of 0.
            myInfo.time = 0f;
        }        
        // Rank 1 inserts at index 0; with two ghosts and rank 3 the player goes to index 2, after
        // both ghosts. A rank outside 1 to count + 1 makes Insert throw.
        int order = Game.result.rank - 1;

        _raceInfos.Insert(order, myInfo);
    }
}
