/*
 * Keeps tutorial focus marks pinned to per-stage world positions. Init builds the current stage's
 * destination transforms in a fixed order. Each focus mark is paired with the next unused
 * destination the first time its TutorialFocus enables. Every frame, Update calls the base SetPos
 * with gameCam for each currently enabled mark and its destination. Disabling only removes the
 * mark from the enabled list, so a re-enabled mark reuses its original destination.
 */
using UnityEngine;
using System.Collections.Generic;

public class InGameTutorialFocusPosControl : TutorialFocusPosControlBase<InGameTutorialFocusPosControl>
{
	/// <summary>
	/// Mark-to-destination pairing, fixed on the mark's first enable.
	/// </summary>
	private Dictionary<Transform, Transform> focusMarks = new Dictionary<Transform, Transform>();
	/// <summary>
	/// Destinations in creation order; a mark's index is the order in which distinct marks first
	/// enabled.
	/// </summary>
	private List<Transform> destPosList = new List<Transform>();
	/// <summary>
	/// A list rather than a set: one entry is added per enable event and one is removed per
	/// disable.
	/// </summary>
	private List<Transform> enabledFocusMarkList = new List<Transform>();

	/// <summary>
	/// Next destination to hand out; it advances only for marks not seen before.
	/// </summary>
	private int curFocusMarkIndex = 0;

	
	
	/// <summary>
	/// Matches the stages handled in Init; every other stage returns false.
	/// </summary>
	public static bool IsTutorialStage()
	{
		bool _isTutorialStage = false;
		switch(G.stageId)
		{
			case 1:
			case 2:
			case 3:
			case 4:
			case 5:
			case 6:
			case 7:
			case 8:
			case 10:
			case 11:
			case 13:
				_isTutorialStage = true;
				break;
		}
		
		return _isTutorialStage;
	}


	public void Init()
	{
		// Stages not listed add no destinations.
		switch(G.stageId)
		{
			case 1:
				InitDestPos_Stage1();
				break;
				
			case 2:
				InitDestPos_Stage2();
				break;

			case 3:
				InitDestPos_Stage3();
				break;
				
			case 4:
				InitDestPos_Stage4();
				break;
				
			case 5:
				InitDestPos_Stage5();
				break;
				
			case 6:
				InitDestPos_Stage6();
				break;
				
			case 7:
				InitDestPos_Stage7();
				break;
				
			case 8:
				InitDestPos_Stage8();
				break;
				
			case 10:
				InitDestPos_Stage10();
				break;
				
			case 11:
				InitDestPos_Stage11();
				break;
				
			case 13:
				InitDestPos_Stage13();
				break;
		}
	}


	protected override void OnEnableTutorialFocus(EUIEvent _e)
	{
		Transform _focusMark = _e.trans;

		if(!focusMarks.ContainsKey(_focusMark))
		{
			// The number of distinct marks must not exceed the stage's destination count; on stage
			// 4, for example, a second distinct mark would ask for index 1 of a one-item list and
			// throw ArgumentOutOfRangeException.
			Transform _destTrans = GetDest(curFocusMarkIndex);
			focusMarks.Add(_focusMark, _destTrans);

			++curFocusMarkIndex;
		}
		
		enabledFocusMarkList.Add(_focusMark);
	}
	
	protected override void OnDisableTutorialFocus(EUIEvent _e)
	{
		Transform _focusMark = _e.trans;
		// List.Remove drops only the first matching entry.
		enabledFocusMarkList.Remove(_focusMark);
	}



	private void Update()
	{
		Transform _focusMark = null;
		
		// The lookup cannot miss, because every mark in the enabled list was added to focusMarks
		// on its first enable.
		for(int i=0; i<enabledFocusMarkList.Count; i++)
		{
			_focusMark = focusMarks[enabledFocusMarkList[i]];
			SetPos(enabledFocusMarkList[i], gameCam, _focusMark);
		}
	}
	
	
	private void AddDest(List<Vector3> _destPosList)
	{
		for(int i=0; i<_destPosList.Count; i++)
		{
			GameObject _destGo = new GameObject();
			// Named Dest_<stage>_<index>; for example, the third point on stage 5 becomes
			// Dest_5_2.
			_destGo.name = string.Format("Dest_{0}_{1}", G.stageId, i);
			_destGo.transform.position = _destPosList[i];
			destPosList.Add(_destGo.transform);
		}
	}
	
	private Transform GetDest(int _focusMarkIndex)
	{
		return destPosList[_focusMarkIndex];
	}
	
	
	// ----------------------------------------------
	
	
	private void InitDestPos_Stage1()
	{
		// World-space coordinates; order matters, because the first distinct focus mark to enable
		// gets the first entry.
		List<Vector3> _destPosList = new List<Vector3>(){	new Vector3( 0, 0, 5),
															new Vector3(-7.62f, 0, -4.68f) };
		AddDest(_destPosList);
	}

		
	private void InitDestPos_Stage2()
	{
		List<Vector3> _destPosList = new List<Vector3>(){	new Vector3(-17.2f, -15.2f, 11.19f),
															new Vector3(-18.3f, -15, 10.407f) };
		AddDest(_destPosList);
	}


	private void InitDestPos_Stage3()
	{
		List<Vector3> _destPosList = new List<Vector3>(){	new Vector3(0, -0.03f, -4.96f),
															new Vector3(0, 0, -4.25f) };
		AddDest(_destPosList);
	}
	


	private void InitDestPos_Stage4()
	{
		List<Vector3> _destPosList = new List<Vector3>(){new Vector3( 7, 0, 4.667f)
															};
		AddDest(_destPosList);
	}


	private void InitDestPos_Stage5()
	{
		// Three destinations, so up to three distinct focus marks can be placed on this stage.
		List<Vector3> _destPosList = new List<Vector3>(){	new Vector3(-5.74f, 2.02f, 0),
															new Vector3(-4.34f, 0, 0),
															new Vector3(-5.31f, 0.808f, 0) };
		AddDest(_destPosList);
	}
	


	private void InitDestPos_Stage6()
	{
		List<Vector3> _destPosList = new List<Vector3>(){new Vector3(0, 0.511f, -3.889f)
															};
		AddDest(_destPosList);
	}



	private void InitDestPos_Stage7()
	{
		List<Vector3> _destPosList = new List<Vector3>(){	new Vector3(5.81f, 0.52f, 0),
															new Vector3(4.55f, 0, 0) };
		AddDest(_destPosList);
	}
	


	private void InitDestPos_Stage8()
	{
		List<Vector3> _destPosList = new List<Vector3>(){	new Vector3(-5.06f, 0.4f, -0.28f),
															new Vector3(-4.44f, 0, 0),
															new Vector3(-5.466f, 0.166f, 0) };
		AddDest(_destPosList);
	}
	

	
	private void InitDestPos_Stage10()
	{
		List<Vector3> _destPosList = new List<Vector3>(){new Vector3(7, 0.02100001f, 0)
															};
		
		AddDest(_destPosList);
	}

	
	
	private void InitDestPos_Stage11()
	{
		List<Vector3> _destPosList = new List<Vector3>(){new Vector3(-2, 0, 13)
															};
		AddDest(_destPosList);
	}
	
	
	private void InitDestPos_Stage13()
	{
		// A single destination, so only one distinct focus mark can appear on this stage.
		List<Vector3> _destPosList = new List<Vector3>(){new Vector3(5, 0.09999943f, 4)
															};
		AddDest(_destPosList);
	}
}
