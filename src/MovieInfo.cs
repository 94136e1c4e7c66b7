/// <summary>
/// Serializable movie entry: file name plus an embedded flag.
/// </summary>
[System.Serializable]
public sealed class MovieInfo {
	public string filename = string.Empty;
	public bool embeded = true;
}
