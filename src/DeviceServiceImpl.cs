/*
 * Holds the cached locale, currency and time zone values and the platform-neutral defaults for
 * device queries. Subclasses override the virtual members, and the getters fill the cache by
 * calling CheckLocaleAndTimeZone.
 */
using UnityEngine;

public class DeviceServiceImpl
{
	/// <summary>
	/// An empty string means the value has not been read yet; the getters treat it as the cue to
	/// call CheckLocaleAndTimeZone.
	/// </summary>
	protected string countryCode = string.Empty;
	protected string languageCode = string.Empty;
	protected string currencyCode = string.Empty;
	protected string timeZoneId = string.Empty;
	public DeviceServiceImpl()
	{
	}

	public string GetCountryCode(bool recheck = false)
	{
		if (countryCode == string.Empty || recheck)
		{
			CheckLocaleAndTimeZone();
		}
		return countryCode;
	}

	public string GetLanguageCode(bool recheck = false)
	{
		if (languageCode == string.Empty || recheck)
		{
			CheckLocaleAndTimeZone();
		}
		return languageCode;
	}

	public string GetCurrencyCode(bool recheck = false)
	{
		// The currency is never looked up here. It only holds what SetCurrencyCode stored, and
		// recheck is ignored.
		return currencyCode;
	}

	public string GetTimeZoneId(bool recheck = false)
	{
		if (timeZoneId == string.Empty || recheck)
		{
			CheckLocaleAndTimeZone();
		}
		return timeZoneId;
	}

	public void SetCurrencyCode(string currencyCode)
	{
		this.currencyCode = currencyCode;
	}

	/// <summary>
	/// Does nothing in the base, so the getters keep returning empty strings and call it again on
	/// every call.
	/// </summary>
	protected virtual void CheckLocaleAndTimeZone()
	{
	}

	public virtual bool IsInstalled(string scheme)
	{
		return false;
	}

	public virtual string GetMarketURL()
	{
		return GetMarketURL(GetApplicationID());
	}

	public virtual string GetMarketURL(string bundleID)
	{
		return bundleID;
	}

	public virtual string GetMarketReviewURL()
	{
		return GetMarketReviewURL(GetApplicationID());
	}

	public virtual string GetMarketReviewURL(string bundleID)
	{
		return bundleID;
	}

	public virtual string GetApplicationID()
	{
		return string.Empty;
	}

	public virtual string GetApplicationName()
	{
		return string.Empty;
	}

	public virtual string GetApplicationVersion()
	{
		return string.Empty;
	}

	public virtual void SetClipboard(string content)
	{
	}
}
