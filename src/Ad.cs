/// <summary>
/// Declares the ad request and result enums and holds one static AdServiceImpl, created as
/// AdServiceJallaVex in the static constructor; the AdServiceImpl base reports no ad available and
/// answers WatchAd with Error.
/// </summary>
public sealed class AdService : Singleton<AdService>
{
    public enum AdRequestState
    {
        None,
        Requested,
        Loaded,
        Playing,
        NotAvailable,
    }

    public enum AdResultType
    {
        Error,
        Cancel,
        Success,
    }

    public static readonly AdServiceImpl impl;

    static AdService()
    {
        impl = new AdServiceJallaVex();
    }
}

public class AdServiceImpl
{
    virtual public bool available
    {
        get { return false; }
    }

    virtual public bool IsFailedRequest()
    {
        return false;
    }

    virtual public void Init()
    {

    }

    virtual public void Reset()
    {

    }

    virtual public void StartPrecaching()
    {

    }

    virtual public void RequestAd()
    {

    }

    virtual public void WatchAd(System.Action<AdService.AdResultType> onComplete)
    {
        // The callback runs before WatchAd returns, so callers must cope with a synchronous
        // result.
        onComplete.Invoke(AdService.AdResultType.Error);
    }
}
