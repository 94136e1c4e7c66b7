/*
 * Popup announcing that a crazy chapter is open. Init loads the chapter's cube image and unlock
 * text, wires the close button and hides the popup. PlayAct and SkipAct show it and store a
 * callback, and closing hides it and runs that callback. If Init never ran, both methods call the
 * callback at once instead.
 */
using UnityEngine;

public class PanelCrazyOpen : MonoBehaviour
{
    [SerializeField]
    UIButton btnClose = null;

    [SerializeField]
    UILabel lblOpenCondition = null;

    [SerializeField]
    UITexture cubeTexture = null;

    /// <summary>
    /// Defaults to a no-op so closing before PlayAct or SkipAct does not throw.
    /// </summary>
    private System.Action onEnd = () => { };

    private bool isCrazyOpen = false;
    private int crazyID = 0;

    public void Init(int _crazyID)
    {
        crazyID = _crazyID;
        isCrazyOpen = true;
        InitCrazyCube();
        SetOpenCondition();

        EventDelegate.Set(btnClose.onClick, OnClick_Close);

        gameObject.SetActive(false);
    }

    public void PlayAct(System.Action _onEnd)
    {
        if (!isCrazyOpen)
        {
            _onEnd();

            return;
        }

        onEnd = _onEnd;
        gameObject.SetActive(true);
    }

    public void SkipAct(System.Action _onEnd)
    {
        if (!isCrazyOpen)
        {
            _onEnd();

            return;
        }

        onEnd = _onEnd;
        gameObject.SetActive(true);
    }

    void Update()
    {
        // Update only runs while the popup is active, so Escape closes it only while shown.
        if (Input.GetKeyDown(KeyCode.Escape)) OnClick_Close();
    }

    void InitCrazyCube()
    {
        InitCrazyCube_OnLoad(true);
    }

    void InitCrazyCube_OnLoad(bool success)
    {
        ResourceAssetService.SetTexture(cubeTexture, PrefabUtil.GetCrazyWorldImg(crazyID),
            "lobbykit/crazy");
    }

    void SetOpenCondition()
    {
        // The chapter's unlockParam fills the localized condition format.
        var content = Singleton<TableCrazy>.instance.GetChapterInfo(crazyID);
        var starCnt = content.unlockParam;

        lblOpenCondition.text = string.Format(
            Localization2.Get("@AD_0160"), starCnt
        );
    }

    void OnClick_Close()
    {
        gameObject.SetActive(false);

        onEnd();
    }
}
