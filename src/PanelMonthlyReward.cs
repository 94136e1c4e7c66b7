/*
 * Shows a simple notice whose label carries the given reward's amount.
 */
using UnityEngine;

public class PanelMonthlyReward : PanelSimpleNotice
{
    [SerializeField]
    private UILabel lblNum;

    public void Init(DReward reward)
    {
        lblNum.text = reward.amount.ToString();
    }
}
