/*
 * Scroll view item that shows a 3D pet model in the pet shop list, built the same way as the car
 * item. SetData reuses the model or rebuilds it, greys it when the pet is not owned, and lights
 * the selected mark for the player's current pet. On each pet focus event, the item resets the
 * model's rotation and plays "Idle" if its pid matches the event id, otherwise "Run". Scroll view
 * moves and scaling are mirrored on the collider centre and the select mark height. Update spins
 * the model only while the focused field is true.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ItemShopPet : ScrollViewItemBase
{
	#region Unitywalk

	[SerializeField] private Transform selectMarkRoot;   // 选中标记的父节点
	public GameObject objHolder;                         // 模型放置节点
	public UISprite sprSelected;

	#endregion

	#region private

    private GameObject model;                             // 模型
	private Transform modelTF;                           // 模型节点

	/// <summary>
	/// Spin speed in degrees per second around Y, scaled by Time.deltaTime in Update.
	/// </summary>
	private Vector3 rot = new Vector3(0, -100f, 0);

	private Animation anim;                              // 动画组件

	/// <summary>
	/// Holds the clip last chosen by SetFocus so OnEnable can replay it.
	/// </summary>
	private string aniName = string.Empty;               // 动画名

	private bool focused;                                // 是否为中心的 item

	/// <summary>
	/// Set from ownership in CreateModel; SetModel uses it to rebuild a grey model once the pet is
	/// owned.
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

		// The mark's height scales with the item, e.g. an offset of 0.4 with factor 1.5 becomes
		// 0.6.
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

		// Based on the centre saved in Awake, so repeated moves replace the offset instead of
		// adding to it.
		var x = colliderOriginCenter.x + _moveX;
		coll.center = new Vector3(x, colliderOriginCenter.y, colliderOriginCenter.z);
    }

	#endregion

	#region MonoBehaviour
	
	void Awake()
	{
		G.ED.AddEventListener<EUIEvent>(SolvonorEventType.FOCUS_PET_SHOP_ITEM, OnFocusPetShopItem);
		
		coll = GetComponent<BoxCollider>();
		colliderOriginCenter = coll.center;

		// Captured once, before any scaling, as the mark's height above the model holder.
		selectMarkOriginHeight = selectMarkRoot.localPosition.y - objHolder.transform.localPosition.y;
	}

	void OnDestroy()
	{
		DestroyModel();
		// G.ED is checked for null here, unlike in Awake, before unsubscribing.
		if (G.ED != null)
		{
			G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.FOCUS_PET_SHOP_ITEM, OnFocusPetShopItem);
		}
	}

	void OnEnable()
	{
		// The replay is deferred one frame by the coroutine, and only runs when a model and a clip
		// have been set.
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
		// Skips the spin unless a model exists and the focused field is true.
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
        // The resource path becomes the instance name, which SetModel compares against the next
        // path.
        model.name = _resModel;
        modelTF = model.transform;
        anim = modelTF.GetComponentInChildren<Animation>();

        // An unowned pet is shown grey and flagged as a silhouette.
        isSilhouette = !realData.petInfo.has;

        if (realData.petInfo.has == false)
        {
        	SingletonMB<MaterialColorManager>.instance.ChangeIntoGrey(model);
        }
	}

	/// <summary>
	/// 设置模型
	/// </summary>
	void SetModel()
	{
		var nextModel = PrefabUtil.GetPetModel(realData.petInfo.card.mid, TYPE_CP_MODEL.panel);
		if (model != null)
		{
			// Rebuilds when the path changes, or when a pet shown grey is now owned, because &&
			// binds before ||. A matching, already coloured model is kept.
			var needRecreate = model.name != nextModel || realData.petInfo.has && isSilhouette;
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
		// Selection compares this pet's pid with the player's current pet pid.
		var isSelected = G.ME.pet.pid == realData.petInfo.card.pid;
		NGUITools.SetActive(sprSelected.gameObject, isSelected);
	}

	#endregion

	#region UIEvent

	/// <summary>
	/// 聚焦 item 后由 UITable 调用设置 item 表现
	/// </summary>
	void SetFocus(int _focusPid)
	{
		// Only a local value is set here; the focused field used by Update is not assigned.
		var isFocused = _focusPid == realData.petInfo.card.pid;
        modelTF.localRotation = Quaternion.identity;
		aniName = (isFocused ? "Idle" : "Run");
        
		// The clip plays only if the Animation has it and it isn't already running. This requires
		// SetData to have created the model first.
		if (anim[aniName] != null && anim.IsPlaying(aniName) == false)
		{
			anim.Play(aniName);
		}
    }

    public void OnClick_Center()
    {
		// The dataID is the item's sorted index in PetShopList, which centres on it when this
		// click event comes back.
		G.DispatchEvent<EUIEvent>(EventCreator.ClickPetShopItem(data.dataID));
    }

	#endregion

	#region EventDispatcher

	void OnFocusPetShopItem(EUIEvent _e)
	{
		// The event id is a pid that every pet item compares with its own.
		int focusPid = _e.id;
		SetFocus(focusPid);
	}

	#endregion

	#region Data

	public class Data : DataBase
	{
		public DProdPet petInfo;

		public Data(int _dataID) : base(_dataID)
		{

		}
	}

	#endregion
}
