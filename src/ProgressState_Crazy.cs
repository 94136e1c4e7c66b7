/*
 * Shows crazy-mode stage progress as a row of step icons. Each step is set to Clear, Play, Lock or
 * Fail by comparing its index with the stage to clear. Init sets the icons at once. PlayAct_Clear
 * or PlayAct_Fail runs a coroutine that scales the row in, animates every step to Lock, then
 * animates the steps up to the current one to their result. The matching Skip method stops that
 * coroutine, snaps to the final look and calls its own callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ProgressState_Crazy : MonoBehaviour
{
	[SerializeField] private TweenScale 			tweenShow;
	[SerializeField] private List<ProgressStep_Crazy> 	stepList;

	private int stageToClear;
	private int failStage;

	private Coroutine coroutineAct;

	public void Init(int _stageToClear, int _failStage)
	{
		Init(_stageToClear);

		failStage = _failStage;
		// The fail mark is applied after the regular icons, replacing the state GetState gave that
		// step.
		SetIcon(failStage, ProgressStep_Crazy.State.Fail);
	}

	public void Init(int _stageToClear)
	{
		stageToClear = _stageToClear;

		SetState();
		InitTweenShow();
	}

	public void PlayAct_Clear(System.Action _onEnd)
	{
		coroutineAct = StartCoroutine(PlayAct_Coroutine(true, _onEnd));
	}

	public void SkipAct_Clear(System.Action _onEnd)
	{
		SkipAct();

		SetIcon(stageToClear, ProgressStep_Crazy.State.Clear);

		_onEnd();
	}

	public void PlayAct_Fail(System.Action _onEnd)
	{
		coroutineAct = StartCoroutine(PlayAct_Coroutine(false, _onEnd));
	}

	public void SkipAct_Fail(System.Action _onEnd)
	{
		SkipAct();

		SetIcon(stageToClear, ProgressStep_Crazy.State.Fail);

		_onEnd();
	}

	private void ClearState()
	{
		Transform stepTrans = null;
		// Steps are found by child name Step_1 through Step_stageLimit, so those children must
		// exist.
		for (int i = 1; i <= G.LOBBY_CRA.stageLimit; i++)
		{
			stepTrans = transform.Find(string.Format("Step_{0}", i));

			for (int j = 0; j < stepTrans.childCount; j++)
			{
				NGUITools.SetActive(stepTrans.GetChild(j).gameObject, false);
			}
		}
	}

	private void InitTweenShow()
	{
		if (tweenShow)
		{
			tweenShow.enabled = false;
			tweenShow.transform.localScale = tweenShow.from;
		}
	}

	private void SetState()
	{
		for (int i = 0; i < stepList.Count; i++)
		{
			SetIcon(i, GetState(i));
		}
	}

	private ProgressStep_Crazy.State GetState(int _targetStage)
	{
		ProgressStep_Crazy.State state = ProgressStep_Crazy.State.None;

		// With stageToClear 2, steps 0 and 1 are Clear, step 2 is Play, and step 3 onward is Lock.
		if (_targetStage < stageToClear)
		{
			state = ProgressStep_Crazy.State.Clear;
		}
		else if (_targetStage == stageToClear)
		{
			state = ProgressStep_Crazy.State.Play;
		}
		else
		{
			state = ProgressStep_Crazy.State.Lock;
		}

		return state;
	}

	private void SetIcon(int _targetStage, ProgressStep_Crazy.State _state)
	{
		// The index must lie within stepList, so stageToClear must be a valid step for the skip
		// methods.
		stepList[_targetStage].SetState(_state);
	}

	IEnumerator DoAfterDelay(float _delay, System.Action _do)
	{
		yield return new WaitForSeconds(_delay);

		_do();
	}

	#region PlayAct
	IEnumerator PlayAct_Coroutine(bool _clear, System.Action _onEnd)
	{
		// Clear
		ClearState();

		// Tween Show
		tweenShow.enabled = true;
		tweenShow.ResetToBeginning();
		tweenShow.PlayForward();

		yield return new WaitForSeconds(tweenShow.duration);


		// Sub Tween
		for (int i = 0; i < stepList.Count; i++)
		{
			stepList[i].SetState(ProgressStep_Crazy.State.Lock, true, 0.1f, () => { });
			yield return new WaitForSeconds(0.1f);
		}


		// Tween Sub
		ProgressStep_Crazy.State state = ProgressStep_Crazy.State.None;
		for (int i = 0; i < stepList.Count; i++)
		{
			state = GetState(i);
			// The walk stops at the first Lock, so only steps up to stageToClear animate, and the
			// Play step becomes Clear or Fail.
			if (state == ProgressStep_Crazy.State.Lock)
				break;

			if (state == ProgressStep_Crazy.State.Play)
			{
				if (_clear == true)
					state = ProgressStep_Crazy.State.Clear;
				else
					state = ProgressStep_Crazy.State.Fail;
			}

			stepList[i].SetState(state, true, 0.1f, () => {});
			yield return new WaitForSeconds(0.1f);
		}

		yield return new WaitForSeconds(0.1f);

		// With five steps and stageToClear 2, this runs 0.5 + 0.3 + 0.1 seconds after the show
		// tween ends.
		_onEnd();
	}

	private void SkipAct()
	{
		if (coroutineAct != null)
		{
			// A stopped coroutine never calls its PlayAct callback; the skip method calls its own
			// instead.
			StopCoroutine(coroutineAct);
		}

		tweenShow.enabled = false;
		tweenShow.transform.localScale = tweenShow.to;

		// The failStage given to Init is not applied again here.
		SetState();
	}
	#endregion
}
