/*
 * Base for lobby object buttons that show a Show_New child as a badge; each subclass names the
 * event whose count drives it, and Init subscribes to that event after the base setup.
 */
using UnityEngine;
using System;

public abstract class NoticeObjectButton : ObjectButton {

	GameObject newEffect;

    protected abstract SolvonorEventType GetNoticeEventType();

    public override void Init(UIButton _btn2D, Vector2 _offset, Camera _objCam, Action _onClick)
    {
        base.Init(_btn2D, _offset, _objCam, _onClick);

		// Requires a child named Show_New, since Find returning null makes this line throw.
		newEffect = transform.Find("Show_New").gameObject;
        G.ED.AddEventListener<EUIEvent>(GetNoticeEventType(), OnNotice);
    }

	void Awake() {
	}

    void OnDestroy()
    {
        if (G.ED != null)
            G.ED.RemoveEventListener<EUIEvent>(GetNoticeEventType(), OnNotice);
    }

	void OnNotice(EUIEvent _e)
	{
		// The badge shows only while home is open and the count is positive, e.g. num 0 or any
		// other screen hides it.
		if(TG.IsOpenedHome())
		{
			newEffect.SetActive(false);
			if (_e.num > 0)
			{
				newEffect.SetActive(true);
			}
		} else {
			newEffect.SetActive(false);
		}
	}

}
