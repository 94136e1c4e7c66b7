/*
 * One progress step icon that holds a GameObject, a position tween and a scale tween for each
 * state, all indexed by the State value. SetState hides every state object and shows the chosen
 * one, then either plays its tweens for the given duration or snaps them to their end values.
 */
using System.Collections.Generic;
using UnityEngine;

public class ProgressStep_Crazy : MonoBehaviour
{
	#region External method
	public void Reset()
	{
		SetState(State.Lock);
	}

	public void SetState(State _state)
	{
		SetState(_state, false, 0.0f, () => { });
	}

	public void SetState(State _state, bool _act, float _duration, System.Action _onEnd)
	{
		ClearState();


		// Lock 0 through Fail 3 map to list slots; None (-1) is not a valid index.
		NGUITools.SetActive(stateList[(int)_state], true);

		if (_act == true)
		{
			// st. tween pos
			tweenPosList[(int)_state].enabled = true;
			tweenPosList[(int)_state].duration = _duration;
			tweenPosList[(int)_state].ResetToBeginning();
			tweenPosList[(int)_state].PlayForward();

			tweenScaleList[(int)_state].enabled = true;
			tweenScaleList[(int)_state].duration = _duration;
			tweenScaleList[(int)_state].ResetToBeginning();
			tweenScaleList[(int)_state].PlayForward();
			// onEnd runs when the scale tween finishes, not the position tween.
			tweenScaleList[(int)_state].SetOnFinished(()=>
			{
				_onEnd();
			});
		}
		else
		{
			tweenPosList[(int)_state].enabled = false;
			tweenPosList[(int)_state].transform.localPosition = tweenPosList[(int)_state].to;

			tweenScaleList[(int)_state].enabled = false;
			tweenScaleList[(int)_state].transform.localScale = tweenScaleList[(int)_state].to;
		}
	}
	#endregion

	private void Awake()
	{
		// The loop uses tweenPosList's length, so tweenScaleList needs at least as many entries.
		for (int i = 0; i < tweenPosList.Count; i++)
		{
			tweenPosList[i].enabled = false;
			tweenScaleList[i].enabled = false;
		}

		ClearState();
	}

	private void ClearState()
	{
		for (int i = 0; i < stateList.Count; i++)
		{
			NGUITools.SetActive(stateList[i], false);
		}
	}

	public enum State : int
	{
		None	= -1,
		Lock 	= 0,
		Clear 	= 1,
		Play 	= 2,
		Fail	= 3
	};
	[SerializeField] private List<GameObject> 	stateList;
	[SerializeField] private List<TweenPosition> 	tweenPosList;
	[SerializeField] private List<TweenScale> 	tweenScaleList;
}
