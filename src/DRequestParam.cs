/*
 * Builds the body of a request as one encoded form field named "_p". DRequestDefaultParam combines
 * the static settings into a prefix of the form "ccv=…&cui=…&uid=…". DRequestParam copies that
 * prefix and appends further "&key=value" pairs. The shared defaultParam is rebuilt when isDirty
 * is set or when its stored uid no longer matches the current user's id. Static fields should
 * therefore be set first, and isDirty raised after any of them change.
 */
using System.Globalization;
using System.Text;
using UnityEngine;

public class DRequestDefaultParam
{
	public string cui = string.Empty;
	public string uid = string.Empty;
	/// <summary>
	/// When true, the next ToForm call or DRequestParam constructor rebuilds the prefix through
	/// Reset, which clears the flag.
	/// </summary>
	public bool isDirty = false;

	private StringBuilder encParam = new StringBuilder();

	public static string USER_TYPE;
	public static string DEVICE;
	public static string OS;
	public static string MARKET;
	public static string CURRENCY;
	public static string COUNTRY;
	public static string LANGUAGE;
	public static string TZ_OFFSET;
	public static string TZ_ID;

	/// <summary>
	/// The cui value is fourteen fields joined by '@', filled in the order of the arguments in
	/// CreateUserInfo.
	/// </summary>
	public static string CUI_FORMAT  = "{0}@{1}@{2}@{3}@{4}@{5}@{6}@{7}@{8}@{9}@{10}@{11}@{12}@{13}";
	public static string AD_ID       = string.Empty;
	public static string PUSH_ID     = string.Empty;
	public static string PF_TYPE     = string.Empty;
	public static string PF_ID       = string.Empty;
	public static string KV_FORMAT   = "&{0}={1}";

	public static string PF_DEVICE_TYPE = string.Empty;
	public static string PF_DEVICE_ID   = string.Empty;
	public static string PF_GAME_TYPE   = string.Empty;
	public static string PF_GAME_ID     = string.Empty;
	public static string PF_FRIEND_TYPE = string.Empty;
	public static string PF_FRIEND_ID   = string.Empty;

	/// <summary>
	/// Joins three type|id pairs with '@'. For example, device d/1, game g/2 and friend f/3 give
	/// "d|1@g|2@f|3".
	/// </summary>
	public static string PLATFORMS
	{
		get
		{
			return string.Format("{0}|{1}@{2}|{3}@{4}|{5}",
				PF_DEVICE_TYPE, PF_DEVICE_ID,
				PF_GAME_TYPE, PF_GAME_ID,
				PF_FRIEND_TYPE, PF_FRIEND_ID
			);
		}
	}

	public static string TOKEN     = string.Empty;
	public static int    NONCE     = 0;

	public void CreateUserInfo()
	{
		// TZ_OFFSET is URL-escaped and joined to TZ_ID with '|', so the eighth field holds both
		// values.
		cui = string.Format(CUI_FORMAT,
			USER_TYPE,
			DEVICE,
			OS,
			MARKET,
			CURRENCY,
			COUNTRY,
			LANGUAGE,
			WWW.EscapeURL(TZ_OFFSET) + "|" + TZ_ID,
			AD_ID,
			PUSH_ID,
			PF_TYPE,
			PF_ID,
			TOKEN,
			NONCE);
	}

	public void Reset()
	{
		// Clears the builder first, so a rebuild does not append a second copy of the fields.
		encParam.Remove(0, encParam.Length);
		CreateUserInfo();
		// The uid is stored so the DRequestParam constructor can tell when the user has changed.
		uid = UserStorage.User.userId;
		encParam.AppendFormat("{0}={1}", "ccv", CDSettings.instance.version);
		encParam.AppendFormat(KV_FORMAT, "cui", cui);
		encParam.AppendFormat(KV_FORMAT, "uid", uid);
		isDirty = false;
	}

	public WWWForm ToForm()
	{
		// An empty builder means Reset has never run, so the first call builds the prefix.
		if (isDirty || encParam == null || encParam.Length == 0)
		{
			this.Reset();
		}

		var form = new WWWForm();
		form.AddField("_p", ConvertUtil.Encode(encParam.ToString()));
		return form;
	}

	public override string ToString()
	{
		return encParam.ToString();
	}
}

public class DRequestParam
{
	public static DRequestDefaultParam defaultParam = new DRequestDefaultParam();

	private StringBuilder encParam = new StringBuilder();
	private WWWForm wwwParam = new WWWForm();

	public WWWForm form
	{
		get
		{ 
			return wwwParam;
		}
	}

	public DRequestParam()
	{
		if (defaultParam.isDirty || defaultParam.uid != UserStorage.User.userId)
		{
			defaultParam.Reset();
		}
		// This is a copy of the prefix, so pairs added later do not change defaultParam.
		encParam.Append(defaultParam.ToString());
	}

	public void Add(string key, string val)
	{
		// Each pair begins with '&' and so continues the prefix. For example, Add("lv", 3) appends
		// "&lv=3".
		encParam.AppendFormat(DRequestDefaultParam.KV_FORMAT, key, val);
	}
	public void Add(string key, int val)
	{
		encParam.AppendFormat(DRequestDefaultParam.KV_FORMAT, key, val);
	}
	/// <summary>
	/// The float is formatted with the invariant culture, so the decimal separator does not vary by
	/// locale.
	/// </summary>
	public void Add(string key, float val)
	{
		encParam.AppendFormat(CultureInfo.InvariantCulture, DRequestDefaultParam.KV_FORMAT, key, val);
	}

	public WWWForm ToForm()
	{
		// The whole string is encoded in one piece and added to the same form that the form
		// property returns.
		wwwParam.AddField("_p", ConvertUtil.Encode(encParam.ToString()));
		return wwwParam;
	}
}
