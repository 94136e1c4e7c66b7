/*
 * One row of the advance-stage ranking. Init picks one of three content layouts by whether the
 * user is the local player and within the top three ranks, then fills in name, rank, score and
 * picture and wires the detail buttons. Clicking any detail button opens the friend-info popup for
 * the stored user.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// アドバンスステージのランキングの中身
/// </summary>
public class ItemAdvStageRank : MonoBehaviour
{
  [SerializeField]
  private List<Contents> contentsList;

  [SerializeField]
  private List<UIButton> btnDetailList;

  private DUser data;

  //------------------------------------------------------------
  // ▼Init
  //------------------------------------------------------------
  public void Init(DUser _data)
  {
    data = _data;

    Contents ct = null;

    if (G.ME.uid == _data.uid)
    {
      // Example: the local player at rank 2 uses the Me layout and at rank 12 uses MeOutOfTopRank.
      // Any other user uses Other, whatever the rank.
      if (_data.advRank <= 3)
      {
        ct = contentsList[(int)RankType.Me];
      }
      else
      {
        ct = contentsList[(int)RankType.MeOutOfTopRank];
      }
    }
    else
    {
      ct = contentsList[(int)RankType.Other];
    }

    // Init turns on only its own layout; Awake and Reset turn all of them off.
    ct.root.SetActive(true);
    ct.nameLabel.text = _data.name;
    ct.rankLabel.text = _data.advRank.ToString();
    // N0 formats with group separators and no decimals, for example 1234567 becomes 1,234,567
    // under an English culture.
    ct.scoreLabel.text = _data.advScore.ToString("N0");
    ct.picture.Set(_data);

    for (int i = 0; i < btnDetailList.Count; ++i)
    {
      // EventDelegate.Set replaces earlier handlers, so calling Init again does not stack click
      // handlers.
      EventDelegate.Set(btnDetailList[i].onClick, OnClick_Detail);
    }
  }

  //------------------------------------------------------------
  // ▼Reset
  //------------------------------------------------------------
  public void Reset()
  {
    for (int i = 0; i < contentsList.Count; ++i)
    {
      contentsList[i].root.SetActive(false);
    }
  }

  //============================================================
  // ●Private
  //============================================================

  //------------------------------------------------------------
  // ▼Awake
  //------------------------------------------------------------
  private void Awake()
  {
    for (int i = 0; i < contentsList.Count; ++i)
    {
      contentsList[i].root.SetActive(false);
    }
  }

  //============================================================
  // ●Callback
  //============================================================

  //------------------------------------------------------------
  // ▼OnClick_Detail
  //------------------------------------------------------------
  private void OnClick_Detail()
  {
    var pop = PopupControl.OpenPopup(TYPE_POPUP.friendInfo) as PanelFriendInfo;
    pop.Init(data);
  }

  //============================================================
  // [Enum]
  //============================================================
  private enum RankType
  {
    /// <summary>
    /// These values index contentsList, so its entries must follow this order.
    /// </summary>
    Me = 0,
    Other,
    MeOutOfTopRank,
  }

  //============================================================
  // [Class]
  //============================================================
  [System.Serializable]
  private class Contents
  {
    public GameObject root;
    public UILabel rankLabel;
    public UILabel nameLabel;
    public UILabel scoreLabel;
    public ProfilePictureSetter picture;
  }
}
