/*
 * Asks the player to confirm leaving. Yes logs out and returns to the title scene whether or not
 * logout succeeded; no closes the panel.
 */
using UnityEngine;
using UnityEngine.Events;

public class PanelUnregist : BasePanel
{
	public override void Close()
	{
		DestroyWithTween();
	}

	public void OnClick_No()
	{
		Close();
	}

	public void OnClick_Yes()
	{
		ProcUnregist();
	}

	void ProcUnregist()
	{
		GSLogin.impl.Logout(ProcUnregist_Complete);
	}

	void ProcUnregist_Complete(bool _success)
	{
		SceneChanger.ChangeToTitle();
	}
}
