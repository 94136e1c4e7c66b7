/*
 * Reward confirm popup opened by PanelEvent; its behaviour comes from PanelConfirmBase.
 */
using UnityEngine;

using DG.Tweening;

public class PanelEventRewardConfirm : PanelConfirmBase
{
}
