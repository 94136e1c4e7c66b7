// Stand-in for NGUI: UIPanel (depth, alpha, clip region and offset, its widgets) and UIRoot; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : UIRect
{
	public enum Clipping { None, TextureMask, SoftClip, ConstrainButDontClip }
	public delegate void OnClippingMoved(UIPanel panel);

	public OnClippingMoved onClipMove;
	public List<UIWidget> widgets = new List<UIWidget>();

	[SerializeField] float mAlpha = 1f;
	[SerializeField] Clipping mClipping = Clipping.None;
	[SerializeField] Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);
	[SerializeField] Vector2 mClipSoftness = new Vector2(4f, 4f);
	[SerializeField] int mDepth = 0;
	[SerializeField] Vector2 mClipOffset = Vector2.zero;

	public override float alpha {
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	public int depth { get { return mDepth; } set { mDepth = value; } }

	public UIPanel parentPanel {
		get { Transform p = transform.parent; return p != null ? NGUITools.FindInParents<UIPanel>(p.gameObject) : null; }
	}

	public Clipping clipping { get { return mClipping; } set { mClipping = value; } }
	public Vector2 clipSoftness { get { return mClipSoftness; } set { mClipSoftness = value; } }

	public Vector2 clipOffset {
		get { return mClipOffset; }
		set {
			if (Mathf.Abs(mClipOffset.x - value.x) > 0.001f || Mathf.Abs(mClipOffset.y - value.y) > 0.001f) {
				mClipOffset = value;
				if (onClipMove != null) onClipMove(this);
			}
		}
	}

	// Center (x, y) and size (z, w) of the clip area before the offset.
	public Vector4 baseClipRegion { get { return mClipRange; } set { mClipRange = value; } }

	// The clip area with the offset; a panel that does not clip covers the screen (in UIRoot units).
	public Vector4 finalClipRegion {
		get {
			if (mClipping != Clipping.None)
				return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, mClipRange.z, mClipRange.w);
			UIRoot r = root;
			float adj = r != null ? r.pixelSizeAdjustment : 1f;
			return new Vector4(mClipOffset.x, mClipOffset.y, Screen.width * adj, Screen.height * adj);
		}
	}

	// Bottom-left, top-left, top-right, bottom-right of the clip area in world space.
	public override Vector3[] worldCorners {
		get {
			Vector4 cr = finalClipRegion;
			float x0 = cr.x - cr.z * 0.5f, y0 = cr.y - cr.w * 0.5f, x1 = x0 + cr.z, y1 = y0 + cr.w;
			Transform t = transform;
			return new Vector3[] { t.TransformPoint(new Vector3(x0, y0)), t.TransformPoint(new Vector3(x0, y1)), t.TransformPoint(new Vector3(x1, y1)), t.TransformPoint(new Vector3(x1, y0)) };
		}
	}

	// The move that brings the rect (min, max, in the panel's space) inside the clip area.
	public virtual Vector3 CalculateConstrainOffset(Vector2 min, Vector2 max)
	{
		Vector4 cr = finalClipRegion;
		float ox = cr.z * 0.5f, oy = cr.w * 0.5f;
		if (mClipping == Clipping.SoftClip) { ox -= mClipSoftness.x; oy -= mClipSoftness.y; }
		return NGUIMath.ConstrainRect(min, max, new Vector2(cr.x - ox, cr.y - oy), new Vector2(cr.x + ox, cr.y + oy));
	}

	internal void AddWidget(UIWidget w)
	{
		if (w != null && !widgets.Contains(w)) widgets.Add(w);
	}

	internal void RemoveWidget(UIWidget w) { widgets.Remove(w); }
}

public class UIRoot : MonoBehaviour
{
	public enum Scaling { Flexible, Constrained, ConstrainedOnMobiles }

	public static List<UIRoot> list = new List<UIRoot>();

	public Scaling scalingStyle = Scaling.Flexible;
	public int manualWidth = 1280;
	public int manualHeight = 720;
	public int minimumHeight = 320;
	public int maximumHeight = 1536;
	public bool fitWidth = false;
	public bool fitHeight = true;

	// Height of the screen in UI units.
	public int activeHeight {
		get {
			if (scalingStyle == Scaling.Flexible) return Mathf.Clamp(Screen.height, minimumHeight, maximumHeight);
			if (fitWidth && !fitHeight && Screen.width > 0) return Mathf.RoundToInt(manualWidth * (float)Screen.height / Screen.width);
			return manualHeight;
		}
	}

	public float pixelSizeAdjustment {
		get { return Screen.height > 0 ? activeHeight / (float)Screen.height : 1f; }
	}

	void OnEnable() { if (!list.Contains(this)) list.Add(this); }

	void OnDisable() { list.Remove(this); }
}
