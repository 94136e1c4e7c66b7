/// <summary>
/// Describes one notice whose id is the MD5 of its link and image URLs joined together. Each has
/// flag follows whether its URL is non-empty, and only a notice with an image gets a cache path and
/// a check for an already downloaded file.
/// </summary>
public class DNotice
{
    public string id;
    public TYPE_NOTICE type;
    public bool hasLink;
    public string linkUrl;
    public bool hasImg;
    public string imgUrl;

    public string downloadPath;
    public bool isDownloaded;


    public DNotice(TYPE_NOTICE _type, string _url, string _img)
    {
        id = ConvertUtil.MD5(_url + _img);
        type = _type;

        linkUrl = _url;
        hasLink = string.IsNullOrEmpty(linkUrl) ? false : true;

        imgUrl = _img;
        hasImg = string.IsNullOrEmpty(imgUrl) ? false : true;

        if(hasImg)
        {
            downloadPath = RequestUtil.GetCacheFilepath(imgUrl, Constants.NOTICE_PATH);
            isDownloaded = PersistentAssetService.impl.IsExists(downloadPath);
        }
    }
}
