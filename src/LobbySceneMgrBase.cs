/*
 * Base for an area manager that holds the direct children of a given parent as models, so they can
 * be shown or hidden together. SetSceneModel must run before ShowModel, which does not check for a
 * null list, while HideAllModel returns quietly when none was set.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class LobbySceneMgrBase : MonoBehaviour
{
	protected GameObject sceneDummyModel;
	private List<GameObject> sceneModelList;
	
	public abstract void SetActive(bool _enabled);

	public virtual void ShowModel(bool _isDummy)
	{
		for (int i = 0; i < sceneModelList.Count; ++i)
		{
			sceneModelList[i].SetActive(true);
		}
	}

	public void HideAllModel()
	{
		if (null == sceneModelList)
		{
			return;
		}
		
		for (int i = 0; i < sceneModelList.Count; ++i)
		{
			sceneModelList[i].SetActive(false);
		}
	}

	public void SetSceneModel(Transform _parent)
	{
		if (!sceneModelList.IsNullOrEmpty())
		{
			sceneModelList.Clear();
		}
		
		sceneModelList = new List<GameObject>();
		for (int i = 0; i < _parent.transform.childCount; ++i)
		{
			sceneModelList.Add(_parent.transform.GetChild(i).gameObject);
		}
	}
}
