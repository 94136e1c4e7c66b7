/*
 * Turns a serialized list of tabs into a single-selection tab bar. Awake wires each button to
 * Click_Tab with its index. A click hides every view and shows the chosen one, replacing its
 * button with the pressed object, and then reports the index through onClickTab.
 */
using UnityEngine;
using System.Collections.Generic;

public class TabView : MonoBehaviour
{
	#region UNITY_METHOD
	void Awake()
	{
		for( int i=0; i<tabInfoList.Count; i++)
		{
			// Copies the loop index, because a C# for-loop variable is shared across iterations
			// and every lambda would otherwise see the final value.
			int _index = i;
			EventDelegate.Set( tabInfoList[i].tabButton.onClick, ()=>{ Click_Tab( _index); });
		}
	}
	#endregion

	#region INSPECTOR
	[SerializeField] List<TabInfo> tabInfoList;
	#endregion

	#region PUBLIC_METHOD
	/// <summary>
	/// All tabs are reset before the chosen one is selected; an index out of range throws after
	/// everything has already been hidden.
	/// </summary>
	public void Click_Tab(int _index)
	{
		for( int i=0; i<tabInfoList.Count; i++)
		{
			SetTabBtnState( tabInfoList[i], false);
			tabInfoList[i].tabView.SetActive( false);
		}
		
		SetTabBtnState( tabInfoList[_index], true);
		tabInfoList[_index].tabView.SetActive( true);

		onClickTab.Invoke( _index);
	}
	#endregion

	#region PRIVATE_METHOD
	void SetTabBtnState(TabInfo _tabInfo, bool _pressed)
	{
		_tabInfo.tabButton.gameObject.SetActive( !_pressed);
		_tabInfo.pressedTabObject.SetActive( _pressed);
	}
	#endregion

	#region CALLBACK
	/// <summary>
	/// Starts as a no-op so that Click_Tab can invoke it without a null check.
	/// </summary>
	public System.Action<int> onClickTab = (int _tabIndex) => {};
	#endregion

	#region INNER_CLASS
	[System.Serializable] public class TabInfo
	{
		public UIButton tabButton;
		public GameObject pressedTabObject;
		public GameObject tabView;
	}
	#endregion
}
