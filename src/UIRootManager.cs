/*
 * Keeps one active UIRoot across scene changes. Init looks for a UIRoot other than the current one
 * and marks it with DontDestroy. It then moves the old root's direct children that carry
 * DontDestroy onto the new root, keeping their local position and scale, and destroys the old root
 * at once. On the first call the first UIRoot found is used. If no other root exists, an error is
 * logged and the current root is kept.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIRootManager : SingletonMB<UIRootManager>
{
    private UIRoot uiRoot;

    public void Init()
    {
        uiRoot = FindUIRoot();
    }

    private UIRoot FindUIRoot()
    {
        UIRoot newUIRoot = FindNewUIRoot();

        // This runs only when a different root was found or when no root exists. When none exists,
        // the old root is still destroyed along with all its children, and uiRoot becomes null.
        if(null != uiRoot && newUIRoot != uiRoot)
        {
            List<DontDestroy> dontDestroyObjects = FindDontDestroyObjects(uiRoot);
            if(null != newUIRoot)
            {
                AttachDontDestroyObjects(dontDestroyObjects, newUIRoot);
            }

            uiRoot.name = "Old UI Root";
            DestroyImmediate(uiRoot.gameObject);
        }

        return newUIRoot;
    }

    private UIRoot FindNewUIRoot()
    {
        var uiRoots = new List<UIRoot>(FindObjectsOfType<UIRoot>());
        if (uiRoots.IsNullOrEmpty())
        {
            return null;
        }

        UIRoot newUIRoot = null;

        if(null == uiRoot)
        {
            newUIRoot = uiRoots[0];
        }
        else
        {
            // When several new roots exist, the order returned by FindObjectsOfType decides which
            // one wins: the first that is not the current root is taken.
            var idx = uiRoots.FindIndex(e => e != uiRoot);
            if (idx == -1)
            {
                Debug.LogError("There is no new UIRoot in cur scene");
                return uiRoot;
            }

            newUIRoot = uiRoots[idx];
        }

        newUIRoot.gameObject.AddComponent<DontDestroy>();

        return newUIRoot;
    }

    private List<DontDestroy> FindDontDestroyObjects(UIRoot _uiRoot)
    {
        var retDdos = new List<DontDestroy>();

        DontDestroy dontDestroy = null;
        for(int i = 0; i < _uiRoot.transform.childCount; i++)
        {
            dontDestroy = uiRoot.transform.GetChild(i).GetComponent<DontDestroy>();
            if(null != dontDestroy)
            {
                retDdos.Add(dontDestroy);
            }
        }

        return retDdos;
    }


    private void AttachDontDestroyObjects(List<DontDestroy> _dontDestroyObjects, UIRoot _uiRoot)
    {
        Vector3 position = Vector3.zero;
        Vector3 scale = Vector3.one;
        for (int i = 0; i < _dontDestroyObjects.Count; i++)
        {
            position = _dontDestroyObjects[i].transform.localPosition;
            scale = _dontDestroyObjects[i].transform.localScale;

            // Setting parent keeps the world position, so the saved local position and scale are
            // restored to place each object the same way relative to the new root.
            _dontDestroyObjects[i].transform.parent = _uiRoot.transform;
            _dontDestroyObjects[i].transform.localPosition = position;
            _dontDestroyObjects[i].transform.localScale = scale;
        }
    }
}
