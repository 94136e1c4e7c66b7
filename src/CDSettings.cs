/*
 * Holds the project-wide settings asset and serves it through static accessors: the selected
 * CDSettingInfo entry, the selected BuildTargetSpecificConfig and per-mode game rules. The
 * instance is loaded lazily from Resources on first use. Two separate indices pick the entries:
 * __selectedTargetIdx indexes the settings list and selectedConfigIdx indexes targets. Each index
 * changes only through SetBuildTarget or SetConfig. These methods do nothing extra when the index
 * is unchanged and otherwise call SettingsChanged, whose body is empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class CDSettings : ScriptableObject {
	private const string __settingsAssetName = "CDSettings";
	private const string __settingsPath = "Unit5/Resources";
	private const string __settingsAssetExtension = ".asset";

	private static CDSettings __instance;

	[SerializeField]
	private List<CDSettingInfo> __settings = new List<CDSettingInfo>();

	public MovieInfo introMovie = new MovieInfo();

	public MovieInfo cutSceneMovie = new MovieInfo();

	public string version = "0.0.0";
	public string bundleNo = "0";

	[SerializeField]
	private string definedSymbols;
	[SerializeField]
	private string optionalDefinedSymbols;
	[SerializeField]
	private List<BuildTargetSpecificConfig> targets;
	// 현재 게임 세션에 할당된 BuildTargetSpecificConfig배열의 index값 
	[SerializeField]
	private int selectedConfigIdx;
	[SerializeField]
	private GameRuleInfo rule;

	#region SETTINGS SWITCH
		[SerializeField]
		private int __selectedTargetIdx = 0;
		
		public static CDSettings instance {
			get {
				if (__instance == null) {
					// Resources.Load takes the bare asset name without path or extension; if no
					// such asset exists, a fresh instance with the field defaults is created, so
					// instance never returns null.
					__instance = Resources.Load(__settingsAssetName) as CDSettings;
					if (__instance == null) {
						__instance = ScriptableObject.CreateInstance<CDSettings>();
					}
				}
				return __instance;
			}
		}

		public static CDSettingInfo current {
			get {
				// No bounds check: selectedTargetIdx must lie inside settings, e.g. with 3 entries
				// only 0 to 2 work, and any other value throws on the list indexer.
				return instance.settings[instance.selectedTargetIdx];
			}
		}

		public int selectedTargetIdx {
			get {
				return __selectedTargetIdx;
			}
		}

		public static string versionString {
			get;
			set;
		}
		
		public List<CDSettingInfo> settings {
			get {
				return __settings;
			}
			set {
				// Reference comparison, so assigning the same list object again does not call
				// SettingsChanged, while a different list with equal contents does.
				if (__settings != value) {
					__settings = value;
					SettingsChanged();
				}
			}
		}

		public void SetBuildTarget(int index) {
			Debug.Log(string.Format("[CDSettings] SetBuildTarget(index={0}) , __selectedTargetIdx={1}", index, __selectedTargetIdx));
			if (__selectedTargetIdx != index) {
				__selectedTargetIdx = index;
				SettingsChanged();
			}
		}

		public static BuildTargetSpecificConfig config {
			get {
				// Like current, selectedConfigIdx must be a valid index into targets;
				// SocialService's static constructor reads this during its first access.
				return instance.targets[instance.selectedConfigIdx];
			}
		}

		public static GameRuleItemInfo GetGameRule(TYPE_GAME_MODE mode) {
			// Delegates to GameRuleInfo's indexer, which yields null for a mode that has no rule
			// entry.
			return instance.rule[mode];
		}
		
		public static void SettingsChanged() {
		}
		
		public bool IsDefinedSymbol(){
				return true;
		}

		public void SetConfig(int index) {
			Debug.Log(string.Format("[CDSettings] SetConfig(index={0}) , selectedConfigIdx={1}", index, selectedConfigIdx));
			if (selectedConfigIdx != index) {
				selectedConfigIdx = index;
				SettingsChanged();
			}
		}
	#endregion
}

[System.Serializable]
public sealed class CDSettingInfo {
	public string name = "-name-";
	public string udwServiceCheck = "http://~~";
	public string udwFaq = "http://~~";
	public string udwCoupon = "http://~~";

	public override string ToString() {
		return this.name + this.udwServiceCheck + this.udwFaq + this.udwCoupon;
	}
}
