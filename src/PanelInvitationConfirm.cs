/*
 * Invitation confirm popup whose behaviour comes from PanelConfirmBase.
 */
using UnityEngine;

public class PanelInvitationConfirm : PanelConfirmBase
{
	
}
