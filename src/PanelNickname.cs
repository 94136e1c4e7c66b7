/*
 * Lets the player enter a new nickname, checks its length on every edit and on submit, and sends
 * it URL-escaped to the server. Input is trimmed and runs of spaces are collapsed before any
 * check. In the reply, any "nc" value other than "1" shows the bad-word error and keeps the panel
 * open; "1" or a request error closes it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Events;

public class PanelNickname : BasePanel
{
	[SerializeField] UIButton btnClose;

	[SerializeField] UIInput lblNick;
	[SerializeField] UIButton btnSubmit;

	[SerializeField] UIWidget widErrorLength;
	[SerializeField] UIWidget widErrorBadWord;

	void CheckField()
	{
		if (null == btnClose) Debug.LogError("btnClose is null");
		if (null == lblNick) Debug.LogError("lblNick is null");
		if (null == btnSubmit) Debug.LogError("btnSubmit is null");
	}

	public override void Close()
	{
		DestroyWithTween();
	}

	protected override void InitPanel()
	{
		EventDelegate.Set(btnClose.onClick, OnClick_Close);
		EventDelegate.Set(lblNick.onChange, OnChange_Nick);
		EventDelegate.Set(lblNick.onSubmit, OnClick_Submit);
		EventDelegate.Set(btnSubmit.onClick, OnClick_Submit);

		HideErrorMessages();

		base.InitPanel();
	}

	void HideErrorMessages()
	{
		NGUITools.SetActive(widErrorLength.gameObject, false);
		NGUITools.SetActive(widErrorBadWord.gameObject, false);
	}

	string GetInput()
	{
		string nick = lblNick.value.Trim();
		// Collapses runs of two or more spaces into one, e.g. "  a   b " becomes "a b".
		return Regex.Replace(nick, " {2,}", " ");
	}

	bool IsValid(string _nick)
	{
		// Counts UTF-8 bytes, not characters: six bytes or fewer fails, so six ASCII letters are
		// rejected while seven pass, and multi-byte characters count as several bytes.
		if (6 >= Encoding.UTF8.GetByteCount(_nick))
		{
			NGUITools.SetActive(widErrorLength.gameObject, true);
			return false;
		}

		return true;
	}

	void OnChange_Nick()
	{
		// Errors are cleared first, so as the user types only the current length state is shown.
		HideErrorMessages();
		IsValid(GetInput());
	}

	void OnClick_Submit()
	{
		string nick = GetInput();
		if (IsValid(nick))
        {
			ProcRequest(nick);
        }
    }

	void OnClick_Close()
	{
		Close();
	}

	void ProcRequest(string _nick)
	{
		PopupControl.ToggleMiniLoadingPopup(true);

        DRequestParam param = new DRequestParam();
        param.Add("nick", WWW.EscapeURL(_nick));

        var api = GSApi.impl;
		api.ChangeNickname(param, ProcRequest_OnSuccess, ProcRequest_OnError);
	}

	void ProcRequest_OnError(TYPE_ERROR_MSG _type)
	{
		PopupControl.ToggleMiniLoadingPopup(false);
		Close();
	}

	void ProcRequest_OnSuccess(Dictionary<string, object> _json)
	{
		PopupControl.ToggleMiniLoadingPopup(false);

		if ("1" != _json["nc"].ToString())	// 금지어 실패
		{
			NGUITools.SetActive(widErrorBadWord.gameObject, true);
		}
		else
		{
			Close();
		}
	}
}
