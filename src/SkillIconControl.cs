/*
 * Shows, in a grid, the skill icons that apply to the player's current selection, and rebuilds
 * them whenever a solvonor or pet change event arrives. Set turns each icon on or off by its own
 * IsEnabled check and lays out the grid once at the end.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillIconControl : MonoBehaviour
{
  [SerializeField]
  private UIGrid grid;

  [SerializeField]
  private List<SkillIconBase> skillIconList;

  //============================================================
  // ●Overwrite methodUnity
  //============================================================
  private void Awake()
  {
    // Changing the solvonor or pet redraws the icons, because which icons show depends on the current
    // selection.
    G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CHANGE_MY_SOLVONOR_ON_UI, OnChangeMySolvonor);
    G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CHANGE_MY_PET_ON_UI, OnChangeMyPet);
  }

  private void OnDestroy()
  {
    // Skips removal when the dispatcher is already gone.
    if(G.ED != null)
    {
      G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CHANGE_MY_SOLVONOR_ON_UI, OnChangeMySolvonor);
      G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CHANGE_MY_PET_ON_UI, OnChangeMyPet);     
    }
  }

  //============================================================
  // ●Method
  //============================================================
  public void Init()
  {
    Set();
  }

  private void Set()
  {    
    for(int i = 0; i < skillIconList.Count; i++)
    {
      if(skillIconList[i].IsEnabled())
      {
        NGUITools.SetActive(skillIconList[i].gameObject, true);
        skillIconList[i].Set();
        // Enabled icons are moved under the grid with unit scale so that Reposition places them.
        AttachToGrid(skillIconList[i].transform);
      }
      else
      {
        NGUITools.SetActive(skillIconList[i].gameObject, false);
      }
    }

    // Runs once after the loop so the layout reflects the final set of active icons.
    grid.Reposition();
  }

  private void AttachToGrid(Transform _target)
  {
    _target.parent = this.grid.transform;
    _target.localScale = Vector3.one;
  }

  //============================================================
  // ●Callback
  //============================================================
  private void OnChangeMySolvonor(EUIEvent _e)
  {
    Set();
  }

  private void OnChangeMyPet(EUIEvent _e)
  {
    Set();
  }
} 
