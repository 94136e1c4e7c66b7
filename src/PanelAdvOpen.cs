/*
 * Shows the chapter-open panel. Init defers storing the chapter id and close callback until the
 * tween delay, then fills in the title, chapter name and a model under modelPivot. Close only runs
 * the caller's callback; CloseOnly is what destroys the panel with its tween.
 */
using UnityEngine;

public class PanelAdvOpen : BasePanel
{
	[SerializeField] private UIButton    btnClose;
	[SerializeField] private UILabel     lblTitle;
	[SerializeField] private UILabel     lblChapterName;
	[SerializeField] private Transform   modelPivot;
	
	private int chapterID;
	/// <summary>
	/// The no-op default makes a Close before Init's delayed callback harmless.
	/// </summary>
	private System.Action onClickClose = () => { };

	public override void Close()
	{
		onClickClose();
	}

	public void CloseOnly()
	{
		DestroyWithTween();
	}

	public void Init(int _chapterID, System.Action _onClickClose)
	{
		StartTweenDelay(() =>
		{			
			chapterID        = _chapterID;
			onClickClose     = _onClickClose;

			SetTitle();
			SetChapterName();
			SetModel();
		});
	}

	protected override void InitPanel()
	{
		autoStartTween = false;
		EventDelegate.Set(btnClose.onClick, OnClick_Close);
		base.InitPanel();
	}

    private void SetTitle()
    {
        // The title number is one less than the id, so chapter 3 shows 2.
        lblTitle.text = string.Format(Localization2.Get("@UI_DYN_REWARD_4"), chapterID - 1);
    }

    private void SetChapterName()
	{
		lblChapterName.text = Singleton<TableStage>.instance.GetChapterInfo(chapterID).chapterName;
	}

	private void SetModel()
    {
        // The model is reset to local origin, unit scale and no rotation under the pivot, then
        // placed on layer 8.
        GameObject _model = ResourceAssetService.CreateGameObject(modelPivot, PrefabUtil.GetAdventureWorldIcon(chapterID), "lobbykit/adventure");
		_model.transform.localPosition = Vector3.zero;
		_model.transform.localScale    = Vector3.one;
		_model.transform.localRotation = Quaternion.identity;
		_model.SetLayer(8);
	}

	private void OnClick_Close()
	{
		Close();
	}
}
