/*
 * Manages the share button. Awake hides the share-on button, the disabled overlay and the balloon,
 * leaves only the share button active and wires its click. A click runs onBeforeSharePopupOpen and
 * opens the share popup. It routes the popup's close to onCloseSharePopup, then initialises the
 * popup with the place string from Init and the image control.
 */
using UnityEngine;

/// <summary>
/// シェアボタンクラス
/// </summary>
public class ShareButton : MonoBehaviour
{
    #region SerializeField

    [SerializeField]
    private UIButton btnShare = null;

	[SerializeField]
	private UIButton btnShareOn = null;

	[SerializeField]
	private GameObject disabled = null;

	[SerializeField]
	private GameObject balloon = null;

    [SerializeField]
    private ShareImageControl shareImageControl = null;

    #endregion

	/// <summary>
	/// シェアポップアップを開く時に、一番初めに呼ばれます。
	/// </summary>
	public System.Action onBeforeSharePopupOpen = () => { };

	/// <summary>
	/// シェアポップアップを閉じる時にコールバックされます。
	/// </summary>
	public System.Action onCloseSharePopup = () => { };
    
	/// <summary>
	/// 設定ポップアップを閉じる時にコールバックされます。
	/// </summary>
	public System.Action onCloseSettingPopup = () => { };

    /// <summary>
    /// ゲームのシーンで起動するか、ゲームプレイ画面で起動するか。
    /// </summary>
    private string gamePlace = string.Empty;


    /// <summary>
    /// 初期化処理
    /// </summary>
    /// <param name="_gamePlace"></param>
    public void Init(string _gamePlace)
    {
        // Init should run before the first click; otherwise the popup receives an empty place
        // string.
        gamePlace = _gamePlace;
    }

    /// <summary>
    /// 起動時に呼ばれるメソッド
    /// </summary>
    private void Awake()
    {
		// After these steps only btnShare is active, whatever the prefab's starting state.
		btnShare.gameObject.SetActive(false);
		disabled.SetActive(false);
		btnShareOn.gameObject.SetActive(false);
		balloon.gameObject.SetActive(false);
		btnShare.gameObject.SetActive(true);
		EventDelegate.Set(btnShare.onClick, OnClick_Share);
    }
    
    /// <summary>
    /// シェアボタンを押した時に呼ばれます。
    /// </summary>
    private void OnClick_Share()
    {
    	onBeforeSharePopupOpen();
    	PanelSnapShotView panel = PopupControl.OpenPopup(TYPE_POPUP.gameShare) as PanelSnapShotView;
    	// The lambda reads onCloseSharePopup when the popup closes, so a handler assigned after
    	// opening is still called.
    	panel.OnClosePanel = () => {
		    onCloseSharePopup();
        };
        // The close callback is set before Init, so it is in place however the popup starts up.
        panel.Init(gamePlace, shareImageControl);
    }

    /// <summary>
    /// シェアONボタンを押した時に呼ばれます。
    /// </summary>
    private void OnClick_ShareOn()
    {
       
    }
    
    /// <summary>
    /// 設定ポップアッパーが外側を押して閉じられた
    /// </summary>
    private void OnClosePanel_Setting()
    {
       
    }
}
