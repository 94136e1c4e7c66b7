/*
 * Base detail panel for one inventory entry. It shows a 3D model, name, grade, skill descriptions,
 * collection marks, how-to-get text and a select button for whichever item a focus event names.
 * Init must supply the PanelInvenBase before any event arrives, since item data and collection
 * levels come from it. A reward-complete event for the shown item redraws the parts that depend on
 * ownership. Subclasses supply the selected ID and the select action, and call
 * SetSelectButtonState to redraw after a change.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// solvonor/petの詳細情報
/// </summary>
public abstract class InvenDetailInfoBase : MonoBehaviour
{
  [Space(10)]
  [SerializeField]
  private Base3DView modelView;

  [SerializeField]
  private GameObject objSelected;

  [Space(10)]
  [SerializeField]
  private UIButton btnSelect;

  [SerializeField]
  private GameObject btnSelectShadow;

  [SerializeField]
  private UIButton btnGatcha;

  [Space(10)]
  [SerializeField]
  private UILabel lblName;

  [Space(10)]
  [SerializeField]
  private UILabel lblDetailInfo;

  [SerializeField]
  private List<InvenSkillDescBase> skillDescList;

  [SerializeField]
  private CollectionLevelMark collectionLevelMark;

  [SerializeField]
  private GameObject[] gradeList;

  [SerializeField]
  private GameObject getDescRoot;

  [SerializeField]
  private UILabel lblGetDesc;


  /// <summary>
  /// Item now on display. It is null until the first focus event, and both event handlers check for
  /// that.
  /// </summary>
  protected PanelInvenBase.DataBase curData;
  private PanelInvenBase inven;

  //============================================================
  // ●Method
  //============================================================  
  public void Init(PanelInvenBase inven)
  {
    this.inven = inven;
  }

  protected PanelInvenBase.DataBase GetData(int _pid)
  {
    return inven.GetInvenData(_pid);
  }

  protected void SetSelectButtonState()
  {
    NGUITools.SetActive(btnSelect.gameObject, false);
    NGUITools.SetActive(btnSelectShadow.gameObject, false);
    // Owned but not the current selection: show the select button and its shadow.
    if (curData.has && curData.GetPID() != GetCurPID())
    {
      NGUITools.SetActive(btnSelect.gameObject, true);
      NGUITools.SetActive(btnSelectShadow.gameObject, true);
      NGUITools.SetActive(objSelected.gameObject, false);
      NGUITools.SetActive(btnGatcha.gameObject, false);
    }
    else if (curData.has && curData.GetPID() == GetCurPID())
    {
      // Owned and already the current selection: only the selected marker shows.
      NGUITools.SetActive(btnSelect.gameObject, false); 
      NGUITools.SetActive(btnSelectShadow.gameObject, false);
      NGUITools.SetActive(objSelected.gameObject, true);
      NGUITools.SetActive(btnGatcha.gameObject, false);
    }
    else
    {
      // Not owned: every control is hidden. btnGatcha is hidden in all three cases.
      NGUITools.SetActive(btnSelect.gameObject, false);
      NGUITools.SetActive(btnSelectShadow.gameObject, false);
      NGUITools.SetActive(objSelected.gameObject, false);
      NGUITools.SetActive(btnGatcha.gameObject, false);
    }    
  }

  private void SetName()
  {   
    if(lblName!= null) lblName.text = curData.GetName();
    if(lblDetailInfo != null) lblDetailInfo.text = curData.GetDetailInfo();
  }

  private void SetGradeBase(int grade)
  {    
    if(ArrayExtensions.IsNullOrEmpty(gradeList)) return;
    for(int i = 0; i < gradeList.Length ; i++)
    {      
      // Grades count from 1, so grade 2 activates gradeList[1] only. A grade outside 1..Length
      // leaves all of them hidden.
      NGUITools.SetActive(gradeList[i], ( (grade) == (i+1) ));
    }
  }

  private void SetSkillDesc()
  {
      if(ArrayExtensions.IsNullOrEmpty(gradeList)) return;
      for(int i = 0; i < skillDescList.Count; i++)
      {
          // Each slot works out its own enabled state, text and icon from curData.
          skillDescList[i].Set(curData);
      }
  }
    
    private void SetCollectionLevelMark()
    {
        if(collectionLevelMark == null) return;
        // Levels come from the inventory panel, not from curData, so the marks are the same for
        // every item in that panel.
        collectionLevelMark.Set(inven.GetCollectionLevel(), inven.GetCollectionMaxLevel());
    }

    private void SetGettingDesc()
    {
        if(getDescRoot == null) return;

        // Owned items hide the how-to-get block. Other items show it with the item's text.
        if(curData.has)
        {
            getDescRoot.SetActive(false);
        }
        else
        {
            getDescRoot.SetActive(true);
            lblGetDesc.text = curData.GetDescGet();            
        }
    }

    //============================================================
    // ●Overwrite methodUnity
    //============================================================  
    private void Awake()
    {        
        // These listeners are removed in OnDestroy. The two tutorial events run the same select
        // action as the button.
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.FOCUS_GROUP_DETAIL_LIST_ITEM, OnUIEvent_FocusGroupDetailListItem);      
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.COMPLETE_INVEN_REWARD, OnUIEvent_CompleteInvenReward);
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CLICK_INVEN_TUTORIAL_BTN_SELECT_SOLVONOR, OnUIEvent_ClickSelectSolvonor);
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CLICK_INVEN_TUTORIAL_BTN_SELECT_PET, OnUIEvent_ClickSelectPet);
        EventDelegate.Set(btnSelect.onClick, OnClick_Select);
        EventDelegate.Set(btnGatcha.onClick, OnClick_Gatcha);
    }

    private void OnDestroy()
    {
        // Skips removal when G.ED is already gone.
        if(G.ED == null) return;        
        G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.FOCUS_GROUP_DETAIL_LIST_ITEM, OnUIEvent_FocusGroupDetailListItem);  
        G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.COMPLETE_INVEN_REWARD, OnUIEvent_CompleteInvenReward);
        G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CLICK_INVEN_TUTORIAL_BTN_SELECT_SOLVONOR, OnUIEvent_ClickSelectSolvonor);
        G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CLICK_INVEN_TUTORIAL_BTN_SELECT_PET, OnUIEvent_ClickSelectPet);
    }   

    //============================================================
    // ●Callback (Child -> Parent)
    //============================================================
    private void OnUIEvent_FocusGroupDetailListItem(EUIEvent e)
    {
        // getter is int
        int id = e.id;
        // Refocusing the item already shown does nothing, so the model is not rebuilt.
        if(curData != null && curData.GetPID() == id) return;

        curData = GetData(id);        
        // The second argument is true when the item is not owned.
        modelView.CreateModel(curData.GetMID(), !curData.has);

        SetSelectButtonState();
        SetName();
        SetGradeBase(curData.GetGrade());
        SetSkillDesc();
        SetCollectionLevelMark();
        SetGettingDesc();
    }

    private void OnUIEvent_CompleteInvenReward(EUIEvent e)
    {
        var getPictureType = e.id;

        // Acts only when the reward is for the item now shown. The name and grade are left as they
        // are.
        if(curData == null || curData.GetPID() != getPictureType) return;

        // RevertColor works on the existing model instead of building a new one.
        modelView.RevertColor();
        SetSelectButtonState();
        SetSkillDesc();
        SetCollectionLevelMark();
        SetGettingDesc();
    }

    private void OnUIEvent_ClickSelectSolvonor(EUIEvent e)
    {
        OnClick_Select();
    }
    
    private void OnUIEvent_ClickSelectPet(EUIEvent e)
    {
        OnClick_Select();
    }

    //============================================================
    // ●Abstract method
    //============================================================   
    protected abstract int GetCurPID();
    protected abstract void OnClick_Select();
    protected abstract void OnClick_Gatcha();
}
