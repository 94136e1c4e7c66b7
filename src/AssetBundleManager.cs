/*
 * Holds a catalogue of known bundles (name, url, version) built from a parsed list, plus the
 * AssetBundle objects loaded so far keyed by name. Load requests go to an AssetBundleDownloader
 * added to the same GameObject in Awake. The downloader reads this store through IsLoaded and
 * GetBundle and writes it through SetBundle. SetBundleInfos must run before LoadBundle or
 * LoadBundles, which fail at once while the catalogue is empty. The unload methods call Unload on
 * bundles and drop them from the store.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AssetBundleManager : SingletonMB<AssetBundleManager> {

    /// <summary>
    /// Added as a component in Awake, so it exists before any load call that follows.
    /// </summary>
    private AssetBundleDownloader downloader;

    /// <summary>
    /// Catalogue keyed by bundle file name; replaced wholesale by SetBundleInfos.
    /// </summary>
    private Dictionary<string, AssetBundleInfo> infos = new Dictionary<string, AssetBundleInfo>();
    /// <summary>
    /// Bundles currently loaded, keyed by name; membership here is what IsLoaded reports.
    /// </summary>
    private Dictionary<string, AssetBundle> bundles = new Dictionary<string, AssetBundle>();

    //--- Method ---
    #region Method

    private void Awake() {
        downloader = gameObject.AddComponent<AssetBundleDownloader>();
    }

    /// <summary>
    /// Each item must be a dictionary with "file" and "ver" entries. A non-dictionary item gives a
    /// null reference, a non-numeric version makes int.Parse throw, and a repeated file name makes
    /// Add throw.
    /// </summary>
    public void SetBundleInfos(List<object> _infos) {
        infos.Clear();

        foreach(object _obj in _infos) {
            Dictionary<string, object> item = _obj as Dictionary<string, object>;
            
            string ab = item["file"].ToString();
            int ver = int.Parse(item["ver"].ToString());

            infos.Add(ab,
                new AssetBundleInfo {
                    name = ab,
                    url = G.GetBundle(ver, ab),
                    version = ver
                });
        }
    }

    /// <summary>
    /// Picks every catalogued bundle that AssetBundleSettings marks as needed and whose version is
    /// not in Unity's cache. The version fills the last Hash128 component, so version 7 checks
    /// Hash128(0, 0, 0, 7). When the count is 0 no download starts and neither callback is ever
    /// called, so callers must check the return value.
    /// </summary>
    public int DownloadCommonBundles(Action<int> _onProgress, Action<bool> _onSuccess) {
        List<AssetBundleInfo> list = new List<AssetBundleInfo>();
        foreach(AssetBundleInfo info in infos.Values) {
            if(AssetBundleSettings.instance.IsDownloadNeeded(info.name) &&
                !Caching.IsVersionCached(info.name, new Hash128(0u, 0u, 0u, (uint)info.version)) ) {
                list.Add(info);
            }
        }

        int count = list.Count;
        if(count > 0) {
            downloader.Download(list, _onProgress, _onSuccess);
        }

        return count;
    }

    /// <summary>
    /// Unknown names are logged and skipped, and loaded ones are left out, so a list whose only
    /// unknown entries fall away still reports true. No progress callback is passed for this batch.
    /// </summary>
    public void LoadBundles(List<string> _abNames, Action<bool> _onSuccess) {
        if(infos.IsNullOrEmpty()) {
            Debug.LogError(string.Format("[SOLVONOR::AssetBundleManager] {0}:: not ready, ab={1}", "LoadBundles", _abNames.Count));
            // The callback is called directly, so _onSuccess must not be null.
            _onSuccess(false);
            return;
        }

        List<AssetBundleInfo> list = new List<AssetBundleInfo>();
        string abName;
        for(int i = 0; i < _abNames.Count; ++i) {
            abName = _abNames[i];

            if(infos.Has(abName)) {
                if(!IsLoaded(abName)) {
                    list.Add(infos[abName]);
                }
            } else {
                Debug.LogError(string.Format("[SOLVONOR::AssetBundleManager] {0}:: ab={1}", "LoadBundles", abName));
            }
        }

        // With nothing to fetch, success is reported synchronously before the method returns.
        if(list.Count == 0) {
            _onSuccess(true);
            return;
        }

        downloader.Download(list, null, _onSuccess);
    }

    public bool IsLoaded(string _abName) {
        return bundles.Has(_abName);
    }

    public void SetBundle(string _abName, AssetBundle _ab) {
        bundles[_abName] = _ab;
    }

    public AssetBundle GetBundle(string _abName) {
        return (bundles.Has(_abName) ? bundles[_abName] : null);
    }

    /// <summary>
    /// Returns null when the bundle is not loaded or holds no asset of that name and type, logging
    /// an error in both cases.
    /// </summary>
    public T LoadAsset<T>(string _res, string _abName) where T : UnityEngine.Object {
        if(!IsLoaded(_abName)) {
            Debug.LogError(string.Format("[SOLVONOR::AssetBundleManager] {0}:: not loaded, ab={1}, res={2}", "LoadAsset", _abName, _res));
            return null;
        }

        T asset = bundles[_abName].LoadAsset<T>(_res);
        if(asset == null) {
            Debug.LogError(string.Format("[SOLVONOR::AssetBundleManager] {0}:: not found, ab={1}, res={2}", "LoadAsset", _abName, _res));
            return null;
        } 
        
        return asset;
    }

    public void CancelDownload(string _abName) {
        downloader.CancelDownload(_abName);
    }

    /// <summary>
    /// A name missing from a non-empty catalogue makes the dictionary indexer throw
    /// KeyNotFoundException.
    /// </summary>
    public void LoadBundle(string _abName, Action<AssetBundle> _onSuccess) {
        if(infos.IsNullOrEmpty()) {
            Debug.LogError(string.Format("[SOLVONOR::AssetBundleManager] {0}:: not ready, ab={1}", "LoadBundle", _abName));
            _onSuccess(null);
            return;
        }

        // An already loaded bundle is handed back synchronously.
        if(IsLoaded(_abName)) {
            _onSuccess(bundles[_abName]);
        } else {
            downloader.Download(infos[_abName], _onSuccess);
        }
    }

    /// <summary>
    /// Passing true to Unload also destroys objects already loaded from the bundle; false keeps
    /// them alive.
    /// </summary>
    public void UnloadBundle(string _abName, bool _unloadAllLoadedObjects = false) {
        if(IsLoaded(_abName)) {
            bundles[_abName].Unload(_unloadAllLoadedObjects);
            bundles[_abName] = null;
            bundles.Remove(_abName);
        }
    }

    /// <summary>
    /// Keys are copied first, because writing through the indexer while enumerating the dictionary
    /// would invalidate the enumerator.
    /// </summary>
    public void UnloadBundles(bool _unloadAllLoadedObjects = false) {
        List<string> keys = new List<string>(bundles.Keys);

        foreach(string key in keys) {
            bundles[key].Unload(_unloadAllLoadedObjects);
            bundles[key] = null;
        }

        bundles.Clear();
    }

    /// <summary>
    /// Bundles named in _exceptBundles stay loaded; the others are collected first and removed
    /// after the loop, since removing during the foreach would throw.
    /// </summary>
    public void UnloadBundles(List<string> _exceptBundles, bool _unloadAllLoadedObjects = false) {
        List<string> removeList = new List<string>();
        foreach(KeyValuePair<string, AssetBundle> kv in bundles) {
            if(_exceptBundles.IndexOf(kv.Key) == -1) {
                kv.Value.Unload(_unloadAllLoadedObjects);
                removeList.Add(kv.Key);
            }
        }

        foreach(string ab in removeList) {
            bundles[ab] = null;
            bundles.Remove(ab);
        }
    }
    #endregion
}
