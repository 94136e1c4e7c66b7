/*
 * Drives the title scene from start-up to entering the game. After Awake sets up globals and the
 * screen, a chain of callbacks checks service status, fetches resource and version data and shows
 * font-loading progress. It then waits for a language change event, fetches notice data, asks for
 * agreement where required, opens the update panel, loads the database and asset bundles, logs in
 * and fades out. Each step starts the next from its completion callback or event handler, so the
 * order is fixed by that chain.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;


public class SceneTitle : BaseScene {
	#region [INSPECTOR]
	public GameObject uiRoot;

	[SerializeField] private UILabel lblVersion;
	[SerializeField] protected GameObject widTitleDef;
	[SerializeField] protected GameObject containerL10N;
	[SerializeField] private GameObject objMask;
	[SerializeField] private UITweener maskAni;
	[SerializeField] private UITexture widTitleBg;
	[SerializeField]protected GameObject widFontLoad;
	[SerializeField] protected UIProgressBar pbarFontLoad;
	[SerializeField] protected UILabel pbarText;
	#endregion

	private bool waitFontLoad;

	private void Awake()
	{
		EventCreator.Init();

        G.Init();

		Screen.sleepTimeout = SleepTimeout.NeverSleep;

        sceneType = TYPE_SCENE.Title;

        if (widTitleDef != null) NGUITools.SetActive(widTitleDef, false);
		NGUITools.SetActive(widFontLoad.gameObject, false);

		InitMaskAni();
		InitTitleBg();

		PopupControl.InitMiniLoadingPopup();

		// Stored user data is wiped when its structure has changed, before anything below reads
		// it.
		if (UserStorage.IsStructChanged()) UserStorage.Clear();

		// The server part of the version is shown as '-' until the resources response rewrites the
		// label with its sv field.
		lblVersion.text = string.Format("{0}{1} / {2}",
			CDSettings.instance.version,
			(CDSettings.instance.selectedTargetIdx != 2) ? "+"+CDSettings.current.name.ToUpper() : string.Empty,
			"-"
		);

		InitScene();
	}

	protected override void OnDestroyBefore() {
		if (G.ED != null) {
			G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CHANGE_LANGUAGE, OnChangeLanguage);
		}
	}

	private void InitMaskAni()
	{
        NGUITools.SetActive(objMask.gameObject, false);
	}

	private void InitTitleBg()
	{
		// The square background grows as the height-to-width ratio moves away from 0.5625.
		// 1920x1080 gives offset 0 and a size of 1940, a ratio of 0.75 gives 2132, and 2340x1080
		// gives -103.4, which is scaled by -3.7 to 382 for a size of 2322.
		float ratio = (float) Screen.height / (float) Screen.width;
		float offset = (192f * (ratio - 0.5625f) / 0.1875f);
		if (offset < 0) {
			offset *= -3.7f;
		}
        widTitleBg.height = widTitleBg.width = 1940 + (int) offset;
	}

	override protected void InitScene()
	{
		base.InitScene();
		// CHANGE_LANGUAGE is heard from here on, but OnChangeLanguage ignores it until
		// waitFontLoad is set by the resources response.
		G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CHANGE_LANGUAGE, OnChangeLanguage);
		G.ED.AddEventListener<EUIEvent>(SolvonorEventType.COMPLETE_AGREEMENT, OnCompleteAgreement);

		InitScene_Title();
		
		NGUITools.SetActive(widFontLoad.gameObject, true);
		pbarText.text = Localization2.Get("@UI_DYN_INIT_1|1|1");
		pbarFontLoad.value = 0.0f;

		FlowInitScene_RequestServiceStatus();
	}

	protected virtual void InitScene_Title() {
		// A listed language code loads a title logo prefab named after that code; any other code
		// shows the default title widget.
		switch (UserStorage.Setting.curLanguage) {
			case "en":
			case "de":
			case "it":
			case "id":
			case "th":
			case "vi":
			case "tr":
			case "pt":
			case "ru":
			case "es":
			case "fr":
			case "ja":
			case "ko":
			case "zh-cn":
			case "zh-tw":
				if (containerL10N != null) {
					NGUITools.AddChild(containerL10N, Resources.Load(string.Format("Scene/Panels/Title/TitleL10N/WidTitleBI_{0}", UserStorage.Setting.curLanguage)) as GameObject);
				}
				break;
			default:
				if (widTitleDef != null) NGUITools.SetActive(widTitleDef, true);
				break;
		}
	}

	/// <summary>
	/// 처음 화면 직후 서비스별 분기처리.
	/// </summary>

	#region SERVICE STATUS & CHECK VERSION

	private void FlowInitScene_RequestServiceStatus()
	{
		DRequestDefaultParam.LANGUAGE = UserStorage.Setting.curLanguage;
		DRequestDefaultParam.COUNTRY = DeviceService.impl.GetCountryCode();
		GSLogin.impl.ClearLoginStatus();
		// isLockedCSS stays true until the service status check reports back.
		G.isLockedCSS = true;
		GSStatus.impl.CheckServiceStatus(FlowInitScene_RequestServiceStatus_Complete, GSStatus.ServiceStatusCheckType.Default);
	}

	private void FlowInitScene_RequestServiceStatus_Complete()
	{
		G.isLockedCSS = false;
		FlowInitScene_RequestResourcesData();
	}

	#endregion SERVICE STATUS & CHECK VERSION

	#region RESOURCES DATA

	private void FlowInitScene_RequestResourcesData()
	{
		var param = new DRequestParam();
		param.Add("build", CDSettings.instance.bundleNo);

		GSApi.impl.GetResources(param, FlowInitScene_RequestResourcesData_Complete, FlowInitScene_RequestResourcesData_Error);
	}

	private void FlowInitScene_RequestResourcesData_Error(TYPE_ERROR_MSG _type)
	{
		// A failed resources request restarts the title scene, rerunning the whole chain.
		SceneChanger.ChangeToTitle();
	}

	private void FlowInitScene_RequestResourcesData_Complete(Dictionary<string, object> _json)
	{
		// Bundle info is passed on only when the response has a bundle entry. A null or partial
		// response still continues, with an empty server version.
		if (_json != null && _json.Has("bundle")) {
			SingletonMB<AssetBundleManager>.instance.SetBundleInfos(_json["bundle"] as List<object>);
		}

		string sv = string.Empty;
		if (_json != null && _json.Has("sv")) {
			sv = _json["sv"].ToString();
		}
		CDSettings.versionString = string.Format("{0}{1} / {2}",
			CDSettings.instance.version,
			(CDSettings.instance.selectedTargetIdx != 2) ? "+" + CDSettings.current.name.ToUpper() : string.Empty,
			sv
		);
		lblVersion.text = CDSettings.versionString;

		waitFontLoad = true;
		G.FONT_LOAD_PROGRESS = 0f;
		pbarText.text = string.Format("{0} : {1}", Localization2.Get("@UI_0166"), Localization2.Get("@UI_DYN_INIT_5|1|1"));
		// Started by name so that StopCoroutine with the same name can end it. Until then it
		// copies G.FONT_LOAD_PROGRESS to the bar every 0.1 seconds.
		StartCoroutine("CheckFontLoadProgress");

		CheckLanguage();
		OnInitEnd();
	}

	protected virtual void CheckLanguage()
	{
        // LANGUAGE SELECTION
		string language = EncryptedPlayerPrefs.GetString("Setting.language");

        if (string.IsNullOrEmpty(language))
        {
			PanelLanguageSelection panel = PopupControl.OpenPopup(TYPE_POPUP.LanguageSelection, uiRoot) as PanelLanguageSelection;
			panel.Init(false);
        }
        else
        {
            UserStorage.Setting.curLanguage = UserStorage.Setting.curLanguage;
        }
    }

	IEnumerator CheckFontLoadProgress()
	{
		for (;;)
		{
			pbarFontLoad.value = G.FONT_LOAD_PROGRESS;
			yield return new WaitForSeconds(0.1f);
		}
	}

	private void OnChangeLanguage(EUIEvent _e)
	{
		// waitFontLoad makes this one-shot: only the first language change after the resources
		// response moves the flow on, and later changes are ignored.
		if (!waitFontLoad) return;
		waitFontLoad = false;
		FlowInitScene_RequestNoticeData();
	}

	private void FlowInitScene_RequestNoticeData()
	{
		GSStatus.impl.GetNoticeDataLastUpdated(FlowInitScene_RequestNoticeData_Complete);
	}

	private void FlowInitScene_RequestNoticeData_Complete()
	{
		NGUITools.SetActive(widFontLoad.gameObject, false);
		StopCoroutine("CheckFontLoadProgress");

		FlowInitScene_Agreement();
	}

	protected virtual void FlowInitScene_Agreement()
	{
		// The agreement popup appears only in Korea with no stored user id. The flow then resumes
		// in OnCompleteAgreement when COMPLETE_AGREEMENT arrives.
		if (G.IsKorea() && string.IsNullOrEmpty(UserStorage.User.userId)) {
			PopupControl.OpenPopup(TYPE_POPUP.agreement, uiRoot);
		} else {
			FlowInitScene_DoUpdateProcess();
		}
	}

	private void OnCompleteAgreement(EUIEvent _e) {
		FlowInitScene_DoUpdateProcess();
	}

	#endregion RESOURCES DATA

	#region INIT PROCESS

	protected void FlowInitScene_DoUpdateProcess()
	{
		PanelUpdate panel = PopupControl.OpenPopup(TYPE_POPUP.update, uiRoot) as PanelUpdate;
		// The success flag is ignored, so the database step runs whether or not the update
		// finished.
		panel.Init(delegate(bool success) {
			FlowInitScene_LoadLocalDatabase();
		});
	}

	private void FlowInitScene_LoadLocalDatabase()
	{
		CheckDB(FlowInitScene_LoadAssetBundles);
	}

	private void FlowInitScene_LoadAssetBundles()
	{
		// Loaded bundles are unloaded before CheckAssetBundle runs.
		SingletonMB<AssetBundleManager>.instance.UnloadBundles();
		CheckAssetBundle(FlowInitScene_Login);
	}

	protected virtual void FlowInitScene_Login()
	{
		PanelLogin panel = PopupControl.OpenPopup(TYPE_POPUP.login, uiRoot) as PanelLogin;
		panel.Init(delegate(bool success){ FlowInitScene_Final(); });
	}

	protected void FlowInitScene_Final()
	{
		Screen.sleepTimeout = SleepTimeout.SystemSetting;
		NGUITools.SetActive(objMask.gameObject, true);
		maskAni.PlayForward();
		// EndMaskAni is invoked by name after one second, so renaming it breaks this call.
		Invoke("EndMaskAni", 1.0f);
	}

	private void EndMaskAni()
	{
		// A first-time registration goes to the cutscene; any other account enters the lobby.
		if (G.isFirstAccessRegist) {
			SceneChanger.ChangeToCutscene();
		} else {
			SceneChanger.ChangeIntoLobbyFromTitle();
		}
	}

	#endregion INIT PROCESS
}
