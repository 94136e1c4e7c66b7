/*
 * Animates a number label from its current value to a new total over a duration, one step per
 * frame, and calls a callback on arrival. Init sets the start value without animating. Each Plus
 * stops any running animation, adds to the target and starts a rising or falling coroutine. Rising
 * animations can pause at listed checkpoints. cur holds the displayed value and carries over
 * between calls, so an interrupted animation resumes from where it stopped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NumberPlusActor : MonoBehaviour {

	[SerializeField]
	private UILabel lblNumber;

    private readonly float DELAY = 0.5f;
	private readonly float DEFAULT_DURATION = 0.8f;

	private float from;
	private float to;
	private float cur;
    private float duration;
	private Coroutine coroutineUpdateNumber;
	private Action onEnd = delegate {};

	public void Init(float _from) {
		from = _from;
		to = from;
		cur = from;

		SetNumberDirectly(cur);
	}

	public void Plus(float _plusNum) {
		// These overloads fall back to a 0.8 second duration and a no-op callback.
		this.Plus(_plusNum, DEFAULT_DURATION, delegate {});
	}

	public void Plus(float _plusNum, Action _onEnd) {
		this.Plus(_plusNum, DEFAULT_DURATION, _onEnd);
	}

	public void Plus(float _plusNum, float _duration, Action _onEnd) {
		Plus(_plusNum, _duration, null, _onEnd);
	}

    public void Plus(float _plusNum, float _duration, List<int> _delayNums, Action _onEnd) {
        this.Stop();

        // Added to the previous target, not to cur: after Plus(100) from 0 is interrupted at 40,
        // Plus(50) animates from 40 to 150.
        this.to += _plusNum;
        this.duration = _duration;
        this.onEnd = _onEnd;

        // A zero amount takes the rising path and calls onEnd at once when cur already equals to.
        if(0.0f <= _plusNum) {
            this.coroutineUpdateNumber = this.StartCoroutine(this.UpdatePlus(_delayNums));
        } else {
            this.coroutineUpdateNumber = this.StartCoroutine(this.UpdateMinus());
        }
    }

	public void Stop() {
		if(this.coroutineUpdateNumber != null) {
			this.StopCoroutine(this.coroutineUpdateNumber);
		}
	}

	public void SetNumberDirectly(float _num) {
		// Rounds to the nearest integer before formatting with thousands grouping.
		lblNumber.text = string.Format("{0}", Mathf.RoundToInt(_num).ToString("N0"));
	}

	public float GetCurNumber() {
		return cur;
	}

	private IEnumerator UpdatePlus(List<int> _delayNums) {
		// The step is sized from the first frame's deltaTime: 0 to 100 over 0.8 s at 0.02 s per
		// frame gives 40 steps of 2.5.
		float _step = (this.to - this.cur)/(duration/Time.deltaTime);
		bool _delay = false;

        // Index of the first checkpoint above cur; if none is above, checkpoints are dropped. With
        // checkpoints 30 and 60 and cur 0, the count stops at 30, holds for DELAY, then continues
        // toward 60.
        int _delayNumIndex = -1;
		if(_delayNums != null) {
			for(int _index=0; _index<_delayNums.Count; ++_index) {
				if(this.cur < _delayNums[_index]) {
					_delayNumIndex = _index;
					break;
				}
			}

			if(_delayNumIndex == -1) {
				_delayNums = null;
			}
		}

		while(true) {
			if(this.cur == this.to) {
				this.onEnd();
				break;
			}

			this.cur += _step;
			if(_delayNums != null && _delayNums[_delayNumIndex] <= this.cur) {
				// Snapping to the checkpoint shows its exact value during the pause.
				this.cur = _delayNums[_delayNumIndex];
                _delay = true;

				if(_delayNumIndex == _delayNums.Count-1) {
					_delayNums = null;
				} else {
					++_delayNumIndex;
				}
			}

			if(this.to < this.cur) {
				// Clamped so the last step never passes the target.
				this.cur = this.to;
			} 

			this.SetNumberDirectly(this.cur);

			if(_delay) {
				yield return new WaitForSeconds(DELAY);
				_delay = false;
			}

			yield return null;
		}
	}

	private IEnumerator UpdateMinus() {
		// The step is negative here because to lies below cur.
		float _step = (this.to - this.cur)/(duration/Time.deltaTime);

		while(true) {
			if(this.cur == this.to) {
				this.onEnd();
				break;
			}

			if(this.to < this.cur) {
				this.cur += _step;
			} else {
				this.cur = this.to;
			}

			this.SetNumberDirectly(this.cur);

			yield return null;
		}
	}
}
