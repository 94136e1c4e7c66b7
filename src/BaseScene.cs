/*
 * Base for scenes. Start-up runs in a fixed chain: CheckDB connects the database if needed, then
 * OnLoadDB, CheckAssetBundle and InitScene run in turn. InitScene creates the shared event
 * dispatcher, which OnDestroy disposes. The scene also handles app pause and resume by stopping or
 * resetting the heartbeat and service status. After a long pause it sends the player to the title,
 * and the next scene shows a notice once it calls OnInitEnd.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class BaseScene : MonoBehaviour {

	protected TYPE_SCENE sceneType = TYPE_SCENE.None;

	//GS
	protected bool applicationPaused = false;
	/// <summary>
	/// -1 means no pause has been recorded yet, so the resume check skips the long-pause test.
	/// </summary>
	protected float pausedTime = -1f;

	void OnDestroy(){
		this.OnDestroyBefore ();
		
		if(G.ED != null){
			G.ED.Dispose();
			G.ED = null;
		}

		this.OnDestroyAfter ();
	}

	protected virtual void OnDestroyBefore(){

	}

	protected virtual void OnDestroyAfter(){

	}

	private static string notice = string.Empty;


	private void OnApplicationPause(bool _paused){
		if(_paused){
			this.applicationPaused = true;
			pausedTime = Time.realtimeSinceStartup;
		}

		// The first resume with no earlier pause while G.isFirstLoaded is set only clears that
		// flag and skips pause handling.
		if(!this.applicationPaused && !_paused && G.isFirstLoaded){
			G.isFirstLoaded = false;
			return;
		}

		if(!_paused){
			this.applicationPaused = false;
		}

		this.OnProc_ApplicationPause(_paused);
	}

	protected void OnProc_ApplicationPause(bool _paused){

		if(_paused){
			SingletonMB<GSHeartBeatControl>.instance.Stop();
			this.ProcApplicationPause();
			
		}else{
			SingletonMB<GSHeartBeatControl>.instance.Reset(GSHeartBeat.HeartBeatResetType.All);
			this.ProcApplicationResume();
		}
		
	}

	protected virtual void ProcApplicationPause(){
		if(G.isLockedCSS == false){
			GSStatus.impl.ResetServiceStatus(GSStatus.ServiceStatusResetType.Default);
		}
	}

	protected virtual void ProcApplicationResume(){

		float override_curr = Time.realtimeSinceStartup;

		// Example: paused at 100 seconds and resumed at 750, 100 + 600 is below 750, so the player
		// goes to the title. Resumed at 650, the service status is checked instead.
		if(pausedTime >= 0 && pausedTime < override_curr){

			if(this.pausedTime + 600f < override_curr){
				this.GotoTitleByResume();
				return;
			}
		}
		
		if(G.isLockedCSS == false){
			this.ProcCheckServiceStatus();
		}
	}
	
	protected virtual void ProcCheckServiceStatus(){
		
		// 再試行メッセージが出ている場合は、再試行処理を行わない
		if(PopupControl.HasRetryConfirmPopup() == false){
			// 再試行メッセージ以外はアプリ実行時に閉じる
			PopupControl.CloseErrorPopups();
			
			// アプリの実行チェック
			GSStatus.impl.CheckServiceStatus(this.ProcCheckServiceStatus_Complete, GSStatus.ServiceStatusCheckType.Resume);
			
		}else{
			this.ProcCheckServiceStatus_Complete();
		}
	}
	
	protected void GarbageCollect(bool _force = false){
		// With _force false, it collects only on frames divisible by 60, such as frame 120 but not
		// frame 121.
		if(Time.frameCount % 60 == 0 || _force){
			GC.Collect();
		}
	}

	protected void GotoTitleByResume(){

		// notice is static, so it outlives this scene. The next scene's OpenNotice shows it once
		// and then clears it.
		notice = "@AD_0316";
		this.GotoScene(() => {
			SceneChanger.ChangeToTitle();
		});
	}

	protected void OnInitEnd(){
		this.OpenNotice();
	}
	
	private void OpenNotice(){
		if(string.Empty != notice){	
			PopupControl.ShowGameNotification(Localization2.Get(notice), 2f);
			notice = string.Empty;
		}
	}

	protected virtual void ProcCheckServiceStatus_Complete(){
	}

	protected void CheckDB(Action _callback = null){
		if(SingletonMB<SQLiteManager>.instance.connected){
			if(_callback == null){
				this.OnLoadDB();
			}else{
				_callback();
			}
		}else{
			// When the database is not connected yet, the callback is handed to the manager to run
			// once the connection loads; OnLoadDB clears it again.
			SingletonMB<SQLiteManager>.instance.onLoadDB = _callback == null ? this.OnLoadDB : _callback;
			SingletonMB<SQLiteManager>.instance.Connect("unit5");
		}
	}
	
	protected void OnLoadDB(){
		SingletonMB<SQLiteManager>.instance.onLoadDB = null;
		this.CheckAssetBundle ();
	}

	protected virtual void CheckAssetBundle(Action nextAction = null){
		this.CheckAssetBundle_OnComplete (nextAction);
	}
	
	protected void CheckAssetBundle_OnComplete(Action nextAction = null){
		if(nextAction == null){
			this.InitScene();
		}else{
			nextAction();
		}
	}

	protected virtual void InitScene(){
		SpeedHackDetector.StartDetection (this.OnSpeedHackDetected);
		ObjectPool.AllClear ();
		G.ED = new EventDispatcher ();
		SingletonMB<SoundManager>.instance.Init(this.sceneType);
		SingletonMB<MaterialColorManager>.instance.Init ();
		SingletonMB<ResolutionControl>.instance.Init ();
		SingletonMB<WELVANIXDeltaTimer>.instance.Init ();
		SingletonMB<LocalNotificationControl>.instance.Init ();
		this.gameObject.AddComponent<BackButtonControl> ().Init (this.sceneType);
		G.ED.DispatchEvent<ESceneEvent> (EventCreator.ChangeSceneEvent (this.sceneType));
	}

	private void GotoScene(Action _go){
		PopupControl.CloseLoadingPopup();
		PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.black);

		StartCoroutine(DoAfterDelay(0.1f, () => {
			_go();
		}));
	}

	private IEnumerator DoAfterDelay(float _delay, Action _do){
		yield return new WaitForSeconds(_delay);
		_do ();
	}

	#region SolvonorSolvonorService
	protected virtual void OnSpeedHackDetected(TYPE_SPEED_HACK _type){
		// Only time-type detections are reported; other types return without restarting detection.
		// The report's success and error handlers both restart it.
		if(_type != TYPE_SPEED_HACK.time){
			return;
		}

		DRequestParam param = new DRequestParam();
		param.Add("type", (int)TYPE_SPEED_HACK.time);
		GSApi.impl.ReportAbusing( param, OnSpeedHackDetected_Complete, OnSpeedHackDetected_Error );
	}

	protected virtual void OnSpeedHackDetected_Error(TYPE_ERROR_MSG _type){
		SpeedHackDetector.StartDetection(OnSpeedHackDetected);
	}
	
	protected virtual void OnSpeedHackDetected_Complete(Dictionary<string, object> _json){
		SpeedHackDetector.StartDetection (this.OnSpeedHackDetected);
	}
	#endregion
}
