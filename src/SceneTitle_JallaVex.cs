/*
 * Skips the title init, defaults the language to zh-cn when no saved setting exists, and goes from
 * the agreement step straight to the update process.
 */
using UnityEngine;

public class SceneTitle_JallaVex : SceneTitle {

	protected override void InitScene_Title () {
	}

	protected override void CheckLanguage () {
		string language = EncryptedPlayerPrefs.GetString("Setting.language");
		if (string.IsNullOrEmpty(language)) {
			UserStorage.Setting.curLanguage = "zh-cn";
		} else {
			UserStorage.Setting.curLanguage = UserStorage.Setting.curLanguage;
		}
	}
    protected override void FlowInitScene_Agreement() {
        FlowInitScene_DoUpdateProcess();
    }
}
