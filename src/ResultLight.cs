/*
 * Hides lightObj by moving it to x 10000 and shows it by restoring the local position captured in
 * Awake; a Show before Awake uses zero.
 */
using UnityEngine;

public class ResultLight : MonoBehaviour
{
    [SerializeField] GameObject lightObj;

    Vector3 originLocalPos = Vector3.zero;
    
    public void SetActive(bool _enabled)
    {
        if (_enabled)
        {
            Show();
        }
        else
        {
            Hide();
        }
    }

	void Awake()
	{
        originLocalPos = lightObj.transform.localPosition;
	}

    void Show()
    {
        lightObj.transform.localPosition = originLocalPos;
    }

    void Hide()
    {
        lightObj.transform.localPosition = new Vector3(10000f, 0f);
    }
}
