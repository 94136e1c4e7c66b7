using System;
using System.Collections.Generic;


/// <summary>
/// Another player's message block, with its turn order and map.
/// </summary>
public class DUserPvp : DUser
{
	// vars
	public string					msgId;											//Let the user of the same map send the message block ID of that person
	public int						turn;											//Message Sequence
	public int						msgCreated;										//Message creation time
	public string					msgBody;										//Message information
	public int						map;											//Map number of the received message block, credit number

	//  constructors
	public DUserPvp(string _uid) : base(_uid) { }
	
	public DUserPvp(string _pid, string _name, string _faceUrl, int _smsStatus, int _pushStatus, int _publicStatus)
		: base(_pid, _name, _faceUrl, _smsStatus, _pushStatus, _publicStatus) { }
	
	public DUserPvp(string _uid, string _pid, string _name, string _faceUrl, int _smsStatus, int _pushStatus, int _publicStatus)
		: base(_uid, _pid, _name, _faceUrl, _smsStatus, _pushStatus, _publicStatus) { }


	// public methods
	public override void UpdateByJson(Dictionary<string, object> _json)
	{
		base.UpdateByJson(_json);

		if (_json.Has("id"))
			msgId = _json["id"].ToString();
		if (_json.Has("turn"))
			turn = Int32.Parse(_json["turn"].ToString());
		if (_json.Has("map"))
		{
			// "created" is read only when "map" is present, and it must then be present too.
			msgCreated = Int32.Parse(_json["created"].ToString());
			map = Int32.Parse(_json["map"].ToString());
		}
	}
}
