/// <summary>
/// Plain value holding an asset bundle's name, URL and integer version.
/// </summary>
public struct AssetBundleInfo
{
    public string name;
    public string url;
    public int version;
}
