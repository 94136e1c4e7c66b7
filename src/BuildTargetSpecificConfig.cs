using System.Collections.Generic;
using UnityEngine;

// 콘텐츠단차(타겟, 심볼, 씬, 팝업패널 ... 등)를 설정하기 위해 사용하는 값 객체(Value Object)이다.
// CDSettings를 이용하여 타겟 콘텐츠를 산출하고, 보유하고 있는 값을 이용하여 타 클래스들이 접근한다.
// 이 VO를 생성하거나 전달하는 부분은 CDSettings에 한정적이도록 해야한다.
[System.Serializable]
public sealed class BuildTargetSpecificConfig : ScriptableObject {
	public string target;
	public string definedSymbols;
	public bool disableIntroMovie;
	public bool disableCutSceneMovie;
	public bool disableFlowTutorial;
	public bool disableStageTutorial;
	public SceneInfo scenes;
	public List<PanelInfo> panels;
	public string aosBundleId;
	public string iosBundleId;
	public int guestTypeId;

	public string language;
	public string availableLanguages;
	public string excludeBundles;

	public string topics;

	public ReviewInductionInfo review;
	public PolicyInfo policy;
	public string lobbyMapEmbedRule;
	public string stageMapEmbedRule;

	private Dictionary<TYPE_POPUP, string> cache;

	/// <summary>
	/// Must run before the lookups, which throw on a null cache.
	/// </summary>
	public void Init() {
		cache = new Dictionary<TYPE_POPUP, string>();
		foreach (PanelInfo info in panels) {
			TYPE_POPUP type = (TYPE_POPUP) System.Enum.Parse(typeof (TYPE_POPUP), info.type);
			// Each path must contain "/Scene/", else the index throws; e.g.
			// "Assets/Scene/Ui/Pop.prefab" becomes "Scene/Ui/Pop".
			string path = "Scene/" + info.path.Split(new string[]{"/Scene/"}, System.StringSplitOptions.None)[1];
			path = path.Split('.')[0];

			// A duplicate type keeps the last entry.
			cache[type] = path;
		}
	}

	public bool HasSpecificPanel(TYPE_POPUP type) {
		return cache.ContainsKey(type);
	}

	public string GetSpecificPanel(TYPE_POPUP type) {
		return cache.ContainsKey(type) ? cache[type] : null;
	}
}
