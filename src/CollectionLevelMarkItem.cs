/*
 * One level mark with two visual states. Enable and Disable each set both child objects so exactly
 * one shows, and Hide turns both off.
 */
using UnityEngine;

public class CollectionLevelMarkItem : MonoBehaviour
{
    [SerializeField]
    private GameObject enableObj;

    [SerializeField]
    private GameObject disableObj;

    //============================================================
    // ●Method
    //============================================================  
    public void Enable()
    {
        NGUITools.SetActive(enableObj, true);
        NGUITools.SetActive(disableObj, false);
    }

    public void Disable()
    {
        NGUITools.SetActive(enableObj, false);
        NGUITools.SetActive(disableObj, true);
    }

    public void Hide()
    {
        NGUITools.SetActive(enableObj, false);
        NGUITools.SetActive(disableObj, false);
    }
}
