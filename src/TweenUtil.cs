/*
 * Translates between DOTween's Ease enum and a compact integer code in 0..30, in both directions,
 * through two overloads of one method name. The codes come only from the explicit switch tables,
 * never from the enum's own underlying values, so the two tables must be edited together to stay
 * inverse to each other. Each of the thirty listed eases survives a round trip; every other ease
 * collapses to code 0 and comes back as Ease.Linear.
 */
using DG.Tweening;

/// <summary>
/// Stateless holder: both methods are static and share no data.
/// </summary>
public class TweenUtil {
    /// <summary>
    /// Maps an Ease to its code. Codes run in families of three in the order In, Out, InOut, so
    /// family k (Sine=0, Quad=1, up to Bounce=9) gets 3k+1, 3k+2 and 3k+3; for example OutCubic is
    /// in family 2 and gets 3*2+2 = 8.
    /// </summary>
    public static int ConvertEaseType(Ease _t)
    {
        // Starts at 0, the code shared by Ease.Linear and any ease not listed below.
        var easeType = 0;

        switch (_t)
        {
            case Ease.InSine:
                easeType = 1;
                break;

            case Ease.OutSine:
                easeType = 2;
                break;

            case Ease.InOutSine:
                easeType = 3;
                break;

            case Ease.InQuad:
                easeType = 4;
                break;

            case Ease.OutQuad:
                easeType = 5;
                break;

            case Ease.InOutQuad:
                easeType = 6;
                break;

            case Ease.InCubic:
                easeType = 7;
                break;

            case Ease.OutCubic:
                easeType = 8;
                break;

            case Ease.InOutCubic:
                easeType = 9;
                break;

            case Ease.InQuart:
                easeType = 10;
                break;

            case Ease.OutQuart:
                easeType = 11;
                break;

            case Ease.InOutQuart:
                easeType = 12;
                break;

            case Ease.InQuint:
                easeType = 13;
                break;

            case Ease.OutQuint:
                easeType = 14;
                break;

            case Ease.InOutQuint:
                easeType = 15;
                break;

            case Ease.InExpo:
                easeType = 16;
                break;

            case Ease.OutExpo:
                easeType = 17;
                break;

            case Ease.InOutExpo:
                easeType = 18;
                break;

            case Ease.InCirc:
                easeType = 19;
                break;

            case Ease.OutCirc:
                easeType = 20;
                break;

            case Ease.InOutCirc:
                easeType = 21;
                break;

            case Ease.InElastic:
                easeType = 22;
                break;

            case Ease.OutElastic:
                easeType = 23;
                break;

            case Ease.InOutElastic:
                easeType = 24;
                break;

            case Ease.InBack:
                easeType = 25;
                break;

            case Ease.OutBack:
                easeType = 26;
                break;

            case Ease.InOutBack:
                easeType = 27;
                break;

            case Ease.InBounce:
                easeType = 28;
                break;

            case Ease.OutBounce:
                easeType = 29;
                break;

            case Ease.InOutBounce:
                easeType = 30;
                break;

            // Unlisted eases, Linear included, land here; the mapping is lossy because code 0
            // always decodes to Linear, whatever the input was.
            default:
                easeType = 0;
                break;
        }

        return easeType;
    }

    /// <summary>
    /// Inverse of the overload above: it maps a code back to its Ease, so Ease.OutCubic encodes to
    /// 8 and 8 decodes to OutCubic again.
    /// </summary>
    public static Ease ConvertEaseType(int _t)
    {
        // Linear is the result for 0 and for every code outside 1..30, negatives included, so no
        // integer input throws.
        Ease easeType = Ease.Linear;

        // Each case must mirror the matching case in the Ease-to-int switch; a value changed in
        // only one table breaks the round trip without any error.
        switch (_t)
        {
            case 1:
                easeType = Ease.InSine;
                break;

            case 2:
                easeType = Ease.OutSine;
                break;

            case 3:
                easeType = Ease.InOutSine;
                break;

            case 4:
                easeType = Ease.InQuad;
                break;

            case 5:
                easeType = Ease.OutQuad;
                break;

            case 6:
                easeType = Ease.InOutQuad;
                break;

            case 7:
                easeType = Ease.InCubic;
                break;

            case 8:
                easeType = Ease.OutCubic;
                break;

            case 9:
                easeType = Ease.InOutCubic;
                break;

            case 10:
                easeType = Ease.InQuart;
                break;

            case 11:
                easeType = Ease.OutQuart;
                break;

            case 12:
                easeType = Ease.InOutQuart;
                break;

            case 13:
                easeType = Ease.InQuint;
                break;

            case 14:
                easeType = Ease.OutQuint;
                break;

            case 15:
                easeType = Ease.InOutQuint;
                break;

            case 16:
                easeType = Ease.InExpo;
                break;

            case 17:
                easeType = Ease.OutExpo;
                break;

            case 18:
                easeType = Ease.InOutExpo;
                break;

            case 19:
                easeType = Ease.InCirc;
                break;

            case 20:
                easeType = Ease.OutCirc;
                break;

            case 21:
                easeType = Ease.InOutCirc;
                break;

            case 22:
                easeType = Ease.InElastic;
                break;

            case 23:
                easeType = Ease.OutElastic;
                break;

            case 24:
                easeType = Ease.InOutElastic;
                break;

            case 25:
                easeType = Ease.InBack;
                break;

            case 26:
                easeType = Ease.OutBack;
                break;

            case 27:
                easeType = Ease.InOutBack;
                break;

            case 28:
                easeType = Ease.InBounce;
                break;

            case 29:
                easeType = Ease.OutBounce;
                break;

            case 30:
                easeType = Ease.InOutBounce;
                break;

            default:
                easeType = Ease.Linear;
                break;
        }

        return easeType;
    }
}
