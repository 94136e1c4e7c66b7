/*
 * Handles the retry button. A click either asks for confirmation through the game-exit popup or
 * retries at once, depending on openWarningPopup. Retry runs onBeforeRetry, clears the
 * stage-unlock and stage-change flags, then calls onClick.
 */
using UnityEngine;

/// <summary>
/// リトライボタンクラス
/// </summary>
public class RetryButton : MonoBehaviour
{
    #region SerializeField

    [SerializeField]
    private UIButton btnRetry = null;

    #endregion

    /// <summary>
    /// リトライ確認ポップアップを表示するかです。
    /// </summary>
    public bool openWarningPopup = false;

    /// <summary>
    /// リトライを押した際に呼ばれるデリゲート
    /// </summary>
    public System.Action onBeforeRetry = () => { };

	/// <summary>
	/// リトライ処理の最後にコールバックされるデリゲート
	/// </summary>
	public System.Action onClick = () => { };

    /// <summary>
    /// 起動時に呼ばれるメソッド
    /// </summary>
    private void Awake()
    {
		EventDelegate.Set(btnRetry.onClick, OnClick_Retry);
	}

    /// <summary>
    /// リトライボタンを押した時に呼ばれます。
    /// </summary>
    private void OnClick_Retry()
    {
        if (openWarningPopup)
        {
            var panel = PopupControl.OpenPopup(TYPE_POPUP.gameExitConfirm) as PanelGameExitConfirm;
            // Retry runs only if the confirm button is pressed; any other way of closing the popup
            // does nothing here.
            panel.onClickConfirm = Retry;
        }
        else
        {
            Retry();
        }
    }

    /// <summary>
    /// リトライ処理を実行します。
    /// </summary>
    private void Retry()
    {
        // Order matters: onBeforeRetry runs before the global flags are cleared, and onClick runs
        // after.
        onBeforeRetry();
        G.showStageUnlock = false;
        G.showStageChange = false;
		onClick();
    }
}
