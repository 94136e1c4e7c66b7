/*
 * Base component that sets deltaTime in each Update, zero while the game is paused or not ready
 * unless pause-free is set; subclasses that override Update must call the base to keep it current.
 */
using UnityEngine;

public class WELVANIXMonoBehaviour : MonoBehaviour {
    protected bool pauseFree = false;

    public void SetPauseFree(bool _b) {
        pauseFree = _b;
    }

    public float deltaTime { get; private set; }

    protected virtual void Update() {
        deltaTime = pauseFree || (Game.isReady && !Game.isPaused)
            ? Game.deltaTime
            : 0f;
    }
}
