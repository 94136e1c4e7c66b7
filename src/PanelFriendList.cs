/*
 * Shows the friends panel, with tabs for the friend list and invitations. After the open tween
 * starts, it reloads friends from the social service and then the game server if no load happened
 * within the last 60*30 timestamp units; otherwise it reuses the held data. Both paths end in
 * LazyInitPanel, which initialises both lists and sets init. Start clicks the starting tab one
 * frame later, and OpenInvitationTab either switches tabs at once or changes that starting tab.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using GameDataDic = System.Collections.Generic.Dictionary<string, object>;

public class PanelFriendList : BasePanel
{
	public override void Close()
	{
		DestroyWithTween();
	}

	#region Internal
	[SerializeField] private UIButton btnClose;
	[SerializeField] private MyFriendList myFriendList;
	[SerializeField] private InvitationList invitationList;	
	[SerializeField] private TabView tabView;

	private bool init = false;
	private int startTabIndex = 0;
	private readonly int INVITATION_TAB_INDEX = 1;
	
	/// <summary>
	/// Static, so the refresh window spans panel instances; 0 means never loaded.
	/// </summary>
	private static int lastUpdatedTime = 0;

	protected override void InitPanel()
	{
		this.autoStartTween = false;
		base.InitPanel();
		
		StartTweenDelay( () => {
			EventDelegate.Set(this.btnClose.onClick, new EventDelegate.Callback(OnClick_Close));
			
			var curTime = TimeUtil.GetTimeStamp();

			// E.g. with lastUpdatedTime 1000, a reload happens only when curTime exceeds 2800.
			if(0 == lastUpdatedTime || curTime > lastUpdatedTime + (60 * 30))
			{
				UpdateFriend();
			}
			else
			{	
				DoAfterTweenCompleted(
					() =>
					{
						LazyInitPanel();
					}
				);
			}
		});
	}
	
	void Start()
	{
		// The one-frame delay lets an OpenInvitationTab call made right after opening still change
		// startTabIndex.
		StartCoroutine(DoAfterDelay(() => 
			{ 
				tabView.Click_Tab(startTabIndex);
			}
		));
	}
	
	private void LazyInitPanel()
	{
		myFriendList.Init(this);
		invitationList.Init();
		
		init = true;
	}
	
	private IEnumerator DoAfterDelay(System.Action _do)
	{
		yield return null;
		_do();
	}
	
	#region Update
	private void UpdateFriend()
	{
		PopupControl.ToggleMiniLoadingPopup(true);
		
		// The server request runs whatever _success holds.
		SingletonMB<SocialControl>.instance.GetFriends(
			(bool _success) =>
			{
				DRequestParam requestParam = new DRequestParam();
				requestParam.Add("friend", G.FRIENDS.GetFriendIdListForUpdate());
				GSApi.impl.GetFriends(requestParam, UpdateFriend_Complete, UpdateFriend_Error);
			}
		);
	}
	
	private void UpdateFriend_Error(TYPE_ERROR_MSG _type)
    {
		// On error the panel still initialises with held data, and lastUpdatedTime stays
		// unchanged, so the next open retries.
		DoAfterTweenCompleted(
			() => 
			{
				PopupControl.ToggleMiniLoadingPopup(false);
				LazyInitPanel();
			}
		);
    }
	private void UpdateFriend_Complete(GameDataDic _json)
    {
		DoAfterTweenCompleted(
			() => 
			{
				PopupControl.ToggleMiniLoadingPopup(false);
				
				if (_json.Has("friends") == true)
				{
					foreach (object current in (_json["friends"] as List<object>))
					{
						G.FRIENDS.AddByServer(current as GameDataDic);
					}
				}
				
				// Set even when the reply has no friends key.
				lastUpdatedTime = TimeUtil.GetTimeStamp();
				
				LazyInitPanel();
			}
		);
    }
	#endregion
	
	public void OpenInvitationTab()
	{
		// Before init, only the stored start tab changes, and Start's deferred click uses it if
		// that click hasn't run yet.
		if(true == init)
		{
			tabView.Click_Tab(INVITATION_TAB_INDEX);
		}
        else
        {
            this.startTabIndex = this.INVITATION_TAB_INDEX;
        }
	}
	
	private void OnClick_Close()
	{
		Close();
	}
	#endregion
}
