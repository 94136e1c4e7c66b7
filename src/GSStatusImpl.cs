/*
 * Default service-status behaviour: not a review version, external links read from localization,
 * empty notice and FAQ URLs, and callback methods that complete immediately.
 */
using System;

public class GSStatusImpl
{
	// --------------------------------------------------
	public GSStatusImpl()
	{
	}

	// --------------------------------------------------
	public virtual bool IsReviewVersion()
	{
		return false;
	}

	public virtual string GetExternalUrl(GSStatus.ExternalUrlType type)
	{
		// Each ExternalUrlType maps to one localization key; a value outside the enum falls
		// through to an empty string.
		switch(type)
		{
			case GSStatus.ExternalUrlType.Tos: return Localization2.Get("@LINK_TOS");
			case GSStatus.ExternalUrlType.TosPlainText: return Localization2.Get("@LINK_TOS_TXT");
			case GSStatus.ExternalUrlType.Privacy: return Localization2.Get("@LINK_PRIVACY");
			case GSStatus.ExternalUrlType.PrivacyPlainText: return Localization2.Get("@LINK_PRIVACY_TXT");
			case GSStatus.ExternalUrlType.Refund: return Localization2.Get("@LINK_CANCEL");
			case GSStatus.ExternalUrlType.Community: return Localization2.Get("@LINK_FB");
		}
		return string.Empty;
	}

	public virtual string GetNoticePopupUrl()
	{
		return string.Empty;
	}

	public virtual string GetNoticeLobbyPopupUrl()
	{
		return string.Empty;
	}

	public virtual string GetFaqUrl(string uid, string name = "")
	{
		return string.Empty;
	}

	public virtual void ResetServiceStatus(GSStatus.ServiceStatusResetType type = GSStatus.ServiceStatusResetType.Default)
	{
	}

	public virtual void CheckServiceStatus(Action onComplete, GSStatus.ServiceStatusCheckType type = GSStatus.ServiceStatusCheckType.Default)
	{
		// Calls back synchronously, so the caller's continuation runs before this method returns.
		onComplete();
	}

	public virtual void GetNoticeData(Action onComplete)
	{
		onComplete();
	}

	public virtual void GetNoticeDataLastUpdated(Action onComplete)
	{
		onComplete();
	}

	public virtual void GetEndingPromotionData(Action onComplete)
	{
		onComplete();
	}

	public virtual void VerifyCoupon(Action<int> onComplete, string coupon)
	{
		// Reports 0 for any coupon.
		onComplete(0);
	}
}
