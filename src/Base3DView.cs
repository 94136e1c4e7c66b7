/*
 * Loads a 3D model prefab for an integer id into a serialized parent object, optionally greyed,
 * and manages its lifetime, visibility and animation. Subclasses supply only the prefab path
 * through GetModelPath. CreateModel resolves the asset bundle name, loads the object synchronously
 * and attaches it, and DestroyModel reverts any grey material before destroying it. Hide and Show
 * move the whole view off-screen and back instead of deactivating it. On each enable, the model is
 * reactivated one frame later and the last played clip is started again.
 */
using System.Collections;
using UnityEngine;

public abstract class Base3DView : MonoBehaviour {

	protected abstract string GetModelPath(int _mid);

    /// <summary>
    /// Last clip name passed to SetAnimation; while it is empty, SetActive replays nothing.
    /// </summary>
    string aniName = string.Empty;
	[SerializeField]
	private GameObject parent;
	[SerializeField]
	private GameObject loading;

	private int mid;
	private string res;
	private string ab;

	private GameObject model;
	private Animation anim;

	/// <summary>
	/// Position captured in Awake that Show restores.
	/// </summary>
	private Vector3 originLocalPos = Vector3.zero;

	private bool grey;

	void Awake() {
		originLocalPos = this.transform.localPosition;
	}

	public virtual void CreateModel(int _mid) {
		CreateModel(_mid, false);
	}

	/// <summary>
	/// Any existing model is destroyed first, so at most one model hangs under parent at a time.
	/// </summary>
	public virtual void CreateModel(int _mid, bool _grey) {
		if(this.model != null) {
			DestroyModel();
		}

		if(this.loading != null) {
			NGUITools.SetActive(this.loading, true);
		}

        this.mid = _mid;
		this.grey = _grey;

		string _res = GetModelPath(_mid);
		string _ab = AssetBundleSettings.instance.GetUnitBundleName(_res);

		this.res = _res;
		this.ab = _ab;

		// Called directly with true because the load below is synchronous; the loading indicator
		// is hidden at its end.
		CreateModel_OnLoad(true);
	}

	private void CreateModel_OnLoad(bool success) {
		if(!success) {
			return;
		}

		this.model = ResourceAssetService.CreateGameObject(null, this.res, this.ab);
		// The prefab's world x scale is read before reparenting and reapplied as a uniform local
		// scale under parent, so a prefab at scale 2 stays at 2 on every axis relative to parent.
		float _originScale = this.model.transform.lossyScale.x;
		this.model.transform.parent = null;
		this.model.transform.parent = this.parent.transform;
		this.model.transform.localPosition = Vector3.zero;
		this.model.transform.localRotation = Quaternion.identity;
		this.model.transform.localScale = Vector3.one * _originScale;

		// Taken from the model or any of its children.
		this.anim = this.model.GetComponentInChildren<Animation>();
		if(grey) {
			SingletonMB<MaterialColorManager>.instance.ChangeIntoGrey(model);
		}

		if(this.loading != null) {
			NGUITools.SetActive(this.loading, false);
		}
	}

    public void RevertColor() {
		SingletonMB<MaterialColorManager>.instance.RevertMaterial(model);
    	grey = false;
    }

    public void Show() {
		this.transform.localPosition = this.originLocalPos;
	}
	
	public void Hide() {
		// Moving to x 10000 keeps the object active, so the model and its coroutines keep running
		// while out of view.
		this.transform.localPosition = new Vector3(10000.0f, 0.0f, 0.0f);
	}

	public void SetActive(bool _enabled) {
		if(null == this.model) {
			return;
		}		
		
		this.model.SetActive(_enabled);

		// Replays the remembered clip after toggling, so a clip set earlier starts again when the
		// view is re-enabled.
		if(this.aniName != string.Empty) {
			SetAnimation(this.aniName);
		}
	}

	public void SetAnimation(string _name) {
		if(null == this.model){
			Debug.LogError("not loaded");
			return;
		}

		// A missing clip is only logged; the name is still stored and passed to Play.
		if(null == this.anim[_name]) {
			Debug.LogError(string.Format("There in no {0} in animation", _name));
		}

		this.aniName = _name;
		this.anim.Play(aniName);
	}

	public int GetMID() {
		return this.mid;
	}

	protected void ShowModel(int _mid) {
		if(null != this.model) { 
			DestroyModel();
		}

		CreateModel(_mid);
	}

	protected virtual void OnDestroy() {
		DestroyModel();
	}

	private void DestroyModel() {
		if(null == this.model) {
			return;
		}

		// Reverting before Destroy restores materials changed by ChangeIntoGrey and clears the
		// grey flag.
		RevertColor();
		Destroy(this.model);
		this.model = null;
	}

	private void OnEnable() {
        // Deferred one frame through SetActiveNextFrame; while no model exists yet, SetActive
        // returns at once.
        StartCoroutine(SetActiveNextFrame(true));
	}

    private IEnumerator SetActiveNextFrame(bool _enabled) {
        yield return null;
        SetActive(_enabled);
    }
}
