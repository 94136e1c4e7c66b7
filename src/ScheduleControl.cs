using UnityEngine;
using System.Collections.Generic;
using System.Collections;

/// <summary>
/// Runs a list of schedules one after another, each started only when the previous one reports its
/// end; a skip finishes the rest in the same order.
/// </summary>
public class ScheduleControl {
	private List<Schedule> scheduleList = new List<Schedule>();
	private System.Action onEndPlay = () => {};
	
	private int curScheduleIndex;
	private Task playCoroutine;


	
	public ScheduleControl()
	{
	}
	
	
	public void AddSchedule(List<Schedule> _scheduleList)
	{
		for(int i=0; i<_scheduleList.Count; i++)
		{
			AddSchedule(_scheduleList[i]);
		}
	}
	
	
	public void AddSchedule(Schedule _schedule)
	{
		scheduleList.Add(_schedule);
	}
	
	
	public void Play(System.Action _onEnd)
	{
		this.onEndPlay = _onEnd;
		this.playCoroutine = new Task(this.Play_Coroutine(0));
	}
	
	public void Skip(System.Action _onEnd)
	{
		StopPlaying();

		int _to = scheduleList.Count -1;
		// Skipping starts at the schedule that was playing, so schedules already finished are not
		// skipped again.
		new Task(this.Skip_Coroutine(curScheduleIndex, _to, () => {
			_onEnd.Invoke();
		}));
	}
	
	
	private void StopPlaying()
	{
		if(playCoroutine != null)
		{
			playCoroutine.Stop();
		}
	}

	
	private IEnumerator Skip_Coroutine(int _from, int _to, System.Action _onEnd)
	{
		bool _skipEnd = false;
		int _index = _from;

		scheduleList[_index].Skip(() => {
			_skipEnd = true;
		});
		
		while(true)
		{
			if(_skipEnd == true)
			{
				// Advances only after the current skip reports its end, so a skip that ends on a
				// later frame still keeps the order.
				if(_to <= _index)
				{
					_onEnd();
					break;
				}
				
				_index++;
				_skipEnd = false;
				scheduleList[_index].Skip(() => {
					_skipEnd = true;
				});
			}
			
			yield return null;
		}
	}

	

	private IEnumerator Play_Coroutine(int _fromIndex)
	{
		bool _playEnd = false;
		// The index of the playing schedule is shared with Skip, which resumes from it.
		curScheduleIndex = _fromIndex;
		int _to = scheduleList.Count -1;
		
		scheduleList[curScheduleIndex].Play(() => {
			_playEnd = true;
		});
		
		while(true)
		{
			if(_playEnd == true)
			{
				if(_to <= curScheduleIndex)
				{
					// Reset to -1 once the last schedule ends.
					curScheduleIndex = -1;
					onEndPlay();
					break;
				}
				
				curScheduleIndex++;
				_playEnd = false;
				scheduleList[curScheduleIndex].Play(() => {
					_playEnd = true;
				});
			}
			
			yield return null;
		}
	}
}
