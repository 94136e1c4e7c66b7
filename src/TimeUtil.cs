/*
 * Converts between Unix timestamps and DateTime, and formats second counts as clock strings or
 * localized unit text.
 */
using UnityEngine;
using System;

using DG.Tweening.Core.Easing;

public class TimeUtil
{
	private static DateTime unixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	public const int DT_MINUTE 	= 60;
	public const int DT_HOUR 	= 3600;
	public const int DT_DAY 	= 86400;

	public static string GetTimeZoneOffset()
	{
		// Local offset from UTC in whole minutes: 330 becomes "+05:30", while a zero or negative
		// offset gets a minus sign.
		var min = Convert.ToInt32((DateTime.Now - DateTime.UtcNow).TotalMinutes);
		string sign = (min > 0)? "+" : "-";
		min = Mathf.Abs(min);
		return string.Format("{0}{1:00}:{2:00}", sign, Mathf.FloorToInt((float)(min/DT_MINUTE)), min%DT_MINUTE); 
	}

	public static int GetTimeStamp()
	{
		// Whole seconds elapsed since 1970-01-01 UTC.
		return Convert.ToInt32((DateTime.UtcNow - unixEpoch).TotalSeconds);
	}

	public static DateTime ConvertTimeStampToDateTime(int _timestamp)
	{
		return unixEpoch.AddSeconds(_timestamp);
	}

	/// <summary>
	/// Picks the largest unit the magnitude exceeds and divides with integers, so 7300 seconds
	/// gives 2 hours because the division truncates before rounding. Exact boundaries stay in the
	/// smaller unit: 3600 is reported as 60 minutes. Negative input is made positive and takes the
	/// second suffix.
	/// </summary>
	public static string ConvertTimeAgo(int _sec, bool _withSuffix=false)
	{
		int sec = _sec;
		string timeType = string.Empty;

		if(sec >= 0)
			timeType = "전";
		else 
		{
			sec = -sec;
			timeType = "후";
		}

		string unitType = string.Empty;

		if(sec > DT_DAY)
		{
			sec = Mathf.RoundToInt(sec/DT_DAY);
			unitType = Localization.Get("@UI_0002");	// day
		}
		else if(sec > DT_HOUR)
		{
			sec = Mathf.RoundToInt(sec/DT_HOUR);
			unitType = Localization.Get("@UI_0003");	// hour
		}
		else if(sec > DT_MINUTE)
		{
			sec = Mathf.RoundToInt(sec/DT_MINUTE);
			unitType = Localization.Get("@UI_0004");	// minute
		}
		else
			unitType = Localization.Get("@UI_0005");	// sec
				
		if(_withSuffix)
			return string.Format("{0}{1}{2}", sec, unitType, timeType);
		else
			return string.Format("{0}{1}", sec, unitType);
	}

	public static string ConvertTimeDetail(int _sec)
	{
		int sec = _sec;
		string result = string.Empty;

		// More than a day is shown as whole days; anything else becomes a clock string. Any
		// negative input is replaced by "00:00".
		if(sec > DT_DAY)
			result = string.Format("{0}{1}", Mathf.RoundToInt(sec/DT_DAY), Localization.Get("@UI_0002"));   // day
		else
			result = ConvertTime(sec);

		if(sec < 0)
			result = "00:00";

		return result;
	}
	
	public static string ConvertTime(float _sec)
	{
		// For example 3725.5 gives "01:02:05"; the hours field is omitted below one hour.
		int hh = Mathf.FloorToInt(_sec / 60 / 60);
		int mm = Mathf.FloorToInt(_sec / 60 % 60);
		float ss = Mathf.Floor(_sec % 60);

		if(hh > 0)
			return string.Format("{0:00}:{1:00}:{2:00}", hh, mm, ss);
		else
			return string.Format("{0:00}:{1:00}", mm, ss);
	}

	public static string ConvertTime(int _sec)
	{
		// Integer version of the same split: 125 gives "02:05".
		int hh = Mathf.FloorToInt(_sec / DT_MINUTE / DT_MINUTE);
		int mm = Mathf.FloorToInt(_sec / DT_MINUTE % DT_MINUTE);
		int ss = Mathf.FloorToInt(_sec % DT_MINUTE);

		if(hh > 0)
			return string.Format("{0:00}:{1:00}:{2:00}", hh, mm, ss);
		else
			return string.Format("{0:00}:{1:00}", mm, ss);
	}

	public static string ConvertTimeToDay(int _sec)
	{
		// Rounds up to whole days, so 1 second gives "1" and 0 gives "0".
		float futureTime = _sec / 60f / 60f;		
		return ((int)Mathf.Ceil(futureTime / 24)).ToString();
	}

	public static string ConvertTimeHM_L10N(int _sec, params string[] _l10n)
	{
		int hh = Mathf.FloorToInt(_sec / DT_MINUTE / DT_MINUTE);
		int mm = Mathf.FloorToInt(_sec / DT_MINUTE % DT_MINUTE);

		// _l10n[0] is a format taking hours and minutes, and _l10n[1] one taking minutes only;
		// seconds are dropped.
		if(hh > 0)
			return string.Format(Localization.Get(_l10n[0]), hh, mm);
		else
			return string.Format(Localization.Get(_l10n[1]), mm);
	}

	public static string ConvertLapTime(float _sec)
	{
		// Minutes, then seconds with hundredths: 75.5 gives "01:15.50".
		return Math.Floor(_sec/60).ToString("00") + ":" + (_sec%60).ToString("00.00");
	}
}
