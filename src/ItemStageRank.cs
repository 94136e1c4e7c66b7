/*
 * One reusable row in the stage ranking scroll list. Awake finds the Name, Rank and Score child
 * labels, Init records the row's view index, and SetData writes a user's values into the labels.
 */
using UnityEngine;

/// <summary>
/// 花火演出中のランキングの中身
/// </summary>
public class ItemStageRank : MonoBehaviour
{
  private UILabel nameLabel;
  private UILabel rankLabel;
  private UILabel scoreLabel;

  //------------------------------------------------------------
  // ▼RealIndex
  //------------------------------------------------------------
  public int RealIndex
  {
    get;
    set;
  }

  //------------------------------------------------------------
  // ▼Init
  //------------------------------------------------------------
  public void Init(int _realIndex)
  {
    RealIndex = _realIndex;
  }

  //------------------------------------------------------------
  // ▼SetData
  //------------------------------------------------------------
  public void SetData(DUser _data)
  {
    // Needs Awake to have run, since the labels are looked up there and are null before that.
    nameLabel.text = _data.name;
    rankLabel.text = _data.advRank.ToString();
    scoreLabel.text = _data.advScore.ToString("N0");
  }

  //============================================================
  // ●Method
  //============================================================

  //------------------------------------------------------------
  // ▼Awake
  //------------------------------------------------------------
  private void Awake()
  {
    // If a child with one of these names is missing, Find returns null and the GetComponent call
    // throws.
    nameLabel = transform.Find("Name").GetComponent<UILabel>();
    rankLabel = transform.Find("Rank").GetComponent<UILabel>();
    scoreLabel = transform.Find("Score").GetComponent<UILabel>();
  }
}
