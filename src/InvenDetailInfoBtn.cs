/*
 * Holds a balloon object beside the detail-info button. The balloon is hidden at Start, and
 * OpenBalloon and CloseBalloon show or hide it on request.
 */
using UnityEngine;

/// <summary>
/// Solvonor、Petの履歴を開くボタンの常設ビュー
/// </summary>
public class InvenDetailInfoBtn : MonoBehaviour
{
  [SerializeField]
  private GameObject objBalloon;

  //===================================================================
  // MonoBehaviour
  //===================================================================
  void Start()
  {
    NGUITools.SetActive(objBalloon, false);
  }

  //===================================================================
  // public
  //===================================================================
  public void OpenBalloon()
  {
    NGUITools.SetActive(objBalloon, true);
  }

  public void CloseBalloon()
  {
    NGUITools.SetActive(objBalloon, false);
  }
}
