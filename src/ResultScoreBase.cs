/*
 * Base for result-score panels: Init builds a ScheduleControl from the subclass's GetScheduleList,
 * and PlayAct and SkipAct forward to it. Init must run first, or scheduleControl is null.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class ResultScoreBase : MonoBehaviour {
	[SerializeField]
	protected NumberPlusActor totalScore;
	
	private ScheduleControl scheduleControl;
	
	
	
	public virtual void Init()
	{
		InitActScheduler();
	}
	
	public void PlayAct(System.Action _onEnd)
	{
		scheduleControl.Play(_onEnd);
	}
	
	public void SkipAct(System.Action _onEnd)
	{
		scheduleControl.Skip(_onEnd);
	}
	
	
	protected virtual List<Schedule> GetScheduleList()
	{
		return new List<Schedule>();
	}
	




	/// <summary>
	/// The caller must pass this to StartCoroutine; it runs _do once after _delay seconds.
	/// </summary>
	protected IEnumerator DoAfterDelay(float _delay, System.Action _do)
	{
		yield return new WaitForSeconds(_delay);
		
		_do();
	}
	


	private void InitActScheduler()
	{
		scheduleControl = new ScheduleControl();
		scheduleControl.AddSchedule(GetScheduleList());
	}
}
