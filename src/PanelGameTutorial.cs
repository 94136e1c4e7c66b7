/*
 * Drives a multi-screen tutorial overlay in which screenList holds one GameObject per step, only
 * one is active at a time, and curScreen indexes it. Public step handlers either move to the next
 * screen, at once or after a short wait behind a tutorial block popup, or close the tutorial and
 * dispatch a UI event that acts on the screen underneath. Every close path goes through Clear,
 * which reports the tutorial closed, unpauses the game and fires the end callback once.
 */
using System;
using System.Collections;
using UnityEngine;

public class PanelGameTutorial : BasePanel
{
    /// <summary>
    /// Read once in InitPanel: 1 unpauses the game, 2 unpauses it and also closes every tutorial
    /// panel found; other values change nothing there.
    /// </summary>
    [SerializeField]
    int    blockInput;
    [SerializeField]
    GameObject[] screenList;

    /// <summary>
    /// Index into screenList of the visible step; it starts at 0, the screen Awake shows.
    /// </summary>
    int     curScreen;
    /// <summary>
    /// Handle of the pending delayed advance, kept so that a new request can cancel the old one.
    /// </summary>
    Coroutine   stepDelayActor;
    
    /// <summary>
    /// Optional callback run by Clear and reset to null after its first call, so it fires once.
    /// </summary>
    Action  onEnd;

    //////////////////////////////////////////////////

    public void SetEndCallback(Action _onEnd)
    {
        onEnd = _onEnd;
    }

    //////////////////////////////////////////////////

    void Awake()
    {
        hideScreens();
        initFirstScene();
    }

    protected override void InitPanel()
    {
        base.InitPanel();

        if (blockInput == 1)
        {
            Game.isPaused = false;
        }
        else if (blockInput == 2)
        {
            Game.isPaused = false;

            CloseAllTutorials();
        }
    }

    void CloseAllTutorials()
    {
        // Searches all loaded PanelGameTutorial components and closes each one found with its
        // tween.
        PanelGameTutorial[]    tutorials = FindObjectsOfType(typeof(PanelGameTutorial)) as PanelGameTutorial[];
        foreach(var tutorial in tutorials)
        {
            tutorial.OnCloseWithTween();
        }
    }

    void hideScreens()
    {
        if(screenList != null)
        {
            for(int i = 0; i < screenList.Length ; i++)
            {
                NGUITools.SetActive(screenList[ i ].gameObject, false);
            }
        }
    }

    void initFirstScene()
    {
        if(screenList != null)
        {
            // Index 0 is read whenever screenList is non-null, so the list is expected to hold at
            // least one screen.
            NGUITools.SetActive(screenList[ 0 ].gameObject, true);
        }
    }

    /// <summary>
    /// Hides all steps, advances curScreen and shows that step, or closes once past the end: with
    /// three screens curScreen goes 0 to 1 and 1 to 2, showing each, and then 2 to 3 closes.
    /// </summary>
    public void ShowNextScreenOrClose()
    {
        hideScreens();

        curScreen++;

        if (screenList != null && curScreen < screenList.Length)
        {
            NGUITools.SetActive(screenList[curScreen].gameObject, true);
        }
        else
        {
            OnClick_Close();
        }
    }

    void StartNextScreenOrClose(float _delay)
    {
        // Cancels any earlier pending advance so that two delayed steps never stack.
        StopNextScreenOrClose();

        stepDelayActor = StartCoroutine(StartNextScreenOrClose_Coroutine(_delay));
    }

    void StopNextScreenOrClose()
    {
        if(stepDelayActor != null)
        {
            StopCoroutine(stepDelayActor);
            stepDelayActor = null;
        }
    }

    /// <summary>
    /// True when curScreen is at or beyond the final index, or when there are no screens; with
    /// three screens it is true from curScreen 2.
    /// </summary>
    bool IsLastStep()
    {
        if(screenList != null && curScreen < screenList.Length -1)
        {
            return false;
        }

        return true;
    }

    IEnumerator StartNextScreenOrClose_Coroutine(float _delay)
    {
        // 마지막 단계이면 aciton 없이 자동으로 다음 단계로
        if(IsLastStep())
        {
            // On the last step advancing means closing, so it happens at once without the block
            // popup or the wait.
            ShowNextScreenOrClose();
            yield break;
        }

        // The tutorial block popup stays open for the whole wait and is closed just before
        // advancing.
        PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.tutorial);

