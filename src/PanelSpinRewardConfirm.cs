/*
 * Spin reward confirmation panel that adds nothing to the behavior it gets from
 * PanelRewardConfirmBase.
 */
using UnityEngine;
using UnityEngine.Events;

public class PanelSpinRewardConfirm : PanelRewardConfirmBase
{
}
