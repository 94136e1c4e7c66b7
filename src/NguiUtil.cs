/*
 * Static NGUI helpers that keep no state between calls. CenterOn scrolls a UIScrollView's panel so
 * a point sits at the clip center, then pulls the content back inside its bounds. The other
 * methods switch GameObjects on or off by index, copy one text to many labels, and wire a child
 * button's click handler.
 */
using UnityEngine;

public class NguiUtil
{
	public static void CenterOn(UIScrollView _uiScroll, Transform _target)
	{
		NguiUtil.CenterOn(_uiScroll, _target.position);
	}

	public static void CenterOn(UIScrollView _uiScroll, Vector3 _target)
	{
		UIPanel component = _uiScroll.GetComponent<UIPanel>();
		Transform transform = component.transform;
		// Corners 0 and 2 are opposite corners of the panel's clip area, so half their sum is its
		// world-space center.
		Vector3 vector = component.worldCorners[2] + component.worldCorners[0];
		vector *= 0.5f;
		Vector3 vector2 = transform.InverseTransformPoint(_target);
		Vector3 b = transform.InverseTransformPoint(vector);
		// Offset in panel-local space from the clip center to the target, e.g. a target at local
		// x=300 and a center at x=100 give a.x=200.
		Vector3 a = vector2 - b;
		if (!_uiScroll.canMoveHorizontally)
		{
			a.x = 0f;
		}
		if (!_uiScroll.canMoveVertically)
		{
			a.y = 0f;
		}
		a.z = 0f;
		// Moving the panel by -a while adding a to clipOffset keeps the clip window fixed on
		// screen but slides the content, so the target lands in the middle.
		transform.localPosition -= a;
		Vector4 clipOffset = component.clipOffset;
		clipOffset.x += a.x;
		clipOffset.y += a.y;
		component.clipOffset = clipOffset;
		Bounds bounds = _uiScroll.bounds;
		// The content is then pulled back inside its bounds on the scrollable axes. A correction
		// is skipped when its squared length is 0.1 or less.
		Vector3 vector3 = component.CalculateConstrainOffset(bounds.min, bounds.max);
		if (!_uiScroll.canMoveHorizontally)
		{
			vector3.x = 0f;
		}
		if (!_uiScroll.canMoveVertically)
		{
			vector3.y = 0f;
		}
		if (vector3.sqrMagnitude > 0.1f)
		{
			Vector3 localPosition = transform.localPosition + vector3;
			localPosition.x = Mathf.Round(localPosition.x);
			localPosition.y = Mathf.Round(localPosition.y);
			transform.localPosition = localPosition;
		}
		Vector2 clipOffset2 = component.clipOffset;
		clipOffset2.x -= vector3.x;
		clipOffset2.y -= vector3.y;
		component.clipOffset = clipOffset2;
	}

	public static void ToggleButton(UIButton[] _items, bool _on)
	{
		// Needs at least two entries: index 0 is shown when _on is false and index 1 when it is
		// true; any further entries are untouched.
		NGUITools.SetActive(_items[0].gameObject, (!_on) ? true : false);
		NGUITools.SetActive(_items[1].gameObject, (!_on) ? false : true);
	}

	public static void ToggleButton(GameObject[] _items, bool _on)
	{
		NGUITools.SetActive(_items[0], (!_on) ? true : false);
		NGUITools.SetActive(_items[1], (!_on) ? false : true);
	}

	public static void ToggleItems(UISprite[] _items, int _idx, bool _onlyOne)
	{
		// With _onlyOne only index _idx is active; otherwise indices 0 to _idx are. For example,
		// _idx 2 of 5 items turns on 0, 1 and 2 and turns off 3 and 4, and a negative _idx turns
		// all of them off.
		if (_onlyOne)
		{
			for (int i = 0; i < _items.Length; i++)
			{
				NGUITools.SetActive(_items[i].gameObject, i == _idx);
			}
		}
		else
		{
			for (int j = 0; j < _items.Length; j++)
			{
				NGUITools.SetActive(_items[j].gameObject, j <= _idx);
			}
		}
	}

	public static void ToggleItems(UIWidget[] _items, int _idx, bool _onlyOne)
	{
		if (_onlyOne)
		{
			for (int i = 0; i < _items.Length; i++)
			{
				NGUITools.SetActive(_items[i].gameObject, i == _idx);
			}
		}
		else
		{
			for (int j = 0; j < _items.Length; j++)
			{
				NGUITools.SetActive(_items[j].gameObject, j <= _idx);
			}
		}
	}

	public static void ToggleItems(GameObject[] _items, int _idx, bool _onlyOne)
	{
		if (_onlyOne)
		{
			for (int i = 0; i < _items.Length; i++)
			{
				NGUITools.SetActive(_items[i], i == _idx);
			}
		}
		else
		{
			for (int j = 0; j < _items.Length; j++)
			{
				NGUITools.SetActive(_items[j], j <= _idx);
			}
		}
	}

	public static void SetText(UILabel[] _items, string _text)
	{
		for (int i = 0; i < _items.Length; i++)
		{
			_items[i].text = _text;
		}
	}

	public static UIButton SetButtonCallback(Transform _parent, string _btnPath, EventDelegate.Callback _callback)
	{
		UIButton component = _parent.Find(_btnPath).GetComponent<UIButton>();
		EventDelegate.Set(component.onClick, _callback);
		return component;
	}
}
