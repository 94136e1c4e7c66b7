/*
 * Shows a panel with three buttons that each return to the lobby with a different scene type.
 * InitPanel turns off the base auto tween, wires the buttons, and parks their tweens at their
 * start positions before base initialisation. Init later waits for the base tween delay, then
 * slides the buttons in while blocking the screen.
 */
using System.Collections.Generic;
using UnityEngine;

public class PanelUpdateSoon : BasePanel
{
	#region SerialzeField
	[SerializeField]
	private UIButton btnHome;

	[SerializeField]
	private UIButton btnCrazy;

	[SerializeField]
	private UIButton btnRace;

	[SerializeField]
	private List<TweenPosition> buttonTweens;
	#endregion

	public PanelUpdateSoon()
    {
	}

	public void Init ()
	{
		StartTweenDelay(()=>
		{
			StartButtonTweens();
		});
	}

	protected override void InitPanel ()
	{
		// This is set before base.InitPanel runs, so the base already sees the flag during its own
		// initialisation.
		autoStartTween = false;
		InitButtons();
		base.InitPanel();
	}


	/// <summary>
	/// ボタン初期化
	/// </summary>
	private void InitButtons ()
	{
		EventDelegate.Set(btnHome.onClick, OnClick_Home);
		EventDelegate.Set(btnCrazy.onClick, OnClick_Crazy);
		EventDelegate.Set(btnRace.onClick, OnClick_Race);
		
		// Each tween is disabled and its button moved to the tween's from position, so the buttons
		// wait off their end spots until Init.
		StopButtonTweens();
	}

	/// <summary>
	/// ボタンのスライドインアニメーションを開始します。
	/// </summary>
	private void StartButtonTweens ()
	{
		// The block popup stops input while the buttons slide in.
		PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.normal);
		for (int i = 0; i < buttonTweens.Count; i++)
		{
			buttonTweens[i].ResetToBeginning();
			buttonTweens[i].PlayForward();
		}
		// The block is lifted when the first tween in the list finishes, regardless of the others,
		// so the list needs at least one entry.
		buttonTweens[0].SetOnFinished(()=>{
			PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);
		});
	}

	/// <summary>
	/// ボタンのスライドインアニメーションを停止します。
	/// </summary>
	private void StopButtonTweens ()
	{
		for (int i = 0; i < buttonTweens.Count; i++)
		{
			buttonTweens[i].enabled = false;
			buttonTweens[i].transform.localPosition = buttonTweens[i].from;
		}
	}


	/// <summary>
	/// ホーム ボタンのクリック時
	/// </summary>
	private void OnClick_Home ()
	{
		SceneChanger.ChangeIntoLobby(LobbySceneType.Stage);
	}

	/// <summary>
	/// クレイジー シャッフルボタンのクリック時
	/// </summary>
	private void OnClick_Crazy ()
	{
		SceneChanger.ChangeIntoLobby(LobbySceneType.Crazy);
	}

	/// <summary>
	/// レース シャッフルボタンのクリック時
	/// </summary>
	private void OnClick_Race ()
	{
		SceneChanger.ChangeIntoLobby(LobbySceneType.Race);
	}
}
