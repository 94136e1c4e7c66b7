/*
 * Runs the loading screen before a race replay, presenting each racer's car and name tag. Every
 * holder and tag starts hidden; inside the delayed panel tween, the stage's ghosts are shuffled,
 * and the player is moved to the front when present. Each ghost then fills the slot with its own
 * index. Once the panel tween completes, every car holder slides in. Tapping the screen closes the
 * panel.
 */
using System.Collections.Generic;
using UnityEngine;

public class PanelGameLoadingRaceReplay : PanelGameLoadingBase
{
    [SerializeField]
    private PanelBgmPlayer bgmPlayer;

    public WidPvpReadyUserTag[] widUser;

    public TweenPosition[] objCarHolder;

    public GameObject sceneAnimation;

    public override void Close()
    {
        DestroyWithTween();
    }

    protected override void InitPanel()
    {
        autoStartTween = false;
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
        // Hides all slots first, so only the slots filled below are shown again.
        for (int i = 0; i < objCarHolder.Length; ++i)
        {
            NGUITools.SetActive(objCarHolder[i].gameObject, false);
            NGUITools.SetActive(widUser[i].gameObject, false);
        }

        List<DUserGhost> list = new List<DUserGhost>(G.LOBBY_RAC.stage.ghostUsers);
        list.Shuffle();

        // If the shuffle gives [A, me, B], the player is moved to produce [me, A, B], so the
        // player's car always sits in slot 0 when present.
        int myIdx = list.FindIndex(e => e.uid == G.ME.uid);
        if (myIdx != -1)
        {
            DUserGhost me = list[myIdx];
            list.RemoveAt(myIdx);
            list.Insert(0, me);
        }

        // Ghost i fills slot i, so the holder and tag arrays must be at least as long as the ghost
        // list.
        for (int i = 0; i < list.Count; ++i)
        {
            NGUITools.SetActive(widUser[i].gameObject, true);
            InitSolvonorObject(objCarHolder[i], list[i].carMid);
            widUser[i].Init(list[i]);
        }
    }

    private void InitSolvonorObject(TweenPosition tween, int mid)
    {
        // The holder is kept hidden and frozen until StartSolvonorAct restarts its tween.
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
            tween.ResetToBeginning();
            tween.PlayForward();
        }
    }

    public void OnClick_Screen()
    {
        Close();
    }
}
