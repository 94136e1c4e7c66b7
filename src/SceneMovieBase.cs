/*
 * Base for movie scenes. Awake keeps the screen awake, runs InitScene, then calls LoadMovieInfo,
 * where subclasses set filename and embeded and call PlayMovie or OnEndMovie. PlayMovie plays an
 * embedded file directly, uses a stored copy when one exists, or downloads it from the CDN first.
 * Once playback starts, WaitForMovieEnd calls OnEndMovie after a short wait.
 */
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Base script for movie scenes.
/// </summary>
public class SceneMovieBase : BaseScene
{
    protected string filename;
    /// <summary>
    /// Defaults to true, so a subclass that sets nothing plays filename as an embedded movie.
    /// </summary>
    protected bool embeded = true;

    void Awake()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        this.sceneType = TYPE_SCENE.Intro;

        this.InitScene();

        LoadMovieInfo();
    }

    public virtual void LoadMovieInfo()
    {
    }

    public virtual void OnEndMovie()
    {
    }

    protected void PlayMovie()
    {
        if (embeded)
        {
            DoPlayMovie(true);
            return;
        }

        if (StreamingAssetService.impl.IsExists(filename))
        {
            DoPlayMovie();
        }
        else
        {
            // The URL is the CDN host, plus "intro/", plus the file name.
            DownloadMovie(
                          url: G.CDN_HOST + "intro/" + filename,
                          callback: () => { DoPlayMovie(); }
                          );
        }
    }

    void DoPlayMovie(bool isEmbeded = false)
    {
        // An embedded movie plays by its bare file name; otherwise the stored file's real path is
        // used.
        string url = isEmbeded ? filename : PersistentAssetService.impl.GetRealPath(filename);

        Handheld.PlayFullScreenMovie(url, Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFit);

        this.StartCoroutine(this.WaitForMovieEnd());
    }

    IEnumerator WaitForMovieEnd()
    {
        // OnEndMovie runs 0.4 seconds after playback is started.
        yield return new WaitForSeconds(0.4f);
        this.OnEndMovie();
    }

    void DownloadMovie(string url, Action callback)
    {
        this.StartCoroutine(this.DoDownloadMovie(url, callback));
    }

    IEnumerator DoDownloadMovie(string url, Action callback)
    {
        WWW www = new WWW(url);
        // Yielding the WWW waits for the request to finish; the loop below is an extra guard.
        yield return www;
        while (!www.isDone)
        {
            yield return null;
        }

        // The bytes are saved only when there is no error, but the callback below still runs after
        // a failed download.
        if (string.IsNullOrEmpty(www.error))
        {
            PersistentAssetService.impl.WriteBytes(filename, www.bytes);
        }

        callback();
    }
}
