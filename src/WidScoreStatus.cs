/*
 * Counts a score label up toward the latest total from INCR_SCORE events, spreading the rise over
 * about 0.2 seconds of frames and showing the rounded value with group separators.
 */
using UnityEngine;

public class WidScoreStatus : MonoBehaviour {
    
    public UILabel lblScore;

    private int score;

    private int currInt;
    private float curr;
    private float last;
    private float step;
    
    public WidScoreStatus() {}

    // --------------------------------------------------
    // MonoBehaviour

    private void Awake() {
        this.lblScore.text = "0";
        G.ED.AddEventListener<EScoreEvent>(SolvonorEventType.INCR_SCORE, OnEvent_Update);
    }
    
    private void Update() {
        if (this.curr == this.last) { return; }
        if (this.curr < this.last) {
            this.curr += this.step;
        }
        else {
            // This branch is reached once a step has carried curr past last, or when the new total
            // is lower; curr then snaps to last.
            this.curr = this.last;
        }
        this.currInt = Mathf.RoundToInt(this.curr);
        if (this.currInt != this.score) {
            this.score = this.currInt;
            this.lblScore.text = this.score.ToString("N0");
        }
    }

    // --------------------------------------------------
    // Event

    private void OnEvent_Update(EScoreEvent _e) {
        if (this.last == _e.total) { return; }
        
        this.last = _e.total;
        // Example: with curr 0, total 1000 and deltaTime 1/60, the rise takes 12 frames at a step
        // of ≈ 83.3. A total of 5 would give 0.42, which is raised to 1, so it takes 5 frames.
        this.step = (this.last - this.curr) / (0.2f / Time.deltaTime);
        if (this.step < 1) { this.step = 1; }
    }
}
