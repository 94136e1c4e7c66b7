/// <summary>
/// Confirmation popup adding nothing to PanelConfirmBase; all behavior is inherited.
/// </summary>
public class PanelKeySendConfirm : PanelConfirmBase {
}
