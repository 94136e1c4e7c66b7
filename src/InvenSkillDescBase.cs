/*
 * Base for one skill-description slot. Set stores the data, picks an enabled or disabled state,
 * then writes the text and icon into the label and sprite for that state. Subclasses supply the
 * text and icon name, and may override the enabled check, which defaults to true.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class InvenSkillDescBase : MonoBehaviour
{
    [SerializeField]
    private List<UILabel> lblDescList;
    
    [SerializeField]
    private List<UISprite> iconList;
    
    [SerializeField]
    private List<GameObject> stateList;
        
    /// <summary>
    /// None is never used as an index. SetState replaces it before SetText or SetIcon read it, so
    /// Set must call SetState first.
    /// </summary>
    private State state = State.None;

    protected PanelInvenBase.DataBase invenData;

    //============================================================
    // ●Method
    //============================================================  
    public void Set(PanelInvenBase.DataBase _invenData)
    {
        invenData = _invenData;
        SetState();
        SetText();
        SetIcon();
    }

    private void SetState()
    {
        state = IsEnabled() ? State.Enable : State.Disable;

        for(int i = 0; i < stateList.Count; i++) 
        {
            NGUITools.SetActive(stateList[i], false);
        }
        // Enable is 0 and Disable is 1, so stateList, lblDescList and iconList each need those two
        // entries in that order.
        NGUITools.SetActive(stateList[(int)state], true);
    }

    private void SetText()
    {
        lblDescList[(int)state].text = GetDescText();
    }

    private void SetIcon()
    {
        iconList[(int)state].spriteName = GetIconName();
    }
    //============================================================
    // ●Virtual method
    //============================================================   
    protected abstract string GetDescText();
    protected abstract string GetIconName();

    protected virtual bool IsEnabled()
    {
        return true;        
    }

    //============================================================
    // ●Enum
    //============================================================   
    private enum State {
        None = -1,
        Enable,
        Disable,
    }
}
