/*
 * Shows a coin amount through a NumberPlusActor. Init stores the amount and displays 0, PlayAct
 * counts up by that amount with 0.2, and SkipAct or UpdateCoin display it directly.
 */
using UnityEngine;

public class ResultCoin : MonoBehaviour
{
    [SerializeField] NumberPlusActor coinActor;

    int coin;

    public void Init(int _coin)
    {
        coin = _coin;

        coinActor.SetNumberDirectly(0);
    }

    public void UpdateCoin()
    {
        coinActor.SetNumberDirectly(coin);
    }

    public void PlayAct(System.Action _onEnd)
    {
        coinActor.Plus(coin, 0.2f, ()=> 
        {
            _onEnd();
        });
    }

    public void SkipAct(System.Action _onEnd)
    {
        coinActor.Stop();
        coinActor.SetNumberDirectly(coin);
        _onEnd();
    }
}
