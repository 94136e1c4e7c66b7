/*
 * Scroll view item that shows a 3D car model in the car shop list. SetData reuses or rebuilds the
 * model, greys it when the car is not owned, and lights the selected mark when the car is the
 * player's current one. Every item receives a focus event carrying a pid. The item whose pid
 * matches plays "Pause" and spins in Update, while the others play "Run". Scroll view scaling and
 * horizontal moves are mirrored on the select mark height and the collider centre.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ItemShopCar : ScrollViewItemBase
{
	#region Unitywalk

	[SerializeField] private Transform selectMarkRoot;   // 选中标记的父节点
	public GameObject objHolder;                         // 模型放置节点
	public UISprite sprSelected;

	#endregion

	#region private

	private GameObject model;                            // 模型
	private Transform modelTF;                           // 模型节点

	/// <summary>
	/// Spin speed in degrees per second around Y; Update scales it by Time.deltaTime each frame.
	/// </summary>
	private Vector3 rot = new Vector3(0, -100f, 0);

	private Animation anim;                              // 动画组件

	/// <summary>
	/// Kept so OnEnable can restart the last chosen clip.
	/// </summary>
	private string aniName = string.Empty;               // 动画名

	private bool focused;                                // 是否为中心的 item

	/// <summary>
	/// True while the model has the grey look of an unowned car; this lets SetModel rebuild it once
	/// the car is owned.
	/// </summary>
	private bool isSilhouette;                           // 当前 model 是否为剪影

	private Data realData;

	private BoxCollider coll;                            // 碰撞体

	private Vector3 colliderOriginCenter = Vector3.zero; // 碰撞体的初始中心

	private float selectMarkOriginHeight;                // 选中标记的初始高度
	#endregion

	#region public
	public override void SetData(DataBase _data)
	{
		base.SetData(_data);

		realData = _data as Data;
		SetModel();
		SetSelected();
	}

	public override void SetScale(float _scaleFactor)
	{
		base.SetScale(_scaleFactor);

		// Keeps the mark's offset proportional to scale, e.g. an original offset of 0.5 with
		// factor 1.2 gives 0.6.
		float height = selectMarkOriginHeight * _scaleFactor;
		selectMarkRoot.localPosition = new Vector3(selectMarkRoot.localPosition.x, height, selectMarkRoot.localPosition.z);
	}

	public override Transform GetScaleTarget()
	{
		return objHolder.transform;
	}
    #endregion

	#region protected

	protected override void MoveVisual(float _moveX)
    {
		base.MoveVisual(_moveX);

		// Starting from the centre saved in Awake keeps offsets from accumulating, and keeps the
		// click area where the item is drawn.
		var x = colliderOriginCenter.x + _moveX;
		coll.center = new Vector3(x, colliderOriginCenter.y, colliderOriginCenter.z);
    }

	#endregion

	#region MonoBehaviour
	
	void Awake()
	{
		G.ED.AddEventListener<EUIEvent>(SolvonorEventType.FOCUS_SOLVONOR_SHOP_ITEM, OnFocusSolvonorShopItem);

		coll = GetComponent<BoxCollider>();
		colliderOriginCenter = coll.center;

		// Measured once relative to the model holder, before any scaling, so SetScale can multiply
		// it.
		selectMarkOriginHeight = selectMarkRoot.localPosition.y - objHolder.transform.localPosition.y; 
	}

	void OnDestroy()
	{
		DestroyModel();
		// G.ED is checked for null here, unlike in Awake, before unsubscribing.
		if (G.ED != null)
		{
			G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.FOCUS_SOLVONOR_SHOP_ITEM, OnFocusSolvonorShopItem);
		}
	}

	void OnEnable()
	{
		// The clip is replayed one frame later, and only if a model with an Animation and a chosen
		// clip already exist.
		if (null != anim && aniName != string.Empty)
		{
			StartCoroutine(DoAfterNextFrame(delegate
			{
				anim.Play(aniName);
			}));
		}
	}

	void Update()
	{
		// Only the focused item spins; items without a model skip the frame.
		if (modelTF == null || focused == false)
		{
			return;
		}

		modelTF.localEulerAngles += rot * Time.deltaTime;
	}

	IEnumerator DoAfterNextFrame(Action _action)
	{
		yield return null;
		_action.Invoke();
	}
    #endregion

    #region 模型操作

	/// <summary>
	/// 销毁模型
	/// </summary>
	void DestroyModel()
	{
		if (null != model)
		{
			// Reverting through MaterialColorManager before destroying pairs with the
			// ChangeIntoGrey call in CreateModel.
			SingletonMB<MaterialColorManager>.instance.RevertMaterial(model);
			UnityEngine.Object.Destroy(model);
		}
	}

	/// <summary>
	/// 创建模型
	/// </summary>
	/// <param name="_resModel">模型路劲</param>
	void CreateModel(string _resModel)
	{
		model = NGUITools.AddChild(objHolder, ResourceAssetService.Load<GameObject>(_resModel, AssetBundleSettings.instance.GetUnitBundleName(_resModel)));
		// Naming the instance after its resource path lets SetModel compare the current model with
		// the next path.
		model.name = _resModel;
		modelTF = model.transform;
		anim = modelTF.GetComponentInChildren<Animation>();

		isSilhouette = !realData.solvonorInfo.has;

		if (realData.solvonorInfo.has == false)
		{
			SingletonMB<MaterialColorManager>.instance.ChangeIntoGrey(model);
		}
	}

	/// <summary>
	/// 设置模型
	/// </summary>
	void SetModel()
	{
		var nextModel = PrefabUtil.GetCarModel(realData.solvonorInfo.card.mid, TYPE_CP_MODEL.panel);
		if (model != null)
		{
            // && binds tighter than ||, so the model is rebuilt when the path differs, or when the
            // car is now owned but still shown grey. Otherwise the existing model is kept.
            var needRecreate = model.name != nextModel || realData.solvonorInfo.has && isSilhouette;
			if (needRecreate)
			{
				DestroyModel();
			}
			else
			{
				return;
			}
		}

		CreateModel(nextModel);
	}

	void SetSelected()
	{
		// Selection compares this car's pid with the player's current car pid.
		var isSelected = G.ME.car.pid == realData.solvonorInfo.card.pid;
		NGUITools.SetActive(sprSelected.gameObject, isSelected);
	}

	#endregion

	#region UIEvent

	/// <summary>
	/// 聚焦 item 后由 UITable 调用设置 item 表现
	/// </summary>
	void SetFocus(int _focusPid)
	{
		focused = _focusPid == realData.solvonorInfo.card.pid;
		// Rotation is reset on every focus event, so spinning restarts from the default
		// orientation.
		modelTF.localRotation = Quaternion.identity;
		aniName = (focused ? "Pause" : "Run");

		// The clip plays only if the model's Animation has it and it isn't already running, so a
		// repeated focus event doesn't restart it. This relies on SetData having created the model
		// and anim.
		if (anim[aniName] != null && !anim.IsPlaying(aniName))
		{
			anim.Play(aniName);
		}
	}

	void OnClick_Center()
	{
		// Sends this item's dataID, not the car's pid.
		G.DispatchEvent<EUIEvent>(EventCreator.ClickSolvonorShopItem(data.dataID));
	}

	#endregion

	#region EventDispatche

	void OnFocusSolvonorShopItem(EUIEvent _e)
	{
		// The event id is compared with this item's own card pid.
		int focusPid = _e.id;
		SetFocus(focusPid);
	}

	#endregion

	#region Data

	public class Data : DataBase
	{
		public DProdCar solvonorInfo;

		public Data(int _dataID) : base(_dataID)
		{

		}
	}

	#endregion
}
