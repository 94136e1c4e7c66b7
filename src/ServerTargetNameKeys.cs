/// <summary>
/// Defines three server target name keys as constants and collects them in one array, in declared
/// order.
/// </summary>
public static class ServerTargetNameKeys
{
    public const string SERVER_TEST = "test";
    public const string SERVER_QA = "qa";
    public const string SERVER_LIVE = "live";

    public static readonly string[] Keys = { SERVER_TEST, SERVER_QA, SERVER_LIVE };
}
