/*
 * Tracks one batch of bundle names and counts each name's completion once. It reports the running
 * count through onProgress, and the final result when every name has reported.
 */
using System;
using System.Collections.Generic;

public class AssetBundleMultipleDownloadHandler {

    /// <summary>
    /// The caller's list, kept and shrunk in place as names complete.
    /// </summary>
    private List<string> bundles;
    private Action<int> onProgress;
    private Action<bool> onSuccess;

    private int total;
    private int progress;
    private int error;
    private int done;

    public AssetBundleMultipleDownloadHandler(List<string> _bundles, Action<int> _onProgress, Action<bool> _onSuccess) {
        bundles = _bundles;
        onProgress = _onProgress;
        onSuccess = _onSuccess;

        total = bundles.Count;
        progress = 0;
        error = 0;
        done = 0;
    }

    /// <summary>
    /// A name outside the batch changes no count but still reaches the final check. Success needs
    /// every bundle to succeed: with 3 bundles and one failure, progress reports 1, 2, 3 and
    /// onSuccess gets false.
    /// </summary>
    public void OnComplete(string _abName, bool _success) {
        int i = bundles.IndexOf(_abName);
        if(i > -1) {
            bundles.RemoveAt(i);

            ++(progress);
            if(_success) {
                ++(done);
            } else {
                ++(error);
            }

            if(onProgress != null) {
                onProgress(progress);
            }
        }

        if(bundles.Count == 0 && onSuccess != null) {
            onSuccess(done == total);
        }
    }
}
