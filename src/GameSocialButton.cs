/*
 * Runs a fold-out menu with achievement and leaderboard buttons. The main button toggles the menu
 * open and closed by playing a move tween and an alpha tween together. The IsOpened flag records
 * the state. When the player is logged into game social, the other two buttons show the platform
 * screen; otherwise they start a login and, in that call's callback, open the social-login confirm
 * popup.
 */
using UnityEngine;

public class GameSocialButton : MonoBehaviour
{
	[SerializeField]
	private TweenPosition moveTween;

	[SerializeField]
	private TweenAlpha alphaTween;

	[SerializeField]
	private UIButton btnMain;

	[SerializeField]
	private UIButton btnAchievement;

	[SerializeField]
	private UIButton btnLeaderboard;

	private bool IsOpened;

	private void Awake()
	{
		EventDelegate.Set(btnMain.onClick, OnClick_Main);
		EventDelegate.Set(btnAchievement.onClick, OnClick_Achievement);
		EventDelegate.Set(btnLeaderboard.onClick, OnClick_Leaderboard);
		// The menu starts hidden. Open must reactivate the tween object before playing forward.
		NGUITools.SetActive(moveTween.gameObject, value: false);
	}

	private void Open()
	{
		NGUITools.SetActive(moveTween.gameObject, value: true);
		moveTween.PlayForward();
		alphaTween.PlayForward();
		IsOpened = true;
	}

	private void Close()
	{
		// Closing only plays the tweens in reverse and never deactivates the object, so only the
		// first Open depends on the activation.
		moveTween.PlayReverse();
		alphaTween.PlayReverse();
		IsOpened = false;
	}

	private void OnClick_Main()
	{
		if (IsOpened)
		{
			Close();
		}
		else
		{
			Open();
		}
	}

	private void OnClick_Achievement()
	{
		if (SocialControl.isGameLoggedIn)
		{
			// The completion callback passed here is empty, so nothing follows the achievements
			// screen.
			SingletonMB<SocialControl>.instance.ShowAchievements(delegate
			{
			});
			return;
		}
		// The callback passed to LogInGameSocial opens the confirm popup with _goTitle set to
		// true.
		GSSocialLogin.impl.LogInGameSocial(delegate
		{
			PanelSocialLoginConfirm panelSocialLoginConfirm = PopupControl.OpenPopup(TYPE_POPUP.SocialLoginConfirm) as PanelSocialLoginConfirm;
			panelSocialLoginConfirm.Init(PanelSocialLoginConfirm.SocialType.Game, _goTitle: true);
		});
	}

	private void OnClick_Leaderboard()
	{
		if (SocialControl.isGameLoggedIn)
		{
			SingletonMB<SocialControl>.instance.ShowLeaderboard(delegate
			{
			});
			return;
		}
		// Same login fallback as the achievement button.
		GSSocialLogin.impl.LogInGameSocial(delegate
		{
			PanelSocialLoginConfirm panelSocialLoginConfirm = PopupControl.OpenPopup(TYPE_POPUP.SocialLoginConfirm) as PanelSocialLoginConfirm;
			panelSocialLoginConfirm.Init(PanelSocialLoginConfirm.SocialType.Game, _goTitle: true);
		});
	}
}
