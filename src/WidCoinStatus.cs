/*
 * Shows the running coin total: it starts at "0", and Awake registers through
 * G.ED.AddEventListener for INCR_COIN events whose total replaces the text.
 */
using UnityEngine;

public class WidCoinStatus : MonoBehaviour {

    public UILabel lblCoin;

    public WidCoinStatus() {}

    // --------------------------------------------------
    // MonoBehaviour

    private void Awake() {
        this.lblCoin.text = "0";
        G.ED.AddEventListener<EScoreEvent>(SolvonorEventType.INCR_COIN, OnEvent_Update);
    }

    // --------------------------------------------------
    // EventListener

    private void OnEvent_Update(EScoreEvent _e) {
        // This shows the event's total rather than adding an increment, so each event fully sets
        // the label.
        lblCoin.text = _e.total.ToString();
    }
}
