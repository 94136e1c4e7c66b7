/*
 * Exit panel that can show a promotion image and open two links. InitPanel wires the image and
 * page buttons when they are assigned, requests ending-promotion data and starts the open tween.
 * When the data callback arrives, OnGetPopup waits for the tween to finish and then loads the
 * image at urlImg into texImage. The three static URLs are shared by every instance and are read
 * when loading or clicking.
 */
using UnityEngine;

///////////////////////////////////////////////////////////////////////////////////////////////////
/// PanelExitApp
///////////////////////////////////////////////////////////////////////////////////////////////////

public class PanelExitApp : BasePanel
{
	/// <summary>
	/// Read by OnGetPopup; no image is requested when it is null or empty.
	/// </summary>
	public static string urlImg;
	public static string urlPage;
	public static string urlLink;

    [SerializeField]
    private UIButton btnCancel;
    [SerializeField]
    private UIButton btnQuit;
    [SerializeField]
    private UIButton btnImage;
	[SerializeField]
	private UIButton btnPage;
	[SerializeField]
    private UITexture texImage;
	
	///////////////////////////////////////////////////////////////////////////////////////////////
	/// Public methods
	///////////////////////////////////////////////////////////////////////////////////////////////

	public override void Close()
	{
		DestroyWithTween();
	}

	///////////////////////////////////////////////////////////////////////////////////////////////
	/// UIPopupBase
	///////////////////////////////////////////////////////////////////////////////////////////////

	protected override void InitPanel()
	{
		autoStartTween = false;
		
		if(btnImage != null)
        {
          // EventDelegate.Set replaces any earlier handlers on the button rather than adding to
          // them.
          EventDelegate.Set(btnImage.onClick, OnClick_Link);			
        }
      
        if(btnPage != null)
        {
          EventDelegate.Set(btnPage.onClick, OnClick_Page);			
        }
		
		GSStatus.impl.GetEndingPromotionData(OnGetPopup);

		base.InitPanel();
		
		StartTweenDelay(() =>
		{
		});
	}

	private void OnGetPopup()
	{
		// Whenever the promotion data arrives, the texture request is held until the open tween
		// has completed.
		DoAfterTweenCompleted(() =>
		{
			if(!string.IsNullOrEmpty(urlImg))
			{
				RequestUtil.Texture(urlImg, texImage, () =>
				{
				});
			}
		});
	}

	private void OnClick_Page()
	{
	  // Opens the URL stored in Localization2 under the "@LINK_FB" key, not one of the static
	  // URLs.
	  DeviceService.OpenUrl(Localization2.Get("@LINK_FB"));
	}
	
	private void OnClick_Link()
	{
	  DeviceService.OpenUrl(urlLink);
	}
	
	private void OnClick_No()
	{
	  Close();
	}
	
	private void OnClick_Yes()
	{
	  Application.Quit();
	}
}
