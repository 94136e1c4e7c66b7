/// <summary>
/// Adapts a mail to the reward confirmation base by passing on only the mail's reward.
/// </summary>
public class PanelMsgReward : PanelRewardConfirmBase
{
    public void Init(DMail _msgInfo)
    {
        Init(_msgInfo.reward);
    }
}
