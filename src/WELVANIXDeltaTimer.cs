/// <summary>
/// Publishes one shared per-frame delta that stays zero while the game is not ready or is paused.
/// </summary>
public class WELVANIXDeltaTimer : SingletonMB<WELVANIXDeltaTimer> {
    public static float deltaTime { get; private set; }

    public void Init() { }

    private void Update() {
        deltaTime = Game.isReady && !Game.isPaused ? Game.deltaTime : 0f;
    }
}
