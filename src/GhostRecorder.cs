/*
 * Collects timestamped ghost actions during a race and serializes them into one text string.
 * Start, Pause and Stop form a small state machine, and AddAction records only in the record
 * state. Each entry is stamped with mgrLap.time, and Time.time per action type is kept for
 * GetElapsedTime. GetGhostData writes every entry as "key|payload|time@" and returns the text.
 * Nothing is recorded unless the game rule enables the recorder, because Start returns early
 * otherwise.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

public class GhostRecorder {
	public bool isAvailable;
	
	private LapManager mgrLap;

	// 기록 정보
	private STATE_RECORD recState;
	private StringWriter logs;
	
	private List<RecordInfo> recordInfos = new List<RecordInfo> ();

	private Dictionary<int, float> timeCache;

	
	
	public GhostRecorder(LapManager _mgrLap) {
		mgrLap = _mgrLap;
		
		recState = STATE_RECORD.stop;
		timeCache = new Dictionary<int, float>();
		
		// Read once in the constructor; later rule changes do not affect this instance.
		isAvailable = Game.gameRule.useGhostRecorder;
	}
	
	public float GetElapsedTime(TYPE_GHOST_ACTION _actionType) {
		int type = (int)_actionType;
		if (timeCache.ContainsKey (type)) {
			// Measured in Time.time rather than lap time; types never recorded return 0.
			return Time.time - timeCache[type];
		}

		return 0f;
	}

	public void Start() {
		if (!this.isAvailable) {
			return;
		}
		
		// 초기화를 할 때는 새로운 데이터이기 때문에 Clear를 해줌
		if (recState != STATE_RECORD.pause) {
			// Resuming from pause keeps the existing writer; recordInfos is emptied only by
			// ClearData.
			logs = new StringWriter();
		}
		
		recState = STATE_RECORD.record;
	}
	
	public void Pause() {
		if (recState != STATE_RECORD.record) {
			return;
		}
		
		recState = STATE_RECORD.pause;
	}
	
	public void Stop() {
		// Stop acts only from the record state, so a paused recorder stays paused and a later
		// Start resumes without a new writer.
		if (recState != STATE_RECORD.record) {
			return;
		}
		
		recState = STATE_RECORD.stop;
	}
	
	public void AddAction(TYPE_GHOST_ACTION _actionType, string _data) {
		// Recording 중이 아니면 발생해서는 안되는 이벤트다.
		if (recState != STATE_RECORD.record) {
			return;
		}
		
		int type = (int)_actionType;
		// Only the latest time per type is kept, so GetElapsedTime measures from the most recent
		// action of that type.
		timeCache [type] = Time.time;
		recordInfos.Add(new RecordInfo(type, mgrLap.time, _data));
	}

	public void AddAction(TYPE_GHOST_ACTION _actionType, Vector3 _pos) {
		// Recording 중이 아니면 발생해서는 안되는 이벤트다.
		if (recState != STATE_RECORD.record) {
			return;
		}
		
		int type = (int)_actionType;
		timeCache [type] = Time.time;
		recordInfos.Add(new RecordInfo(type, mgrLap.time, _pos));
	}

	public void AddAction(TYPE_GHOST_ACTION _actionType, Vector3 _pos, string _extra) {
		// Recording 중이 아니면 발생해서는 안되는 이벤트다.
		if (recState != STATE_RECORD.record) {
			return;
		}
		
		int type = (int)_actionType;
		timeCache [type] = Time.time;
		recordInfos.Add(new RecordInfo(type, mgrLap.time, _pos, _extra));
	}

	public void ClearData() {
		recordInfos.Clear ();
		logs = new StringWriter();
	}

	public string GetGhostData() {
		for (int i = 0; i < recordInfos.Count; i++) {
			// Entries are written in the order they were added, each closed by @.
			logs.Write(recordInfos[i].Get());
		}
		return logs.ToString();
	}

	private class RecordInfo {
		/// <summary>
		/// Chooses which of the three Get formats an entry uses.
		/// </summary>
		private enum Type { Data = 0, Pos = 1, Extra = 2 }
		
		private Type type;
		private int actionType;
		private float time;
		private string data = string.Empty;
		private Vector3 pos = Vector3.zero;
		private string extra = string.Empty;
		
		
		public RecordInfo(int _actionType, float _time, string _data) {
			type = Type.Data;
			actionType = _actionType;
			time = _time;
			data = _data;
		}
		
		public RecordInfo(int _actionType, float _time, Vector3 _pos) {
			type = Type.Pos;
			actionType = _actionType;
			time = _time;
			pos = _pos;
		}

		public RecordInfo(int _actionType, float _time, Vector3 _pos, string _extra) {
			type = Type.Extra;
			actionType = _actionType;
			time = _time;
			pos = _pos;
			extra = _extra;
		}
		
		
		// Parsing methods
		public string Get() {
			if (type == Type.Data) {
				return string.Format("{0}|{1}|{2}@", 
				                     Constants.GHOST_ACTION_TO_KEY[actionType], data, time
				                     );
			} else if (type == Type.Pos) {
				return string.Format("{0}|{1}|{2}@", 
				                     Constants.GHOST_ACTION_TO_KEY[actionType], pos.ToStringCode(5), time
				                     );
			} else { // type == Type.Extra
				// Extra entries have four fields instead of three, with pos before extra; time is
				// last in every format.
				return string.Format("{0}|{1}|{2}|{3}@", 
				                     Constants.GHOST_ACTION_TO_KEY[actionType], pos.ToStringCode(5), extra, time
				                     );
			}
		}
	}


}
