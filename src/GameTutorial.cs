/*
 * Data shapes for tutorials and gacha. It holds gacha kind and chapter state enums and a
 * serializable description of one tutorial step. Three serializable records each pair a tutorial
 * screen position with the UI widgets placed there: one for the focus highlight, one for the
 * pointer and one for the text. Every position field uses TYPE_GAME_TUTORIAL_POS.
 */
using System;
using UnityEngine;

public enum GatchaType
{
	/// <summary>
	/// Because None is -1, default(GatchaType) is Solvonor.
	/// </summary>
	None	= -1,
	Solvonor	= 0,
	Pet		= 1,
}

/// <summary>
/// None is -1, so a default value of 0 reads as Lock.
/// </summary>
public enum CrazyChapterState { None = -1, Lock = 0, Play = 1, Clear = 2 };
    
/// <summary>
/// Serializable, so step lists can be stored on components and edited in the Inspector.
/// </summary>
[System.Serializable]
public struct GameTutorialInfo
{
	public TYPE_GAME_TUTORIAL_POS					focusPos;		// 튜토리얼창을 열어 하이라이트 되는 부분의 위치
	public TYPE_GAME_TUTORIAL_POS					textPos;		// 튜토리얼창 내에 텍스트 위치
	public string									message;		// 튜토리얼 내에 표시될 텍스트
	public TYPE_GAME_TUTORIAL_POS					pointerPos;		// 튜토리얼창 내에 표시될 포인터(손) 위치
	/// <summary>
	/// animName chooses the arrow animation; useArrowAnim and useGuideAnim switch animations on or
	/// off.
	/// </summary>
	public TYPE_TUTORIAL_ARROW_ANIM					animName;
	public bool										useArrowAnim;
	public bool										useGuideAnim;
	public float									animSpeed;
	public float									repeatDelay;
	public TYPE_TUTORIAL_ARROW_CAMERA_TARGET		camTarget;
	public float									waitTime;
	/// <summary>
	/// startAction and endAction are both TYPE_GAME_TUTORIAL_ACTION values, held for the step's
	/// start and end.
	/// </summary>
	public TYPE_GAME_TUTORIAL_ACTION				startAction;
	public TYPE_GAME_TUTORIAL_ACTION				endAction;
}

[System.Serializable]
public struct GameTutorialFocusInfo
{
	public TYPE_GAME_TUTORIAL_POS	pos;
	/// <summary>
	/// root is a GameObject, while the other members are UIWidget references inside the focus
	/// display.
	/// </summary>
	public GameObject				root;
	public UIWidget					widBackdrop;
	public UIWidget					widHandReady;
	public UIWidget					widHandTab;
	public UIWidget					widHandTab2;
}

[System.Serializable]
public struct GameTutorialPointerInfo
{
	public TYPE_GAME_TUTORIAL_POS	pos;
	public UIWidget					widContainer;
	public UIWidget					widPointer;
}

[System.Serializable]
public struct GameTutorialTextInfo
{
	public TYPE_GAME_TUTORIAL_POS	pos;
	public UIWidget					widContainer;
	/// <summary>
	/// lblText is a UILabel, so this record can set text, unlike the widget-only records.
	/// </summary>
	public UILabel					lblText;
	public UIWidget					widSkip;
}
