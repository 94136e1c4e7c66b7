/*
 * Promotes another app. Init binds both buttons and starts the tween only after the promotion
 * image has loaded. Pressing download shows a loading popup. If the app is not yet installed, the
 * promotion is first reported to the server. Whether that call succeeds or fails, or the app was
 * already installed, the flow ends in ProcRequest_End, which hides the loader, records an
 * analytics event and opens the store page for the app id.
 */
using System.Collections.Generic;

public class PanelPromotion : BasePanel
{
    #region Serialize Variable
    [UnityEngine.SerializeField]
    private UIButton btnClose;

    [UnityEngine.SerializeField]
    private UIButton btnDownload;

    [UnityEngine.SerializeField]
    private UITexture sprTexture;
    #endregion
    private PromotionControl.PromotionData info;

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
    public void Init( PromotionControl.PromotionData info)
	{
		this.info = info;
		
		EventDelegate.Set (btnClose.onClick, OnClick_Close);
		EventDelegate.Set (btnDownload.onClick, OnClick_Download);

		RequestUtil.Texture (info.imgPopup, sprTexture, Init_Complete);
	}

    void Init_Complete()
    {
        StartTweenDelay(delegate () {

        });
    }
	#endregion

	#region Event Handler
	void OnClick_Close()
	{
		Close ();
	}
		
	void OnClick_Download()
	{
		PopupControl.ToggleMiniLoadingPopup (true);

		if( PromotionControl.IsInstalled( info ) == false )
		{
			ProcRequest ();
		}
		else
		{
			ProcRequest_End ();
		}
	}
	#endregion

	void ProcRequest()
	{
		var _param = new DRequestParam();
		_param.Add( "appid", info.appId );

		GSApi.impl.ReportPromotion (_param, ProcRequest_Complete, ProcRequest_Error);
	}

	void ProcRequest_Error(TYPE_ERROR_MSG _type)
	{
		// An error is only logged, and the store page is still opened afterward.
		UnityEngine.Debug.LogError( string.Format ("[SOLVONOR::PanelPromotion] {0}:: {1}", "ProcRequest_Error", _type) );

		ProcRequest_End ();
	}

	void ProcRequest_Complete(Dictionary<string, object> _json)
	{
		ProcRequest_End ();
	}

	void ProcRequest_End()
	{
		PopupControl.ToggleMiniLoadingPopup (false);

		AnalyticService.impl.TrackPromotionClickDownload( info.appId );
		DeviceService.OpenMarket( info.appId );
	}
}
