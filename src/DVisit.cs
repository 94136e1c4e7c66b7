/*
 * Keeps the daily first-access flag and the day value sent by the server. UpdateByJson sets each
 * one only when its key is present, and Clear resets only the flag.
 */
using System;
using System.Collections.Generic;


public class DVisit
{
	// vars
	public bool						isFirstAccessDaily;
	
	// properties
	public int today { get; private set; }
	
	// constructors
	public DVisit()
	{
		isFirstAccessDaily = false;
		// -1 stays until a JSON with "today" arrives; Clear does not reset it.
		today = -1;
	}

	// public methods
	public void Clear()
	{
		isFirstAccessDaily = false;
	}
	
	public void UpdateByJson(Dictionary<string, object> _json)
	{
		if (_json.Has("first"))
			isFirstAccessDaily = (_json["first"].ToString() == "1" ? true : false);		//0 or 1
		if (_json.Has("today"))
			today = Int32.Parse(_json["today"].ToString());
	}
}
