using System;
using UnityEngine;

public sealed class DeviceServiceAos : DeviceServiceImpl
{
	public DeviceServiceAos()
	{
	}

	protected override void CheckLocaleAndTimeZone()
	{
		using (AndroidJavaClass javaClass = new AndroidJavaClass("java.util.Locale"))
		{
			using (AndroidJavaObject jo = javaClass.CallStatic<AndroidJavaObject>("getDefault", new object[0]))
			{
				// The country is upper-cased and the language lower-cased with underscores turned
				// into hyphens, so the comparisons below match only lower-case, hyphenated tags.
				this.countryCode = jo.Call<string>("getCountry", new object[0]).ToUpper();
				this.languageCode = jo.Call<string>("getLanguage", new object[0]).ToLower().Replace('_', '-');
				// Simplified Chinese spellings collapse to zh-cn and traditional ones to zh-tw;
				// for example zh-hans-sg becomes zh-cn and zh-hant-hk becomes zh-tw.
				if (this.languageCode == "zh-rcn" || this.languageCode == "zh-hans" || this.languageCode == "zh-hans-cn" || this.languageCode == "zh-hans-hk" || this.languageCode == "zh-hans-mo" || this.languageCode == "zh-hans-sg" || this.languageCode == "zh-cn" || this.languageCode == "zh-sg")
				{
					this.languageCode = "zh-cn";
				}
				if (this.languageCode == "zh-ttw" || this.languageCode == "zh-hant" || this.languageCode == "zh-hant-hk" || this.languageCode == "zh-hant-tw" || this.languageCode == "zh-hant-mo" || this.languageCode == "zh-hk" || this.languageCode == "zh-tw" || this.languageCode == "zh-mo")
				{
					this.languageCode = "zh-tw";
				}
				if (this.languageCode == "zh")
				{
					this.languageCode = "zh-cn";
				}
			}
		}
		try
		{
			// The zone ID comes from the time zone of a new GregorianCalendar. On any exception it
			// is left empty, which makes GetTimeZoneId call this method again on its next call.
			AndroidJavaObject androidJavaObject = new AndroidJavaObject("java.util.GregorianCalendar", new object[0]);
			this.timeZoneId = androidJavaObject.Call<AndroidJavaObject>("getTimeZone", new object[0]).Call<string>("getID", new object[0]);
		}
		catch (Exception ex)
		{
			this.timeZoneId = string.Empty;
		}
	}

	public override bool IsInstalled(string bundleID)
	{
		using (AndroidJavaObject packageManager = AndroidUtil.GetPackageManager(null))
		{
			try
			{
				// getLaunchIntentForPackage yields null when the package has no launch intent, so
				// an app that is present but cannot be launched also counts as not installed; an
				// exception from the call also gives false.
				AndroidJavaObject androidJavaObject = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", new object[]
				{
					bundleID
				});
				return androidJavaObject != null;
			}
			catch (Exception ex)
			{
			}
			return false;
		}
	}

	public override string GetMarketURL(string bundleID)
	{
		return "market://details?id=" + WWW.EscapeURL(bundleID);
	}

	public override string GetMarketReviewURL(string bundleID)
	{
		return "market://details?id=" + WWW.EscapeURL(bundleID);
	}

	public override string GetApplicationID()
	{
		return AndroidUtil.GetPackageName(null);
	}

	public override string GetApplicationName()
	{
		using (AndroidJavaObject currentActivity = AndroidUtil.GetCurrentActivity())
		{
			using (AndroidJavaObject packageManager = AndroidUtil.GetPackageManager(currentActivity))
			{
				// Flags 0 ask for the plain ApplicationInfo, which getApplicationLabel turns into
				// a CharSequence that is then converted to a string.
				using (AndroidJavaObject androidJavaObject = packageManager.Call<AndroidJavaObject>("getApplicationInfo", new object[]
				{
					AndroidUtil.GetPackageName(currentActivity),
					0
				}))
				{
					using (AndroidJavaObject androidJavaObject2 = packageManager.Call<AndroidJavaObject>("getApplicationLabel", new object[]
					{
						androidJavaObject
					}))
					{
						return androidJavaObject2.Call<string>("toString", new object[0]);
					}
				}
			}
		}
	}

	public override string GetApplicationVersion()
	{
		using (AndroidJavaObject currentActivity = AndroidUtil.GetCurrentActivity())
		{
			using (AndroidJavaObject packageManager = AndroidUtil.GetPackageManager(currentActivity))
			{
				using (AndroidJavaObject androidJavaObject = packageManager.Call<AndroidJavaObject>("getPackageInfo", new object[]
				{
					AndroidUtil.GetPackageName(currentActivity),
					0
				}))
				{
					return androidJavaObject.Get<string>("versionName");
				}
			}
		}
	}

	public override void SetClipboard(string content)
	{
		using (AndroidJavaObject currentActivity = AndroidUtil.GetCurrentActivity())
		{
			// The clipboard is set on the UI thread. The runnable runs after the using block has
			// ended, so it looks up the current activity again.
			currentActivity.Call("runOnUiThread", new object[]
			{
				new AndroidJavaRunnable(delegate()
				{
					AndroidJavaObject androidJavaObject = AndroidUtil.GetCurrentActivity().Call<AndroidJavaObject>("getSystemService", new object[]
					{
						"clipboard"
					});
					AndroidJavaClass javaClass = new AndroidJavaClass("android.content.ClipData");
					AndroidJavaObject args = javaClass.CallStatic<AndroidJavaObject>("newPlainText", new object[]
					{
						"simple text",
						content
					});
					androidJavaObject.Call("setPrimaryClip", new object[]
					{
						args
					});
				})
			});
		}
	}
}
