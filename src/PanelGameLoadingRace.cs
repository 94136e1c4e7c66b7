/*
 * Runs the pre-race loading screen that presents each racer's car and name tag. The content is
 * built inside the delayed panel tween: holder 0 receives the player's car, and the remaining
 * holders take the stage's ghosts in shuffled order. Holders that have no ghost are hidden. Once
 * the panel tween completes, every car holder is slid in, and a challenge stage whose first ghost
 * has no ghost data shows a challenge message in place of holder 1. Tapping the screen closes the
 * panel with a tween.
 */
using System.Collections.Generic;
using UnityEngine;

public class PanelGameLoadingRace : PanelGameLoadingBase
{
    [SerializeField]
    private PanelBgmPlayer bgmPlayer;

    [SerializeField]
    private GameObject msgChallenge;

    public WidPvpReadyUserTag[] widUser;

    public TweenPosition[] objCarHolder;

    public GameObject sceneAnimation;

    public override void Close()
    {
        DestroyWithTween();
    }

    protected override void InitPanel()
    {
        // Cleared before base.InitPanel, and the content setup is instead deferred through
        // StartTweenDelay below.
        autoStartTween = false;

        // Hidden at the start; StartSolvonorAct turns it on only for the challenge case.
        NGUITools.SetActive(msgChallenge, false);

        base.InitPanel();

        StartTweenDelay(() =>
        {
            ProcInit();

            bgmPlayer.Play();
        });

        DoAfterTweenCompleted(() =>
        {
            StartSolvonorAct();
        });
    }

    public override void BeforeLazyStart()
    {
        NGUITools.SetActive(sceneAnimation, true);
    }

    private void ProcInit()
    {
        InitSolvonorObject(objCarHolder[0], G.ME.car.mid);
        widUser[0].Init(G.ME);

        // Copied before shuffling so the stage's own ghost list keeps its order; the shuffle only
        // changes which ghost lands in which slot.
        List<DUserGhost> list = new List<DUserGhost>(G.LOBBY_RAC.stage.ghostUsers);
        list.Shuffle();
        int cnt = list.Count;

        for (int i = 1; i < objCarHolder.Length; ++i)
        {
            // Slot i takes ghost i-1, so with 3 holders and 1 ghost, slot 1 gets that ghost and
            // slot 2 (cnt 1 < 2) is hidden.
            if (cnt < i)
            {
                NGUITools.SetActive(objCarHolder[i].gameObject, false);
                NGUITools.SetActive(widUser[i].gameObject, false);
            }
            else
            {
                DUserGhost userInfo = list[i - 1];
                InitSolvonorObject(objCarHolder[i], userInfo.carMid);
                widUser[i].Init(userInfo);
            }
        }
    }

    private void InitSolvonorObject(TweenPosition tween, int mid)
    {
        // The car model is parented under the holder, and the holder stays hidden and frozen until
        // StartSolvonorAct plays it in.
        NGUITools.AddChild(tween.gameObject, ResourceAssetService.Load<GameObject>(PrefabUtil.GetCarModel(mid, TYPE_CP_MODEL.panel), AssetBundleSettings.instance.GetCarBundleName(mid)));
        tween.enabled = false;
        tween.gameObject.SetActive(false);
    }

    private void StartSolvonorAct()
    {
        for (int i = 0; i < objCarHolder.Length; ++i)
        {
            TweenPosition tween = objCarHolder[i];
            tween.gameObject.SetActive(true);
            tween.enabled = true;
            // Each holder restarts its tween from the beginning, so all the cars slide in
            // together.
            tween.ResetToBeginning();
            tween.PlayForward();
        }

        // The challenge case is a challenge stage whose first ghost carries no ghost data; holder
        // 1 belongs to that ghost, so its car is hidden and the message is shown.
        if (G.LOBBY_RAC.stage.type == TYPE_PVP.challenge && G.LOBBY_RAC.stage.ghostUsers[0].ghostData.Count == 0)
        {
            NGUITools.SetActive(msgChallenge, true);
            NGUITools.SetActive(objCarHolder[1].gameObject, false);
        }
    }

    public void OnClick_Screen()
    {
        Close();
    }
}
