/*
 * Review prompt links; GetUrl returns aosUrl, or Localization2.Get(aosUrl) when aosUrlFromL10N is
 * set.
 */
using UnityEngine;

[System.Serializable]
public sealed class ReviewInductionInfo {
	public string aosUrl;

	public bool aosUrlFromL10N;

	public string iosUrl;

	public bool iosUrlFromL10N;

	public string GetUrl() {
		if(aosUrlFromL10N) {
			return Localization2.Get(aosUrl);
		}
		return aosUrl;
	}
}
