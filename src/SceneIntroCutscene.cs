/*
 * Plays the intro cutscene movie named in CDSettings, or skips it when disabled in config; both
 * paths end by changing to the tutorial scene.
 */
using UnityEngine;

/// <summary>
/// Cutscene movie scene script.
/// </summary>
public class SceneIntroCutscene : SceneMovieBase
{
    public override void LoadMovieInfo()
    {
        filename = CDSettings.instance.cutSceneMovie.filename;
        embeded = CDSettings.instance.cutSceneMovie.embeded;

        if (CDSettings.config.disableCutSceneMovie)
        {
            // Skipping jumps straight to the end handler without playing anything.
            OnEndMovie();
        }
        else
        {
            PlayMovie();
        }
    }

    public override void OnEndMovie()
    {
        SceneChanger.ChangeToTutorial();
    }
}
