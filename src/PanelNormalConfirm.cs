/*
 * Plain confirm panel that takes all of its behaviour unchanged from PanelConfirmBase.
 */
using UnityEngine;

public class PanelNormalConfirm : PanelConfirmBase
{

}