        yield return new WaitForSeconds(_delay);

        PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.tutorial);

        ShowNextScreenOrClose();
    }

    //////////////////////////////////////////////////

    public void OnClick_Close()
    {
        // 튜토리얼 도중에 씬을 닫았다가
        // 다시 씬을 열수도 있기 때문에
        // 씬의 자식으로 들어있는 튜로티얼도 같이 삭제
        ClearAndDestroy();
    }

    /// <summary>
    /// Same cleanup as OnClick_Close but with the closing tween; CloseAllTutorials uses this path.
    /// </summary>
    public void OnCloseWithTween()
    {
        ClearAndDestroyWithTween();
    }

    public void S_Tuto01()
    {
        // Cleanup runs before the event is dispatched, so onEnd and the unpause happen first.
        ClearAndDestroy();
        G.DispatchEvent<EUIEvent>(EventCreator.MoveCharacterOnStageMapTo(2));

    }

    public void S_Tuto02_Adv3()
    {
        ClearAndDestroy();
        G.DispatchEvent<EUIEvent>(EventCreator.MoveCharacterOnStageMapTo(3));
    }

    public void S_Tuto02_GoHome()
    {
        // Looks up the object named SceneChanger on each call, rotates the lobby to Home with
        // false as the second argument, switches the scene, then advances after 0.3 seconds.
        var sceneChanger = GameObject.Find("SceneChanger").gameObject;
        var lobbySceneChanger = sceneChanger.GetComponent<LobbySceneChanger>();

        lobbySceneChanger.RotateToScene(LobbySceneType.Home, false);
        lobbySceneChanger.ChangeScene(LobbySceneType.Home);

        StartNextScreenOrClose(0.3f);
    }

    public void S_Tuto03_GoRace()
    {
        var sceneChanger = GameObject.Find("SceneChanger").gameObject;
        var lobbySceneChanger = sceneChanger.GetComponent<LobbySceneChanger>();

        lobbySceneChanger.RotateToScene(LobbySceneType.Race, false);
        lobbySceneChanger.ChangeScene(LobbySceneType.Race);

        ShowNextScreenOrClose();
    }

    public void S_Tuto04_GoCrazy()
    {
        var sceneChanger        = GameObject.Find("SceneChanger").gameObject;
        var lobbySceneChanger   = sceneChanger.GetComponent<LobbySceneChanger>();

        lobbySceneChanger.RotateToScene(LobbySceneType.Crazy, false);
        lobbySceneChanger.ChangeScene(LobbySceneType.Crazy);

        ShowNextScreenOrClose();
    }

    public void S_Tuto01_F01_AdvStart()
    {
        // Closes the tutorial first, then dispatches the start-button click event.
        OnClick_Close();
        G.DispatchEvent<EUIEvent>(EventCreator.ClickGameStartBtn());
    }

    public void S_Tuto_AdvClose()
    {
        OnClick_Close();
        G.DispatchEvent<EUIEvent>(EventCreator.ClickGameReadyBtnClose());
    }

    public void S_Tuto02_OpenGatcha()
    {

        OnClick_Close();
        G.DispatchEvent<EUIEvent>(EventCreator.ClickGatchaBtn());

    }

    public void S_Tuto02_BuyGatcha()
    {

        OnClick_Close();
        G.DispatchEvent<EUIEvent>(EventCreator.ClickGatchaBtnSolvonor());

    }

    public void S_Tuto03_OpenRace()
    {
        var btnOpenRace = GameObject.Find("P_a00_Btn_Pvp5").gameObject;
        var btnHandler = btnOpenRace.GetComponent<ObjectButton>();

        // Triggers the found button's OnClick by SendMessage instead of through a UI event.
        btnHandler.SendMessage("OnClick");

        StartNextScreenOrClose(0.3f);
    }

    public void S_Tuto04_OpenCrazy()
    {
        G.DispatchEvent<EUIEvent>(EventCreator.ClickCharacterOnCrazyMap());
        StartNextScreenOrClose(0.3f);
    }

    public void S_Flow03_OpenSolvonor()
    {
        OnClick_Close();
        G.DispatchEvent<EUIEvent>(EventCreator.ClickGatchaTutorialResultSolvonor());
    }

    public void S_Flow04_SelectSolvonor()
    {
        // The delayed advance is scheduled before the selection event is dispatched; the event
        // itself goes out at once.
        StartNextScreenOrClose(0.3f);
        G.DispatchEvent<EUIEvent>(EventCreator.ClickInvenTutorialBtnSelectSolvonor());
        
    }

    public void S_Flow04_ClickInvenCloseBtn()
    {
        OnClick_Close();
        G.DispatchEvent<EUIEvent>(EventCreator.ClickInvenCloseByTutorial());
    }

    public void S_Flow04_ClickGatchaResultCloseBtn()
    {
        OnClick_Close();
        G.DispatchEvent<EUIEvent>(EventCreator.ClickGatchaResultCloseByTutorial());
    }

    public void S_Flow04_ClickLobbyRightBtn()
    {
        var sceneChanger = GameObject.Find("SceneChanger").gameObject;
        var lobbySceneChanger = sceneChanger.GetComponent<LobbySceneChanger>();

        lobbySceneChanger.RotateToScene(LobbySceneType.Stage, false);
        lobbySceneChanger.ChangeScene(LobbySceneType.Stage);

        // Uses a 0.2 second delay, shorter than the other delayed steps.
        StartNextScreenOrClose(0.2f);
    }

    public void S_Flow04_Adv4()
    {
        ClearAndDestroy();
        G.DispatchEvent<EUIEvent>(EventCreator.MoveCharacterOnStageMapTo(4));
    }

    public void S_Flow05_CheckBooster01()
    {
        StartNextScreenOrClose(0.3f);
        G.DispatchEvent<EUIEvent>(EventCreator.ClickGameReadyBtnBooster_1());
    }

    public void S_Flow06_BuyGatchaPet()
    {
        OnClick_Close();
        G.DispatchEvent<EUIEvent>(EventCreator.ClickGatchaBtnPet());
    }

    public void S_Flow07_OpenMyPet()
    {
        OnClick_Close();
        G.DispatchEvent<EUIEvent>(EventCreator.ClickGatchaTutorialResultPet());
    }

    public void S_Flow08_SelectPet()
    {
        StartNextScreenOrClose(0.3f);
        G.DispatchEvent<EUIEvent>(EventCreator.ClickInvenTutorialBtnSelectPet());
    }

    public void S_Flow09_CheckBooster02()
    {
        StartNextScreenOrClose(0.3f);
        G.DispatchEvent<EUIEvent>(EventCreator.ClickGameReadyBtnBooster_2());
    }

    public void S_Flow10_CheckBooster03()
    {
        StartNextScreenOrClose(0.3f);
        G.DispatchEvent<EUIEvent>(EventCreator.ClickGameReadyBtnBooster_3());
    }

    public void S_Flow11_SelectCup()
    {
        StartNextScreenOrClose(0.3f);
        G.DispatchEvent<EUIEvent>(EventCreator.ClickGameReadyBtnRaceBronze());
    }

    public void S_Flow12_RaceStart()
    {
        OnClick_Close();
        G.DispatchEvent<EUIEvent>(EventCreator.ClickGameStartBtn());
    }

    public void S_Flow13_CrazyStart()
    {
        OnClick_Close();
        G.DispatchEvent<EUIEvent>(EventCreator.ClickGameStartBtn());
    }

    //////////////////////////////////////////////////

    void Clear()
    {
        // Tells listeners the tutorial popup is closing before unpausing and running onEnd.
        G.DispatchEvent<EUIEvent>(EventCreator.CloseTutorialPopup());

        Game.isPaused = false;

        if(onEnd != null)
        {
            onEnd();
            onEnd = null;
        }
    }

    /// <summary>
    /// Clear runs before destruction in both variants, so onEnd fires even though the panel
    /// disappears here without a tween.
    /// </summary>
    void ClearAndDestroy()
    {
        Clear();
        DestroyWithoutTween();
    }

    void ClearAndDestroyWithTween()
    {
        Clear();
        DestroyWithTween();
    }
}
