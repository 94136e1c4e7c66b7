/*
 * Settings panel with Game, Account and Support tabs. Init waits for the delayed opening tween,
 * then initializes each section, skipping the account section when it is not assigned. Finally it
 * selects the tab whose enum position matches the requested TabType.
 */
using UnityEngine;
using UnityEngine.Events;

public class PanelSetting : BasePanel
{
	public enum TabType
	{
		Game,
        Account,
		Support
	}

	[SerializeField] UIButton btnClose;
	[SerializeField] TabView tabView;

    [SerializeField] GameSetting gameSetting;
	[SerializeField] AccountSetting accountSetting;
	[SerializeField] SupportSetting supportSetting;

    public override void Close()
	{
		DestroyWithTween();
	}

	protected override void InitPanel()
	{
		autoStartTween = false;

		EventDelegate.Set(btnClose.onClick, OnClick_Close);

		base.InitPanel();
    }

	public void Init(TabType tabType)
	{
		StartTweenDelay(()=>
		{
			gameSetting.Init();

			if (accountSetting != null)
			{
				accountSetting.Init();
			}

			supportSetting.Init();

			tabView.Click_Tab((int)tabType);
		});
	}

	void OnClick_Close()
	{
		Close();
	}
}
