/*
 * Base one-button notice: the Init variants pass the string "NT" for whichever text should stay as
 * authored on its label, and the labels are set after the tween delay. The close button runs
 * OnBeforeClosing for subclasses and then the closing tween. CheckField only logs an error when
 * the close button is unassigned.
 */
using UnityEngine;

public class PanelConfirmBase : BasePanel
{
    [SerializeField]
    private UIButton btnClose;

    [SerializeField]
    private UILabel lbTitle;
    [SerializeField]
    protected UILabel lbDesc;


    public override void Close()
    {
        OnBeforeClosing();
        DestroyWithTween();
    }


    public void Init()
    {
        Init("NT", "NT");
    }

    public void InitWithTitle(string _title)
    {
		Init(_title, "NT");
    }
    
    public void InitWithDesc(string _desc)
    {
		Init("NT", _desc);
    }

    public void Init(string _title, string _desc)
    {
        StartTweenDelay(() =>
        {
            // Compares against the literal "NT": InitWithTitle("Hello") sets only lbTitle, and
            // Init() changes neither label.
            if("NT" != _title)
                lbTitle.text = _title;
            if("NT" != _desc)
                lbDesc.text = _desc;
        });
    }


    //////////////////////////////////////////////////

    protected override void InitPanel()
    {
        autoStartTween = false;
        CheckField();
        EventDelegate.Set(btnClose.onClick, OnClick_Close);

        base.InitPanel();
    }

    //////////////////////////////////////////////////

    protected virtual void OnBeforeClosing() { }

    void CheckField()
    {
        if(null == btnClose) Debug.LogError("btnClose is null");
    }

    private void SetTitle(string _title)
    {
        lbTitle.text = _title;
    }

    private void SetDesc(string _desc)
    {
        lbDesc.text = _desc;
    }

    private void OnClick_Close()
    {
        Close();
    }
}
