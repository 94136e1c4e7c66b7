/*
 * Collects a coupon code typed across four input fields and sends it for verification once every
 * field is exactly four characters. When the result arrives, any nonzero result first shows a
 * localized error popup, and the panel then closes.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class PanelCoupon : BasePanel
{
	[SerializeField] UIButton btnClose;

	[SerializeField] UIInput lblField1;
	[SerializeField] UIInput lblField2;
	[SerializeField] UIInput lblField3;
	[SerializeField] UIInput lblField4;
	[SerializeField] UIButton btnSubmit;
	
	void CheckField()
	{
		if (null == btnClose) Debug.LogError("btnClose is null");
	}

	public override void Close()
	{
		DestroyWithTween();
	}

	protected override void InitPanel()
	{
		EventDelegate.Set(btnClose.onClick, OnClick_Close);

		EventDelegate.Set(lblField1.onSubmit, OnClick_Submit);
		EventDelegate.Set(lblField2.onSubmit, OnClick_Submit);
		EventDelegate.Set(lblField3.onSubmit, OnClick_Submit);
		EventDelegate.Set(lblField4.onSubmit, OnClick_Submit);
		EventDelegate.Set(btnSubmit.onClick, OnClick_Submit);

		base.InitPanel();
	}

	void OnClick_Submit()
	{
		// Each part is trimmed and upper-cased, so lowercase or padded input still forms the code;
		// if any part is not four characters long, submit does nothing.
		string f1 = lblField1.value.Trim().ToUpper();
		string f2 = lblField2.value.Trim().ToUpper();
		string f3 = lblField3.value.Trim().ToUpper();
		string f4 = lblField4.value.Trim().ToUpper();

		if (4 == f1.Length && 4 == f2.Length && 4 == f3.Length && 4 == f4.Length)
		{
			string coupon = f1 + f2 + f3 + f4;
			GSStatus.impl.VerifyCoupon(OnVerifyCoupon, coupon);
		}
	}

	void OnClick_Close()
	{
		Close();
	}

	void OnVerifyCoupon(int _result)
	{
		if (0 != _result)
		{
			// The result code picks the message key, e.g. a result of 3 looks up "@UDW_C3".
			string errKey = string.Format("@UDW_C{0}", _result);
			string msg = Localization2.Get(errKey);

			PopupControl.OpenErrorPopup().SetType(TYPE_ERROR_MSG.none).SetMessage(msg).SetOkCallback(null).Init(0);
		}

		Close();
	}
}
