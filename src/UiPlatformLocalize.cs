/*
 * Sets the UILabel on the same object once, on Awake, from a localization key chosen by platform.
 * iOS and tvOS use labelIOS, and every other platform, the editor included, uses labelAOS.
 */
using UnityEngine;

public class UiPlatformLocalize : MonoBehaviour
{
    [SerializeField]
    private string labelIOS;
    [SerializeField]
    private string labelAOS;

    UILabel lbl;

    private void Awake()
    {
        lbl = gameObject.GetComponent<UILabel>();

        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.tvOS)
        {
            lbl.text = Localization2.Get(labelIOS);
            return;
        }
        lbl.text = Localization2.Get(labelAOS);
        
    }
}
