/// <summary>
/// Pairs a TYPE_POPUP name with an asset path for popup lookup.
/// </summary>
[System.Serializable]
public sealed class PanelInfo {
	public string type;
	public string path;
}
