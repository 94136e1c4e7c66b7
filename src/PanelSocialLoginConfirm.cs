/*
 * Confirmation panel that shows one message object for a social login or logout. On confirm it
 * either returns to the title scene or closes itself, depending on the flag given at init. Init
 * picks a login message and InitWithLogout the logout message, and Close routes through the same
 * confirm logic.
 */
using UnityEngine;
using UnityEngine.Events;

public class PanelSocialLoginConfirm : BasePanel
{
	public enum SocialType
	{
        Game,
        Friend
	}

	[SerializeField] UIButton btnConfirm;
	[SerializeField] GameObject loginFacebook;
	[SerializeField] GameObject loginFacebookTitle;
	[SerializeField] GameObject loginGpg;
	[SerializeField] GameObject loginGpgTitle;
	[SerializeField] GameObject loginGameCenter;
	[SerializeField] GameObject loginGameCenterTitle;
	[SerializeField] GameObject logout;

	bool goTitle = false;

	public override void Close()
	{
		OnClick_Confirm();
	}

	public void Init(PanelSocialLoginConfirm.SocialType _type, bool _goTitle)
	{
		InitBase(_type, true, _goTitle);
	}

	public void InitWithLogout(PanelSocialLoginConfirm.SocialType _type, bool _goTitle)
	{
		InitBase(_type, false, _goTitle);
	}

	protected override void InitPanel()
	{
		autoStartTween = false;

		EventDelegate.Set(btnConfirm.onClick, OnClick_Confirm);

		base.InitPanel();
	}

	void InitBase(PanelSocialLoginConfirm.SocialType _type, bool _login, bool _goTitle)
	{
		// goTitle must be set before InitDesc, which reads it to choose the title variant of the
		// message.
		goTitle = _goTitle;
		InitDesc(_type, _login);

		StartTweenDelay(() =>
		{
		});
	}

	void InitDesc(PanelSocialLoginConfirm.SocialType _type, bool _login)
	{
		loginFacebook.SetActive(false);
		loginFacebookTitle.SetActive(false);
		loginGpg.SetActive(false);
		loginGpgTitle.SetActive(false);
		loginGameCenter.SetActive(false);
		loginGameCenterTitle.SetActive(false);
		logout.SetActive(false);

		// All message objects are hidden first, then one is shown: logout when not logging in,
		// otherwise the Facebook object for Friend or the Gpg object for Game, each in its title
		// version when goTitle is set.
		if (!_login)
		{
			logout.SetActive(true);
		}
		else
		{
			if (PanelSocialLoginConfirm.SocialType.Friend == _type)
			{
				if (goTitle)
				{
					loginFacebookTitle.SetActive(true);
				}
				else
				{
					loginFacebook.SetActive(true);
				}
			}
			else if (PanelSocialLoginConfirm.SocialType.Game == _type)
            {
				if (goTitle)
				{
					loginGpgTitle.SetActive(true);
				}
				else
				{
					loginGpg.SetActive(true);
				}
			}
		}
	}

	void OnClick_Confirm()
	{
		if (goTitle)
		{
			SceneChanger.ChangeToTitle();
		}
		else
		{
			DestroyWithTween();
		}
	}
}
