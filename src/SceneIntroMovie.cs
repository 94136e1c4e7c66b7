/*
 * Plays the intro movie named in CDSettings, or skips it when disabled in config; both paths end
 * by changing to the title scene.
 */
using UnityEngine;

/// <summary>
/// Intro movie scene script.
/// </summary>
public class SceneIntroMovie : SceneMovieBase
{
    public override void LoadMovieInfo()
    {
        filename = CDSettings.instance.introMovie.filename;
        embeded = CDSettings.instance.introMovie.embeded;

        if (CDSettings.config.disableIntroMovie)
        {
            // Skipping goes straight to the end handler.
            OnEndMovie();
        }
        else
        {
            PlayMovie();
        }
    }

    public override void OnEndMovie()
    {
        SceneChanger.ChangeToTitle();
    }
}
