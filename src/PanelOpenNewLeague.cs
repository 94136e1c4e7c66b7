/*
 * Popup announcing a newly opened league. After its opening tween it shows the league name from
 * the league table and activates only the trophy for that league. Close destroys it with a tween.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

public class PanelOpenNewLeague : BasePanel
{
    [SerializeField] private UIButton btnClose;
    [SerializeField] private UILabel lblLeagueName;
    [SerializeField] private List<GameObject> trophyList;

    public override void Close()
    {
        DestroyWithTween();
    }

    public void Init(int _leagueID)
    {
        StartTweenDelay(() =>
        {
            InitLeagueName(_leagueID);
            InitTrophy(_leagueID);
        });
    }

    protected override void InitPanel() {
        // The tween is started by Init instead of automatically, so the league content is filled
        // once the delay ends.
        autoStartTween = false;
        EventDelegate.Set(btnClose.onClick, OnClick_Close);
        base.InitPanel();
    }

    private void InitLeagueName(int _leagueID)
    {
        lblLeagueName.text = TableRaceLeague.instance.GetInfo(_leagueID).name;
    }

    private void InitTrophy(int _leagueID)
    {
        for (int i = 0; i < trophyList.Count; ++i)
        {
            // Trophies are numbered from 1, so league ID 2 shows only trophyList[1]; an ID outside
            // 1 to the list count shows none.
            int level = i + 1;

            trophyList[i].SetActive(_leagueID == level);
        }
    }

    private void OnClick_Close() {
        Close();
    }
}
