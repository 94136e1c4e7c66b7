/*
 * Sets up shared G state and checks the database on Awake. It then loads the selected map through
 * a BuilderNormalTrack and, once loading reports back, stores the map data in G and switches to
 * the game scene for Game.gameMode.
 */
using UnityEngine;

public class SceneGameLoading : BaseScene
{
    void Awake()
    {
        G.Init();
        CheckDB ();
    }

    protected override void InitScene()
    {
        BuilderNormalTrack builder = this.gameObject.AddComponent<BuilderNormalTrack> ();
        builder.LoadMapData(Game.map, OnLoaded);
    }

    private void OnLoaded(string[] mapDataList, string mapData)
    {
        G.mapDataList = mapDataList;
        G.mapData = mapData;

        // A mode not listed here leaves the current scene unchanged.
        switch (Game.gameMode)
        {
            case TYPE_GAME_MODE.adventure:
            case TYPE_GAME_MODE.adventureBoss:
            case TYPE_GAME_MODE.mSportsPractice:
                SceneChanger.ChangeToStageGame();
                break;

            case TYPE_GAME_MODE.crazy:
                SceneChanger.ChangeToCrazyGame();
                break;

            case TYPE_GAME_MODE.race:
            case TYPE_GAME_MODE.mSportsTournament:
                SceneChanger.ChangeToPvpGame();
                break;

            case TYPE_GAME_MODE.raceReplay:
                SceneChanger.ChangeToPvpReplayGame();
                break;
        }
    }
}
