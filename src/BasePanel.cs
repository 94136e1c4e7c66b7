/*
 * Opens and closes a popup panel with NGUI tweens. InitPanel hides the active children by zeroing
 * their alpha and deactivating them, and gathers the tweens on the panel and its direct children.
 * A few frames later it registers the panel with PopupControl and either plays the tweens or
 * starts at once when there are none, and SetActiveChildren shows the children again. The finish
 * callback of the longest tween runs LazyStart the first time it fires and LazyDestroy after
 * DestroyWithTween plays the tweens in reverse. Subclasses that clear autoStartTween must call
 * StartTweenDelay themselves.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class BasePanel : MonoBehaviour {

	protected UIRect[] children;
	/// <summary>
	/// Tweens on the panel and its direct children, sorted so index 0 ends last; empty when there
	/// are none, and null after LazyDestroy.
	/// </summary>
	protected UITweener[] tweens;

	public bool isTweenCompleted { get; private set; }
	public bool isClosing { get; private set; }

	[NonSerialized]
	public TYPE_POPUP popupType;
	[NonSerialized]
	public Action OnClosePanel;

	/// <summary>
	///	descriptions: 현재 자신의 PopupDepthControl.PopupInfo
	/// </summary>
	public PopupDepthControl.PopupInfo popupInfo;
	public Action<PopupDepthControl.PopupInfo> onDestroy = (PopupDepthControl.PopupInfo _popupInfo) => {};
	public Action<PopupDepthControl.PopupInfo> onEndOpening = (PopupDepthControl.PopupInfo _popupInfo) => {};
	public Action<PopupDepthControl.PopupInfo> onStartClosing = (PopupDepthControl.PopupInfo _popupInfo) => {};

	public bool destroy = true;						// only for AssetBundle Panel
	protected bool autoStartTween = true;

	private List<GameObject> visiableChild;
	private Dictionary<UIRect, float> childOriginAlphas;

	public virtual void Close(){ }

	public void Initialize(){
		this.InitPanel();
	}

	protected virtual void InitPanel(){
		PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.panel);
		Transform tr = base.transform;

		childOriginAlphas = new Dictionary<UIRect, float>();
		List<UIRect> childrenBuffer = new List<UIRect>();
		UIRect rect;
		foreach(object obj in tr){
			Transform child = obj as Transform;
			if(!NGUITools.GetActive(child.gameObject)){
				continue;
			}

			rect = child.gameObject.GetComponent<UIRect>();
			if(rect != null){
				childrenBuffer.Add(rect);

				//NGUITools.SetActiveは遅いので使わない
				//キャッシュ機能を使えばおｋ

				childOriginAlphas.Add(rect, rect.alpha);
				rect.alpha = 0;
			}
		}
		children = childrenBuffer.ToArray();

		List<UITweener> activeTweens = new List<UITweener>();
		GameObject go;
		foreach(UITweener t in base.gameObject.GetComponentsInChildren<UITweener>()){
			go = t.gameObject;
			// 하위의 하위 트윈은 실행 시키지 않기 위함
			if(go.transform == tr || go.transform.parent == tr){
				if(NGUITools.GetActive(t.gameObject)){
					activeTweens.Add(t);
				}
			}
		}

		// 트윈 컴포넌트을 활성화 시키기 직전에 하이어라키상에서 비활성화한다.
		this.visiableChild = new List<GameObject>();
		GameObject childGameObject = null;
		for(int i = 0; i < base.transform.childCount; ++i){
			childGameObject = base.transform.GetChild(i).gameObject;
			if(childGameObject.activeSelf == false){
				continue;
			}
			childGameObject.SetActive(false);
			this.visiableChild.Add(childGameObject);
		}

		if(activeTweens.IsNullOrEmpty() == false){
			// 같은 레벨에서 가장 긴 Tween을 찾는다.
			activeTweens.Sort((_a, _b) => {
				// Sorts in descending order of end time. A tween with delay 0.2 and duration 0.5
				// ends at 0.7, and one with delay 0 and duration 1.0 ends at 1.0. The second one
				// is sorted first and receives the finish callback.
				float endA = _a.delay + _a.duration;
				float endB = _b.delay + _b.duration;
				if(endA > endB){ return -1; } 
				else if(endA < endB){ return 1; }
				return 0;
			});

			tweens = activeTweens.ToArray();

			// 가장 늦게 끝나는 tween에 complete 콜백을 설정
			tweens[0].SetOnFinished(this.OnCompleteTween);

			// 트윈 컴포넌트 Disable
			foreach(UITweener t in tweens){
				// Disabling the tweens keeps them from running while the children are still
				// hidden; the delayed action enables them again, or StartTweenDelay replays them
				// from the start.
				t.enabled = false;
			}


			if(autoStartTween){
				DoAfterThreeFrame(() => {
					PopupControl.AddPopup(this);

					foreach(UITweener t in tweens){
						t.enabled = true;
					}

					G.DispatchEvent (EventCreator.StartPopupOpeningTween (this.popupType));
					SetActiveChildren();
				});
			}
		}else{
			tweens = new UITweener[0];

			if(autoStartTween){
				StartWithoutTweenDelay();
			}
		}
	}



	protected void OnCompleteTween(){
		
		// The flag separates the two uses of this callback. False means the opening play has just
		// ended; true means a reverse play from DestroyWithTween has ended, so the panel is torn
		// down.
		if(!this.isTweenCompleted){
			this.isTweenCompleted = true;
			G.DispatchEvent (EventCreator.EndPopupOpeningTween ());
			LazyStart();
		}else{
			this.LazyDestroy();
		}
	}

	protected void DoAfterOneFrame(Action _do){
		new Task(this.DoAfterDelay(_do, 1));
	}

	protected void DoAfterTwoFrame(Action _do){
		new Task(this.DoAfterDelay(_do, 2));
	}

	protected void DoAfterThreeFrame(Action _do){
		new Task(this.DoAfterDelay(_do, 3));
	}

	/// <summary>
	/// Yields _frame times and then calls _do; with 3, the action runs after three frame yields.
	/// </summary>
	protected IEnumerator DoAfterDelay(Action _do, int _frame){
		for(int i = 0; i < _frame; ++i){
			yield return null;
		}
		_do();
	}

	protected void DoAfterTweenCompleted(Action _do){
		new Task(this.DoAfterTweenCompleted_Coroutine(_do));
	}

	private IEnumerator DoAfterTweenCompleted_Coroutine(Action _do){
		while(true){
			if(this.isTweenCompleted){
				_do();

				break;
			}
			yield return new WaitForSeconds(0.1f);
		}
	}
	/// <summary>
	/// tween 이 활성화되기 직전에 처으에 비활성화된 children을 활성화함
	/// </summary>
	public void SetActiveChildren(){
		for(int childIndex = 0; childIndex < this.visiableChild.Count; ++childIndex){
			this.visiableChild[childIndex].SetActive(true);
		}

		if(children.IsNullOrEmpty()){
			return;
		}

		foreach(UIRect r in children){
			r.alpha = childOriginAlphas[r];
		}
	}

	/// <summary>
	/// Runs when there are no tweens. After three frames the panel is registered, shown and marked
	/// complete, so LazyStart closes the block screen and fires onEndOpening.
	/// </summary>
	private void StartWithoutTweenDelay(){
		DoAfterThreeFrame(() => {
			PopupControl.AddPopup(this);

			this.BeforeLazyStart();
			SetActiveChildren();
			this.isTweenCompleted = true;

			LazyStart();
		});

	}

	/// <summary>
	/// With no tweens, this waits two frames for the setup and _doBeforeTweenStart, then one more
	/// frame before registering. With tweens, it waits three frames, rewinds each tween to factor 0
	/// and plays it forward. The finish callback set in InitPanel then calls OnCompleteTween.
	/// </summary>
	public void StartTweenDelay(Action _doBeforeTweenStart){
		//트윈이 없는 경우
		if(tweens.IsNullOrEmpty()){
			DoAfterTwoFrame(() => {
				this.BeforeLazyStart();
				SetActiveChildren();

				_doBeforeTweenStart();

				DoAfterOneFrame(() => {
					PopupControl.AddPopup(this);

					isTweenCompleted = true;
					LazyStart();
				});
				
			});
		}
		//트윈이 있는 경우
		else {
			DoAfterThreeFrame(() => {
				PopupControl.AddPopup(this);

				this.BeforeLazyStart();
				SetActiveChildren();

				_doBeforeTweenStart();

				foreach(UITweener btn in tweens){
					btn.ResetToBeginning();
					btn.tweenFactor = 0;

					btn.PlayForward();
				}

				// popup 연출 시작
				G.DispatchEvent (EventCreator.StartPopupOpeningTween (this.popupType));
			});
		}
	}

	public virtual void BeforeLazyStart(){}
	
	public virtual void LazyStart(){
		PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.panel);
		this.onEndOpening(this.popupInfo);
	}
	
	public virtual void LazyDestroy(){
		
		// Clearing the flags lets a panel that is only deactivated (destroy false) be opened
		// again. Its next tween finish is then treated as an opening.
		this.tweens = null;
		this.isClosing = false;
		this.isTweenCompleted = false;
		
		if(destroy){
			NGUITools.Destroy(gameObject);
		}else{
			gameObject.SetActive(false);
		}
		this.onDestroy(this.popupInfo);
		PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.panel);

		if(this.OnClosePanel != null){
			this.OnClosePanel();
			this.OnClosePanel = null;
		}

		G.DispatchEvent (EventCreator.ClosePopup (this.popupType));
	}

	public virtual void Show (){
		NGUITools.SetActive (base.gameObject, true);
		this.Refresh ();
	}

	public virtual void Hide(){
		NGUITools.SetActive (base.gameObject, false);
	}

	public virtual void Refresh(){

	}

	public void DestroyWithTween(){
		PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.panel);
		DoAfterThreeFrame(() => {
			this.isClosing = true;
			this.onStartClosing(this.popupInfo);

			// A reversed tween that finishes back at its start calls OnCompleteTween with
			// isTweenCompleted already true, which runs LazyDestroy. With no tweens, the panel is
			// torn down at once.
			if(!this.tweens.IsNullOrEmpty()){
				for(int i = 0; i < this.tweens.Length; ++i){
					if (this.tweens != null && this.tweens[i] != null) {
						this.tweens[i].PlayReverse();
					}
				}
				G.DispatchEvent (EventCreator.StartPopupClosingTween (this.popupType));
			} else {
				this.LazyDestroy ();
			}
		});
	}

	public void DestroyWithoutTween(){
		PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.panel);
		DoAfterThreeFrame(() => {
			this.isClosing = true;
			this.onStartClosing(this.popupInfo);

			LazyDestroy();
		});
	}
}
