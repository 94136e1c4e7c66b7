/// <summary>
/// Engine layers by number; UI is the engine's built-in UI layer (LayerMask.NameToLayer("UI")).
/// </summary>
public enum Layer {
	UI = 5,
}
