/*
 * Moves one highlight marker onto one of the fixed markers in naviOffList. The marker is picked by
 * how far the focused stage sits through the total stage count. Init must set that total before
 * SetFocus is called.
 */
using System.Collections.Generic;
using UnityEngine;

public class FocusStageNavigation : MonoBehaviour
{
	[SerializeField] private List<GameObject> naviOffList;
	[SerializeField] private GameObject naviOn;

	private int totalStageNum;

	public void Init(int _totalStageNum)
	{
		totalStageNum = _totalStageNum;
	}

	/// <summary>
	/// The rate is (index + 1) / total * 100, and index 0 or below gives rate 0 and slot 0.
	/// Example: index 4 of 20 gives 25, which is slot 2.
	/// </summary>
	public void SetFocus(int _focusIndex)
	{
		float _rate = 0f;
		if(0 < _focusIndex)
		{
			_rate = ((float)(_focusIndex + 1))/(float)totalStageNum * 100;
		}
		
		int _naviIndex = GetNaviIndex(_rate);
		naviOn.transform.position = naviOffList[_naviIndex].transform.position;
	}

	/// <summary>
	/// Range ends overlap, and the earlier branch wins, so exactly 30 gives 2. A rate above 80 and
	/// under 100 gives 8, and 100 or more gives 9. naviOffList therefore needs ten entries to cover
	/// the full range.
	/// </summary>
	private int GetNaviIndex(float _rate)
	{
		if(_rate == 0f)
		{
			return 0;
		}
		else if(0 < _rate && _rate <= 20f)
		{
			return 1;
		}
		else if(IsIn(_rate, 20f, 30f))
		{
			return 2;
		}
		else if(IsIn(_rate, 30f, 40f))
		{
			return 3;
		}
		else if(IsIn(_rate, 40f, 50f))
		{
			return 4;
		}
		else if(IsIn(_rate, 50f, 60f))
		{
			return 5;
		}
		else if(IsIn(_rate, 60f, 70f))
		{
			return 6;
		}
		else if(IsIn(_rate, 70f, 80f))
		{
			return 7;
		}
		else if(_rate < 100f)
		{
			return 8;
		}

		return 9;
	}

	private bool IsIn(float _rate, float _minRange, float _maxRange)
	{
		return _minRange <= _rate && _rate <= _maxRange;
	}
}
