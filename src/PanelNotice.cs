/*
 * Displays a notice whose image is downloaded from the notice's path, and starts the opening tween
 * only after that download's callback fires. Init toggles the check and link widgets from its
 * arguments. The check handler toggles blocking for the notice's id, and the link handler opens
 * the notice URL only when it has one.
 */
using UnityEngine;

public class PanelNotice : BasePanel
{
    public UIWidget		widCheck;
	public UIWidget		widLink;
	public UIToggle		btnCheck;
	public UIButton		btnLink;
	public UITexture	sprTexture;

	private DNotice		info;
    

    #region Public Method

    public override void Close()
	{
		DestroyWithTween();
	}

    #endregion

    protected override void InitPanel()
    {
        autoStartTween = false;
        base.InitPanel();
    }

    #region Public Method
    public void Init(DNotice _info, bool _useCheck)
	{
		info = _info;

		NGUITools.SetActive(widCheck.gameObject, _useCheck);
		NGUITools.SetActive(widLink.gameObject, info.hasLink);

		RequestUtil.Texture (info.downloadPath, sprTexture, Init_Complete);
	}

	void Init_Complete()
    {
        StartTweenDelay(delegate ()
        {

        });
    }
	#endregion

	
	#region Event Handler
	public void OnClickClose()
	{
		Close();
	}

	public void OnClickCheck()
	{
		G.NOTICE.ToggleBlock( info.id );
	}

	public void OnClickLink()
	{
		if( info.hasLink )
        {
			DeviceService.OpenUrl( info.linkUrl );
        }
	}
	#endregion
}
