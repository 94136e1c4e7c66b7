/*
 * Fills an advance-stage ranking panel with up to three rows built from server ranking entries,
 * keeping the local player visible, and animates the panel. Init hides every row and stores the
 * caller's own rank on G.ME. It then filters and converts the entries and hands each DUser to an
 * ItemAdvStageRank row. The open and close buttons slide the panel with moveTween, while Reset,
 * PlayAct and SkipAct move it along the separate tweenForAct from its start to its end position.
 * Awake hides and wires the buttons that Init later shows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// アドバンステージのランキングパネル
/// </summary>
public class AdvStageRank : MonoBehaviour
{
  [SerializeField]
  private List<ItemAdvStageRank> rankItemList;

  [SerializeField]
  private TweenPosition moveTween;

  [SerializeField]
  private UIButton btnOpen;

  [SerializeField]
  private UIButton btnClose;

  [SerializeField]
  private GameObject title;

  [SerializeField]
  private TweenPosition tweenForAct;

  /// <summary>
  /// Cap on rows shown. rankItemList needs at least this many entries, because Init indexes it by
  /// position in rankUsers.
  /// </summary>
  private readonly int RANK_MAX_NUM = 3;

  public AdvStageRank()
  {
  }

  //============================================================
  // ●Method
  //============================================================

  //------------------------------------------------------------
  // ▼Init
  //------------------------------------------------------------
  public void Init(List<object> _ranks, Dictionary<string, object> _myRank)
  {
    // Hiding every row first keeps rows left over from an earlier call from showing when fewer
    // users come back.
    for (var i = 0; i < rankItemList.Count; ++i)
    {
      rankItemList[i].gameObject.SetActive(false);
    }

    // Updated before the self check below, which reads G.ME.advRank.
    G.ME.UpdateRank(_myRank);

    if (null != title)
    {
      NGUITools.SetActive(title, !_ranks.IsNullOrEmpty());
    }

    // With no entries the title stays hidden and the buttons keep the state Awake gave them.
    if (_ranks.IsNullOrEmpty())
    {
      return;
    }

    SetRankOpenButtonState(true);

    List<DUser> rankUsers = new List<DUser>();

    for (var i = 0; i < _ranks.Count; ++i)
    {
      // Stops once three users are kept, not after three entries, so entries that are skipped let
      // later ones fill the rows.
      if (RANK_MAX_NUM == rankUsers.Count)
      {
        break;
      }

      //DUser が DUserFriend を継承する形に変更になった対応
      var _d = new DUserFriend(string.Empty);

      //ランキング用のランクの値を詰めていく
      _d.UpdateByJson(_ranks[i] as Dictionary<string, object>);

      //ゲスト除去
      if (IsGuest(_d.uid))
      {
        // An entry whose uid is neither the local player nor in the friend list is dropped here,
        // before it can take a slot.
        continue;
      }

      //_dにランキング用のランクをセットする
      _d.UpdateRank(_ranks[i] as Dictionary<string, object>);

      //フレンド名簿に情報があれば上書き
      DUserFriend _f = G.FRIENDS.GetUser(_d.uid, true);
      // The friend-list record gets the same rank data, but the row still shows the new _d object.
      if (null != _f)
      {
        _f.UpdateRank(_ranks[i] as Dictionary<string, object>);
      }

      rankUsers.Add(_d);
    }

    // ランキングに自分がいない場合は一番下を上書きする
    if (0 < G.ME.advRank)
    {
      // Runs only when the player has a positive rank. If they are not among the kept rows, they
      // take the last row when all three are full, or are appended otherwise. Example: three
      // others are kept and G.ME.advRank is 12, so rankUsers[2] becomes G.ME.
      var _user = rankUsers.Find((DUser x) => x.uid == G.ME.uid);
      if (null == _user)
      {
        if (RANK_MAX_NUM == rankUsers.Count)
        {
          rankUsers[RANK_MAX_NUM-1] = G.ME;
        }
        else
        {
          rankUsers.Add(G.ME);
        }
      }
    }

    // rankUsers has at most three entries here, so rows beyond its count stay hidden.
    for (var i = 0; i < rankUsers.Count; ++i)
    {
      rankItemList[i].gameObject.SetActive(true);
      rankItemList[i].Init(rankUsers[i]);
    }
  }

  //------------------------------------------------------------
  // ▼Reset ランキング表示のリセット
  //  ステージ花火の演出時に使用
  //------------------------------------------------------------
  public void Reset()
  {
    // Puts the panel back at the tween's start so PlayAct animates from there. Each row's contents
    // are hidden as well.
    this.transform.localPosition = tweenForAct.from;
    for (int i = 0; i < rankItemList.Count; ++i)
    {
      rankItemList[i].Reset();
    }
  }

  //------------------------------------------------------------
  // ▼PlayAct アニメーションパターンを流す
  //------------------------------------------------------------
  public void PlayAct(Action _onEnd)
  {
    // EventDelegate.Set replaces any earlier onFinished callback, so only the latest _onEnd runs.
    EventDelegate.Set(tweenForAct.onFinished, () =>
    {
      _onEnd();
    });

    tweenForAct.PlayForward();
  }

  //------------------------------------------------------------
  // ▼SkipAct
  //------------------------------------------------------------
  public void SkipAct(Action _onEnd)
  {
    // Disabling the tween stops it from moving the panel after the panel is placed at the end
    // position. _onEnd then runs at once instead of on a finish event.
    tweenForAct.enabled = false;
    this.transform.localPosition = tweenForAct.to;
    _onEnd();
  }

  //============================================================
  // [Method][Private]
  //============================================================

  //------------------------------------------------------------
  // ▼Awake
  //------------------------------------------------------------
  private void Awake()
  {
    if (null != btnOpen && null != btnClose)
    {
      EventDelegate.Set(btnOpen.onClick, OnClick_Open);
      EventDelegate.Set(btnClose.onClick, OnClick_Close);

      // Both buttons start hidden. Init shows the open button only when there are ranks.
      NGUITools.SetActive(btnOpen.gameObject, false);
      NGUITools.SetActive(btnClose.gameObject, false);
    }
    if (null != tweenForAct)
    {
      // Kept disabled so the tween does not run on its own before PlayAct.
      tweenForAct.enabled = false;
    }
  }

  //------------------------------------------------------------
  // ▼IsGuest ゲストかどうか
  //------------------------------------------------------------
  private bool IsGuest(string _uid)
  {
    // The local player and friends count as non-guests. Any other uid counts as a guest.
    if (_uid == G.ME.uid)
    {
      return false;
    }
    if (null != G.FRIENDS.GetUser(_uid, true))
    {
      return false;
    }
    return true;
  }

  //------------------------------------------------------------
  // ▼SetRankOpenButtonState ランキング開閉ボタンの表示を設定
  //------------------------------------------------------------
  private void SetRankOpenButtonState(bool _open)
  {
    if (null != btnOpen && null != btnClose)
    {
      // _open true shows the open button and hides the close button; false does the reverse.
      NGUITools.SetActive(btnOpen.gameObject, _open);
      NGUITools.SetActive(btnClose.gameObject, !_open);
    }
  }

  //============================================================
  // [Callback]
  //============================================================

  //------------------------------------------------------------
  // ▼OnClick_Open
  //------------------------------------------------------------
  private void OnClick_Open()
  {
    SetRankOpenButtonState(false);
    // Slides the panel forward along moveTween. OnClick_Close plays the same tween in reverse.
    moveTween.PlayForward();
  }

  //------------------------------------------------------------
  // ▼OnClick_Close
  //------------------------------------------------------------
  private void OnClick_Close()
  {
    SetRankOpenButtonState(true);
    moveTween.PlayReverse();
  }
}
