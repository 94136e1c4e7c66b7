/*
 * Shows a friend's profile. InitPanel turns the auto tween off, logs any unassigned labels, bars
 * or close button, and wires the close button. Init defers filling the fields until
 * StartTweenDelay runs its callback. Each Init helper writes one part of the DUser: name, last
 * cleared stage, race rank and score, collection counts with progress bars, profile picture, and
 * the character and pet models.
 */
using UnityEngine;

public class PanelFriendInfo : BasePanel
{
	public override void Close()
	{
		DestroyWithTween();
	}

	#region Iternal
	[SerializeField] private UILabel lbName;
	[SerializeField] private UIButton btnClose;
	[SerializeField] private UILabel lbClearStage;
	[SerializeField] private UILabel lbRaceRank;
	[SerializeField] private UILabel lbRacePoint;
	[SerializeField] private UILabel lbCharacterNum;
	[SerializeField] private UIProgressBar pbCharacterNum;
	[SerializeField] private UILabel lbPetNum;
	[SerializeField] private UIProgressBar pbPetNum;
	[SerializeField] private UILabel lbStarNum;
	[SerializeField] private UIProgressBar pbStarNum;
	[SerializeField] private ProfilePictureSetter pictureSetter;
	[SerializeField] private Character3DView solvonorView;
	[SerializeField] private Pet3DView petView;

	private void Awake()
	{
	}

	public void Init(DUser _friendInfo)
	{		
		StartTweenDelay( () => {
		InitName(_friendInfo);
		InitClearStage(_friendInfo);
		InitRace(_friendInfo);
		InitCharacterNum(_friendInfo);
		InitPetNum(_friendInfo);
		InitStarNum(_friendInfo);
		InitPicture(_friendInfo);
		InitCharacterView(_friendInfo);
		InitPetView(_friendInfo);
		});
	}

	protected override void InitPanel()
	{
		// Cleared before base InitPanel so the tween waits for the StartTweenDelay call in Init.
		this.autoStartTween = false;
		CheckField();
		EventDelegate.Set(this.btnClose.onClick, new EventDelegate.Callback(Click_Close));
		base.InitPanel();
	}

	/// <summary>
	/// Only logs errors; setup continues even when a field is unassigned.
	/// </summary>
	private void CheckField()
	{
		if (null == lbName)
		{
			Debug.LogError("lbName is null");
		}
		if (null == btnClose)
		{
			Debug.LogError("btnClose is null");
		}
		if (null == lbClearStage)
		{
			Debug.LogError("lbClearStage is null");
		}
		if (null == lbRaceRank)
		{
			Debug.LogError("lbRaceLeague is null");
		}
		if (null == lbRacePoint)
		{
			Debug.LogError("lbRacePoint is null");
		}
		if (null == lbCharacterNum)
		{
			Debug.LogError("lbCharacterNum is null");
		}
		if (null == pbCharacterNum)
		{
			Debug.LogError("pbCharacterNum is null");
		}
		if (null == lbPetNum)
		{
			Debug.LogError("lbPetNum is null");
		}
		if (null == pbPetNum)
		{
			Debug.LogError("pbPetNum is null");
		}
		if (null == lbStarNum)
		{
			Debug.LogError("lbStarNum is null");
		}
		if (null == pbStarNum)
		{
			Debug.LogError("pbStarNum is null");
		}
	}
		
	private void InitName(DUser _friendInfo)
	{
		lbName.text = _friendInfo.name;
	}
	
	private void InitClearStage(DUser _friendInfo)
	{
		lbClearStage.text = _friendInfo.finalClearedStageId.ToString();
	}

	private void InitRace(DUser _friendInfo)
	{
		lbRaceRank.text = _friendInfo.racRank.ToString();
		lbRacePoint.text = _friendInfo.racScore.ToString();
	}

	private void InitCharacterNum(DUser _friendInfo)
	{
		// E.g. owning 12 of 40 table entries shows "12 / 40" and fills the bar to 0.3.
		string numText = string.Format("{0} / {1}", _friendInfo.carCount, Singleton<TableCardCar>.instance.count);
		lbCharacterNum.text = numText;

		// Float division; a table count of 0 makes the ratio infinite or NaN.
		float cardTotalCountRate = ((float)_friendInfo.carCount / (float)Singleton<TableCardCar>.instance.count);
		pbCharacterNum.value = cardTotalCountRate;
	}

	private void InitPetNum(DUser _friendInfo)
	{
		string numText = string.Format("{0} / {1}", _friendInfo.petCount, Singleton<TableCardPet>.instance.count);
		lbPetNum.text = numText;

		float cardTotalCountRate = ((float)_friendInfo.petCount / (float)Singleton<TableCardPet>.instance.count);
		pbPetNum.value = cardTotalCountRate;
	}

	private void InitStarNum(DUser _friendInfo)
	{
		// The denominator is the local star limit from G.LOBBY_ADV, not a per-friend value.
		string numText = string.Format("{0} / {1}", _friendInfo.totalStar, G.LOBBY_ADV.starLimit);
		lbStarNum.text = numText;

		float cardTotalCountRate = ((float)_friendInfo.totalStar/ (float)G.LOBBY_ADV.starLimit);
		pbStarNum.value = cardTotalCountRate;
	}

	private void InitCharacterView(DUser _friendInfo)
	{
		this.solvonorView.CreateModel(_friendInfo.carMid);
	}
	
	private void InitPetView(DUser _friendInfo)
	{
		this.petView.CreateModel(_friendInfo.petMid);
	}
	
	private void InitPicture(DUser _friendInfo)
	{
		pictureSetter.Set(_friendInfo);
	}

	private void Click_Close()
	{
		Close();
	}

	/// <summary>
	/// The label is refilled from G.ME, not from the friend, after the nickname popup closes.
	/// </summary>
	private void OnClick_Nickname()
	{
		PanelNickname panelNickname = PopupControl.OpenPopup(TYPE_POPUP.nickname) as  PanelNickname;
		panelNickname.OnClosePanel = () => {
			InitName(G.ME);
		};
	}

	#endregion
}
