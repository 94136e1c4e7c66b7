/*
 * Fetches asset bundles one at a time from a shared queue and reports each result both to
 * callbacks registered per bundle name and to batch handlers. Either Download overload adds work
 * and starts ProcDownload if nothing is running. ProcDownload takes the head of the queue and
 * either reuses a bundle AssetBundleManager already holds or starts a request. The request's
 * complete or error callback passes the result to OnCompleteDownload, then schedules the next step
 * one frame later. When the queue runs dry, all callbacks and batch handlers are dropped and
 * isRunning turns false.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AssetBundleDownloader : MonoBehaviour {

    /// <summary>
    /// Pending bundles; an entry leaves the list when ProcDownload starts it.
    /// </summary>
    private List<AssetBundleInfo> queue = new List<AssetBundleInfo>();
    /// <summary>
    /// The bundle whose request is in flight; the complete and error callbacks take no name, so
    /// they rely on this field to know which bundle finished.
    /// </summary>
    private AssetBundleInfo downloadInfo;

    /// <summary>
    /// Per-bundle callbacks keyed by bundle name; each list is invoked once, then removed.
    /// </summary>
    private Dictionary<string, List<Action<AssetBundle>>> handlers = new Dictionary<string, List<Action<AssetBundle>>>();

    private List<AssetBundleMultipleDownloadHandler> multiHandlers = new List<AssetBundleMultipleDownloadHandler>();
    /// <summary>
    /// Requests keyed by bundle name, present only while the request runs, so CancelDownload can
    /// kill it.
    /// </summary>
    private Dictionary<string, Request> requests = new Dictionary<string, Request>();

    /// <summary>
    /// Set by the first ProcDownload and cleared only when the queue is empty, so new Download
    /// calls join the running chain instead of starting a second one.
    /// </summary>
    private bool isRunning;

    /// <summary>
    /// Every info is appended to the queue without a duplicate check, so a bundle already pending
    /// may be queued twice.
    /// </summary>
    public void Download(List<AssetBundleInfo> _infos, Action<int> _onProgress, Action<bool> _onSuccess) {
        List<string> abNames = new List<string>();
        for(int i = 0; i < _infos.Count; ++i) {
            abNames.Add(_infos[i].name);
            queue.Add(_infos[i]);
        }
        // Each batch keeps its own handler, so an earlier batch's progress and success
        // callbacks still get their results. A handler leaves the list once it has reported,
        // so bundles of later batches do not call its success callback again.
        AssetBundleMultipleDownloadHandler handler = null;
        handler = new AssetBundleMultipleDownloadHandler(abNames, _onProgress, (bool _ok) => {
            multiHandlers.Remove(handler);
            if(_onSuccess != null) {
                _onSuccess(_ok);
            }
        });
        multiHandlers.Add(handler);

        if(!isRunning) {
            ProcDownload();
        }
    }

    public void Download(AssetBundleInfo _info, Action<AssetBundle> _onComplete) {
        // Callbacks are deduplicated by delegate equality, so registering the same delegate twice
        // still calls it only once.
        if(!handlers.Has(_info.name)) {
            handlers[_info.name] = new List<Action<AssetBundle>>();
        }
        if(handlers[_info.name].IndexOf(_onComplete) == -1) {
            handlers[_info.name].Add(_onComplete);
        }

        // Only pending entries are checked; a bundle whose request is already in flight is queued
        // again and, once loaded, completes from the manager's cache on that second pass.
        if(queue.FindIndex(q => q.name == _info.name) == -1) {
            queue.Add(_info);
        }

        if(!isRunning) {
            ProcDownload();
        }
    }

    /// <summary>
    /// Removes every pending entry with this name and kills the active request for it; callbacks
    /// registered for the bundle are not called here.
    /// </summary>
    public void CancelDownload(string _abName) {
        for(int i = queue.Count - 1; i > -1; --i) {
            if(queue[i].name == _abName) {
                queue.RemoveAt(i);
            }
        }

        if(requests.Has(_abName)) {
            requests[_abName].Kill();
            requests.Remove(_abName);

            // The chain resumes on the next frame with the following queued bundle.
            StartCoroutine(ProcDownload_Next());
        }
    }

    private void ProcDownload() {
        isRunning = true;

        if(queue.Count > 0) {
            downloadInfo = queue[0];
            queue.RemoveAt(0);

            // A bundle the manager already holds completes synchronously without a request.
            if( SingletonMB<AssetBundleManager>.instance.IsLoaded(downloadInfo.name) ) {
                OnCompleteDownload(downloadInfo, SingletonMB<AssetBundleManager>.instance.GetBundle(downloadInfo.name) );
                // Deferring to the end of the frame keeps a run of already-loaded bundles from
                // recursing through ProcDownload in one call.
                StartCoroutine(ProcDownload_Next());
                
            } else {
                requests[downloadInfo.name] = RequestUtil.AssetBundle(downloadInfo.url, downloadInfo.version, ProcDownload_Complete, ProcDownload_Error, false);
            }

        } else {
            // Anything still registered when the queue empties is discarded without being called.
            multiHandlers.Clear();
            handlers.Clear();
            isRunning = false;
        }
    }

    private System.Collections.IEnumerator ProcDownload_Next() {
        yield return new WaitForEndOfFrame();
        ProcDownload();
    }
    
    private void ProcDownload_Error(TYPE_ERROR_MSG _type) {
        requests.Remove(downloadInfo.name);
        
        // A failed download is reported as a null bundle, which batch handlers count as an error.
        OnCompleteDownload(downloadInfo, null);

        StartCoroutine(ProcDownload_Next());
    }
    
    private void ProcDownload_Complete(AssetBundle _ab) {
        requests.Remove(downloadInfo.name);
        
        // The bundle is stored under its own name, while completion is reported under
        // downloadInfo.name.
        SingletonMB<AssetBundleManager>.instance.SetBundle(_ab.name, _ab);

        OnCompleteDownload(downloadInfo, _ab);

        StartCoroutine(ProcDownload_Next());
    }

    private void OnCompleteDownload(AssetBundleInfo _info, AssetBundle _bundle) {
        // Iterates over a copy because a handler's success callback removes it from multiHandlers
        // during this loop, which would break enumeration of the live list.
        foreach(AssetBundleMultipleDownloadHandler handler in multiHandlers.ToArray())
            handler.OnComplete(_info.name, _bundle != null);
            
        // Callbacks run in registration order; the entry is then removed, so a later load of the
        // same name starts with an empty list.
        if(handlers.Has(_info.name)) {
            for(int i = 0; i < handlers[_info.name].Count; ++i) {
                handlers[_info.name][i](_bundle);
            }
            handlers[_info.name].Clear();
            handlers.Remove(_info.name);
        }
    }
}
