/*
 * Keeps the open popups in a bottom-to-top list and gives each one an NGUI depth band 100 wide and
 * a z step of -1500. Adding a "whole" popup hides every popup below it. Destroying the top whole
 * popup shows the popups below it again, down to and including the previous whole popup. Every
 * removal renumbers the remaining depths and z values from the bottom. Panels report back through
 * the onDestroy, onEndOpening and onStartClosing delegates that AddPopup assigns.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupDepthControl
{
	#region INNER_CLASS
	public class PopupInfo
	{
		public TYPE_POPUP type;
		public BasePanel panel;
		public int id;
		public int baseDepth;
		public float z;
		public List<UIPanel> uiPanelList;
		/// <summary>
		/// Shared counter for the id values that IsSame compares; ids stay unique until Clear
		/// resets it to 0.
		/// </summary>
		static public int baseID = 0;
		
		public PopupInfo(BasePanel _panel, int _baseDepth, float _z)
		{
			id = baseID++;
			type = _panel.popupType;
			panel = _panel;
			SetDepth(_baseDepth);
			SetZ(_z);
		}
		
		public void Hide()
		{
			panel.Hide();
		}
		
		public void Show()
		{
			panel.Show();
		}
		
		public bool IsSame(PopupInfo _other)
		{
			return id == _other.id;
		}
		
		/// <summary>
		/// Collects every UIPanel under the popup, inactive ones included, and sorts them by
		/// current depth. It then renumbers them consecutively from the base, keeping their order
		/// and removing gaps. For example, depths 3, 1 and 7 with base 200 become 201, 200 and 202.
		/// </summary>
		public void SetDepth(int _baseDepth)
		{
			baseDepth = _baseDepth;
			List<UIPanel> _list = new List<UIPanel>(panel.transform.GetComponentsInChildren<UIPanel>(true));
			_list.Sort((UIPanel _a, UIPanel _b) => { return _a.depth - _b.depth; });
			for (int i = 0; i < _list.Count; ++i)
			{
				_list[i].depth = baseDepth + i;
			}
		}
		
		public void SetZ(float _z)
		{
			z = _z;
			panel.transform.localPosition = new Vector3(panel.transform.localPosition.x, panel.transform.localPosition.y, _z);
		}
	}
	#endregion INNER_CLASS

	#region MEMBER
	readonly private int DEPTH_UNIT = 100;
	readonly private float Z_UNIT = -1500f;
    #endregion MEMBER

    #region FIELD
    private List<PopupInfo> popupInfoList = new List<PopupInfo>();
	#endregion FIELD

	public void Clear()
	{
		popupInfoList.Clear();
		PopupInfo.baseID = 0;
	}
	
	public bool Empty()
	{
		return 0 == popupInfoList.Count;
	}
	
	/// <summary>
	/// Whole popups hide all earlier entries and get all three handlers; other popups get only the
	/// destroy handler. The new entry takes the next depth and z above the current top.
	/// </summary>
	public void AddPopup(BasePanel _popup)
	{
		//is whole popup?
		if (IsWholePopup(_popup.popupType))
		{
			// hide previous popup	
			for (int i = 0; i < popupInfoList.Count; i++)
			{
				popupInfoList[i].Hide();
			}
			
			//set event handler
			_popup.onDestroy = OnDestroyWholePopup;
			_popup.onEndOpening = OnEndOpeningWholePopup;
			_popup.onStartClosing = OnStartClosingWholePopup;
		}
		else
		{
			//set evnet handler
			_popup.onDestroy = OnDestroyPartPopup;
		}
		
		PopupInfo _popupInfo = new PopupInfo(_popup, GetBaseDepth(), GetZ());
		_popup.popupInfo = _popupInfo;
		popupInfoList.Add(_popupInfo);
	}

	/// <summary>
	/// Returns the lowest stacked panel of that type, or null.
	/// </summary>
	public BasePanel FindPopup(TYPE_POPUP _type)
	{
		int _index = popupInfoList.FindIndex((PopupInfo e)=>{ return e.type == _type; });
		if (-1 == _index)
		{
			return null;
		}
		
		return popupInfoList[_index].panel;
	}

	public BasePanel GetTopPopup()
	{
		if (0 == popupInfoList.Count)
		{
			return null;
		}
		
		return popupInfoList[popupInfoList.Count - 1].panel;
	}

	#region PRIVATE_METHOD
	/// <summary>
	/// 100 for an empty stack, otherwise the top entry's depth plus 100; with entries at 100, 200
	/// and 300, the next one gets 400.
	/// </summary>
	int GetBaseDepth()
	{
		int _depth = DEPTH_UNIT;
		if (0 < popupInfoList.Count)
		{
			int _lastDepth = popupInfoList[popupInfoList.Count - 1].baseDepth;
			_depth = _lastDepth + DEPTH_UNIT;
		}
		return _depth;
	}

	/// <summary>
	/// 0 for an empty stack, otherwise 1500 less than the top entry, giving 0, -1500, -3000 and so
	/// on.
	/// </summary>
	float GetZ( )
	{
		float _z = 0f;
		if (0 < popupInfoList.Count)
		{
			_z = popupInfoList[popupInfoList.Count - 1].z + Z_UNIT;
		}
		return _z;
	}
	
	int GetPopupInfoIndex(PopupInfo _wholePopupInfo)
	{
		return popupInfoList.FindIndex((PopupInfo e)=>{ return e.IsSame(_wholePopupInfo); });
	}

	bool IsWholePopup(TYPE_POPUP _popupType)
	{
		bool _b = false;
		switch (_popupType)
		{
			case TYPE_POPUP.rewardSpin:
			case TYPE_POPUP.gatcha:
			case TYPE_POPUP.carCardpackResult:
			case TYPE_POPUP.petCardpackResult:
			case TYPE_POPUP.invenSolvonor:
			case TYPE_POPUP.invenPet:
			case TYPE_POPUP.crazyRewardView:
			case TYPE_POPUP.newLeagueOpen:
			case TYPE_POPUP.gameRaceRank:
			case TYPE_POPUP.stageWorld:
			case TYPE_POPUP.crazyWorld:
			case TYPE_POPUP.gameReadyStage:
			case TYPE_POPUP.gameReadyCrazy:
			case TYPE_POPUP.gameReadyRace5:
			case TYPE_POPUP.gameReadyRace5B:
			case TYPE_POPUP.gameReadyRace2:
			case TYPE_POPUP.gameReadyRace2B:
			case TYPE_POPUP.gameFailCrazy:
			case TYPE_POPUP.gameLoadingRace5:
			case TYPE_POPUP.gameClearRace5:
			case TYPE_POPUP.gameFailRace5:
			case TYPE_POPUP.gameLoadingRace2:
			case TYPE_POPUP.gameClearRace2:
			case TYPE_POPUP.gameFailRace2:
			case TYPE_POPUP.gameLoadingRaceReplay:
			case TYPE_POPUP.coinShop:
			case TYPE_POPUP.cubeShop:
			case TYPE_POPUP.eventShop:
			case TYPE_POPUP.gameClearStage:
			case TYPE_POPUP.gameFailStage:
			case TYPE_POPUP.UpdateSoon:
			case TYPE_POPUP.webview:
			case TYPE_POPUP.credit:
				_b = true;
				break;
			default:
				break;
		}
		return _b;
	}

	/// <summary>
	/// After a removal, every remaining entry is renumbered from the bottom. Removing the middle of
	/// three popups (100, 200, 300) leaves 100 and 200, with z values of 0 and -1500.
	/// </summary>
	void RemovePopupInfo(PopupInfo _popupInfo)
	{
		int _index = GetPopupInfoIndex(_popupInfo);
		if (-1 != _index)
		{
			popupInfoList.RemoveAt(_index);
			int _unitDepth = DEPTH_UNIT;
			float _z = 0f;
			for (int i = 0; i < popupInfoList.Count; ++i)
			{
				popupInfoList[i].SetDepth(_unitDepth);
				popupInfoList[i].SetZ(_z);
				_unitDepth += DEPTH_UNIT;
				_z += Z_UNIT;
			}
		}
	}

	/// <summary>
	/// True only when the entry is last in the list, whatever its type.
	/// </summary>
	bool IsTopWholePopup(PopupInfo _popupInfo)
	{
		int _index = popupInfoList.FindIndex((PopupInfo e)=>{ return e.IsSame(_popupInfo); });
		return _index == popupInfoList.Count - 1;
	}
	
	/// <summary>
	/// True when the entry is the first whole popup in the list, and false when it is not found.
	/// </summary>
	bool IsBottomWholePopup(PopupInfo _popupInfo)
	{
		List<PopupInfo> _wholeList = new List<PopupInfo>();
		for (int i = 0; i < popupInfoList.Count; ++i)
		{
			if (IsWholePopup(popupInfoList[i].type))
			{
				_wholeList.Add(popupInfoList[i]);
			}
		}

		int _index = _wholeList.FindIndex((PopupInfo e)=>{ return e.IsSame(_popupInfo); });
		return 0 == _index;
	}
	
	/// <summary>
	/// A whole popup that is not on top is simply removed. From the top, the walk down shows each
	/// entry until it reaches and shows the previous whole popup. For example, destroying D in [A,
	/// whole B, C, whole D] shows C and B, while A stays hidden.
	/// </summary>
	void OnDestroyWholePopup(PopupInfo _popupInfo)
	{
		if (false == IsTopWholePopup(_popupInfo))
		{
			RemovePopupInfo(_popupInfo);
			return;
		}
		
		//show previous whole popup
		if (1 < popupInfoList.Count)
		{
			int _start = popupInfoList.Count-1-1;
			for (int i = _start; 0 <= i; --i)
			{
				popupInfoList[i].Show();
				if (IsWholePopup(popupInfoList[i].type))
				{
					break;
				}
			}
		}
		
		RemovePopupInfo(_popupInfo);
	}
	
	/// <summary>
	/// Only the lowest whole popup dispatches these events, so nested whole popups do not send them
	/// again.
	/// </summary>
	void OnEndOpeningWholePopup(PopupInfo _popupInfo)
	{
		if (IsBottomWholePopup(_popupInfo))
		{
			G.DispatchEvent<EUIEvent>(EventCreator.EndOpeningWholePopup(_popupInfo.type));
		}
	}
	
	void OnStartClosingWholePopup(PopupInfo _popupInfo)
	{
		if (IsBottomWholePopup(_popupInfo))
		{
			G.DispatchEvent<EUIEvent>(EventCreator.StartClosingWholePopup(_popupInfo.type));
		}
	}
	
	/// <summary>
	/// Part popups never hid anything, so removing one only renumbers the stack.
	/// </summary>
	void OnDestroyPartPopup(PopupInfo _popupInfo)
	{
		RemovePopupInfo(_popupInfo);
	}
	#endregion PRIVATE_METHOD
}
