/*
 * Shows a captured image in a texture sized to the screen's aspect ratio and lets the player share
 * it with a localized message. Init stores the capture control. After the opening tween, it takes
 * the picture, fills the thumbnail and binds the share button. Sharing asks for photo permission
 * first and shows a notice if it is refused.
 */
using UnityEngine;

public class PanelSnapShotView : BasePanel
{
    private enum ShareType
    {
        Image = 0,
        Video,
        Count
    }

    [SerializeField]
    private UIButton btnShareImage;
    [SerializeField]
    private UITexture texImage;

    private string gamePlace = string.Empty;
    private Texture2D imageForSnapShot;
    /// <summary>
    /// Thumbnail height in UI units; the width follows the screen ratio.
    /// </summary>
    private float imgHeight = 500;
    private ShareImageControl shareImageControl;

    //---------------------------------------------------------------

    public override void Close()
    {
        DestroyWithTween();
    }

    // ---------------------------------------------------------------
    // Initialize
    // ---------------------------------------------------------------

    public void Init(string _gamePlace, ShareImageControl _shareImageControl)
    {
        shareImageControl = _shareImageControl;

        // Everything except the capture control waits for the opening tween to finish, so the
        // share button is bound only then.
        DoAfterTweenCompleted(() => {
            gamePlace = _gamePlace;
            EventDelegate.Set(btnShareImage.onClick, OnClick_ShareImage);
            SetImages();
            SetThumbnails();
        });
    }

    private void SetImages()
    {
        imageForSnapShot = shareImageControl.GetPicture();
    }

    private void SetThumbnails()
    {
        // Init Aspect Ratio
        texImage.width = Mathf.FloorToInt(imgHeight * Screen.width / Screen.height);
        texImage.height = Mathf.FloorToInt(imgHeight);
        Debug.Log(string.Format("screen.width {0} / screen.height {1}", Screen.width, Screen.height));
        Debug.Log((Mathf.FloorToInt(imgHeight * Screen.width / Screen.height)));
        // Without a picture, the texture keeps its previous content.
        if(null != imageForSnapShot) {
            texImage.mainTexture = imageForSnapShot;
        }
    }

    // 이미지 공유하기
    private void ShareImage()
    {
        // gamePlace fills the placeholder of the localized message. It stays empty until the
        // tween-completed callback in Init has run.
        string message = string.Format(Localization2.Get("@AD_0143"), gamePlace);
        ImageShareService.impl.Share(imageForSnapShot, message);
    }

    private void OpenPanel_ImageShareNotWorkNotice()
    {
        PanelNormalConfirm panel = PopupControl.OpenPopup(TYPE_POPUP.normalConfirm) as PanelNormalConfirm;
        panel.Init(Localization2.Get("@UI_0051"), Localization2.Get("@AD_0229"));
    }


    //---------------------------------------------------------------
    // Event Handler
    //---------------------------------------------------------------

    private void OnClick_ShareImage()
    {
        PermissionServiceHelper.RequestPermissionForPhotoShare(gameObject, (success) => {
            if(success) {
                ShareImage();
            } else {
                OpenPanel_ImageShareNotWorkNotice();
            }
        });
    }

    public void OnClick_Close()
    {
        Close();
    }
}
