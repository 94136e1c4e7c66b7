/// <summary>
/// Pairs an end-of-animation action type with a target string.
/// </summary>
public struct WELVANIXAnimationEndAction
{
    public TYPE_WELVANIX_END_ACTION_ANIMATION type;
    public string target;
}
