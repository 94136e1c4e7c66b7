/// <summary>
/// Policy link whose GetUrl returns url, or its Localization2 lookup when flagged.
/// </summary>
[System.Serializable]
public sealed class PolicyInfo {
	public string url;

	public bool urlFromL10N;

	public bool openExternalBrowser;

	public string GetUrl() {
		if (urlFromL10N) {
			return Localization2.Get(url);
		}
		return url;
	}
}
