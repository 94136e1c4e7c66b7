// Stand-in for NGUI: UIRect, UIWidget and the drawn widgets (sprites, labels, textures, fonts); nothing is rendered.
using System;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	[Serializable]
	public class AnchorPoint
	{
		public Transform target;
		public float relative = 0f;
		public int absolute = 0;

		public AnchorPoint() { }
		public AnchorPoint(float relative) { this.relative = relative; }

		public void Set(Transform target, float relative, int absolute)
		{
			this.target = target;
			this.relative = relative;
			this.absolute = absolute;
		}
	}

	public AnchorPoint leftAnchor = new AnchorPoint(0f);
	public AnchorPoint rightAnchor = new AnchorPoint(1f);
	public AnchorPoint bottomAnchor = new AnchorPoint(0f);
	public AnchorPoint topAnchor = new AnchorPoint(1f);

	[NonSerialized] protected bool mStarted = false;
	[NonSerialized] Camera mCam;

	public GameObject cachedGameObject { get { return gameObject; } }
	public Transform cachedTransform { get { return transform; } }

	public Camera anchorCamera {
		get {
			if (mCam == null) mCam = NGUITools.FindCameraForLayer(gameObject.layer);
			return mCam;
		}
	}

	public bool isAnchored { get { return leftAnchor.target != null || rightAnchor.target != null || bottomAnchor.target != null || topAnchor.target != null; } }

	public UIRect parent {
		get { Transform p = transform.parent; return p != null ? NGUITools.FindInParents<UIRect>(p.gameObject) : null; }
	}

	public UIRoot root { get { return NGUITools.FindInParents<UIRoot>(gameObject); } }

	public abstract float alpha { get; set; }
	public abstract Vector3[] worldCorners { get; }

	// Left, bottom, right and top follow the target's rect (or position) plus these pixel offsets.
	public void SetAnchor(GameObject go, int left, int bottom, int right, int top)
	{
		Transform t = go != null ? go.transform : null;
		leftAnchor.Set(t, 0f, left);
		rightAnchor.Set(t, 1f, right);
		bottomAnchor.Set(t, 0f, bottom);
		topAnchor.Set(t, 1f, top);
		if (isAnchored) OnAnchor();
	}

	protected virtual void OnAnchor() { }

	protected virtual void Awake() { }

	protected virtual void OnEnable() { if (mStarted) OnInit(); }

	protected virtual void OnInit() { }

	protected virtual void OnDisable() { }

	protected virtual void Start()
	{
		mStarted = true;
		OnInit();
	}

	/// <summary>
	/// Anchors are re-applied every frame while any target is set. NGUI can instead update them
	/// only on enable or on start, and this stub has no such choice.
	/// </summary>
	protected virtual void Update() { if (isAnchored) OnAnchor(); }

	// Corners of an anchor target in world space: its rect's corners, or its position.
	protected static Vector3[] TargetCorners(Transform t)
	{
		UIRect r = t.GetComponent<UIRect>();
		if (r != null) return r.worldCorners;
		Vector3 p = t.position;
		return new Vector3[] { p, p, p, p };
	}
}

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }
	public delegate void OnDimensionsChanged();

	const int minSize = 2;

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth = 0;
	[SerializeField] protected Material mMat;

	public OnDimensionsChanged onChange;
	// Part of the widget that is drawn, as fractions (left, bottom, right, top).
	public Vector4 drawRegion = new Vector4(0f, 0f, 1f, 1f);

	[NonSerialized] UIPanel mPanel;

	public Color color { get { return mColor; } set { mColor = value; } }

	public override float alpha { get { return mColor.a; } set { mColor.a = value; } }

	public Pivot pivot { get { return mPivot; } set { mPivot = value; } }

	public int depth { get { return mDepth; } set { mDepth = value; } }

	public int width {
		get { return mWidth; }
		set { SetDimensions(value, mHeight); }
	}

	public int height {
		get { return mHeight; }
		set { SetDimensions(mWidth, value); }
	}

	public void SetDimensions(int w, int h)
	{
		w = Mathf.Max(w, minSize);
		h = Mathf.Max(h, minSize);
		if (mWidth == w && mHeight == h) return;
		mWidth = w;
		mHeight = h;
		if (onChange != null) onChange();
	}

	public UIPanel panel {
		get {
			if (mPanel == null) mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
			return mPanel;
		}
		set { mPanel = value; }
	}

	public virtual Material material { get { return mMat; } set { mMat = value; } }

	/// <summary>
	/// The setter ignores its value, where NGUI's UIWidget throws NotImplementedException. The
	/// getter only reads the material.
	/// </summary>
	public virtual Texture mainTexture { get { return mMat != null ? mMat.mainTexture : null; } set { } }

	/// <summary>
	/// The setter is ignored here too, where NGUI's base widget throws.
	/// </summary>
	public virtual Shader shader { get { return mMat != null ? mMat.shader : null; } set { } }

	public override Vector3[] worldCorners {
		get {
			Vector2 o = NGUIMath.GetPivotOffset(mPivot);
			float x0 = -o.x * mWidth, y0 = -o.y * mHeight, x1 = x0 + mWidth, y1 = y0 + mHeight;
			Transform t = transform;
			return new Vector3[] { t.TransformPoint(new Vector3(x0, y0)), t.TransformPoint(new Vector3(x0, y1)), t.TransformPoint(new Vector3(x1, y1)), t.TransformPoint(new Vector3(x1, y0)) };
		}
	}

	public virtual void MakePixelPerfect()
	{
		Vector3 p = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), Mathf.Round(p.z));
	}

	protected override void OnAnchor()
	{
		Transform parentT = transform.parent;
		Vector3 pos = transform.localPosition;
		Vector2 o = NGUIMath.GetPivotOffset(mPivot);
		float left = pos.x - o.x * mWidth, bottom = pos.y - o.y * mHeight, right = left + mWidth, top = bottom + mHeight;
		if (leftAnchor.target != null) left = Side(leftAnchor, parentT, true);
		if (rightAnchor.target != null) right = Side(rightAnchor, parentT, true);
		if (bottomAnchor.target != null) bottom = Side(bottomAnchor, parentT, false);
		if (topAnchor.target != null) top = Side(topAnchor, parentT, false);
		transform.localPosition = new Vector3(Mathf.Lerp(left, right, o.x), Mathf.Lerp(bottom, top, o.y), pos.z);
		SetDimensions(Mathf.RoundToInt(right - left), Mathf.RoundToInt(top - bottom));
	}

	static float Side(AnchorPoint a, Transform parentT, bool horizontal)
	{
		Vector3[] c = TargetCorners(a.target);
		if (parentT != null) for (int i = 0; i < 4; i++) c[i] = parentT.InverseTransformPoint(c[i]);
		float min = horizontal ? c[0].x : c[0].y, max = horizontal ? c[2].x : c[2].y;
		return Mathf.Lerp(min, max, a.relative) + a.absolute;
	}

	protected override void OnInit()
	{
		base.OnInit();
		mPanel = null;
		if (panel != null) panel.AddWidget(this);
	}

	protected override void OnDisable()
	{
		if (mPanel != null) mPanel.RemoveWidget(this);
		base.OnDisable();
	}
}

public abstract class UIBasicSprite : UIWidget
{
	public enum Type { Simple, Sliced, Tiled, Filled, Advanced }

	[SerializeField] protected Type mType = Type.Simple;
	[SerializeField] protected float mFillAmount = 1f;
	[SerializeField] protected bool mInvert = false;

	public virtual Type type { get { return mType; } set { mType = value; } }
	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
	public bool invert { get { return mInvert; } set { mInvert = value; } }
}

public class UISprite : UIBasicSprite
{
	[SerializeField] string mSpriteName;

	public string spriteName {
		get { return mSpriteName; }
		set { mSpriteName = value; }
	}
}

public class UITexture : UIBasicSprite
{
	[SerializeField] Texture mTexture;
	[SerializeField] Shader mShader;

	public override Texture mainTexture {
		get { return mTexture != null ? mTexture : (mMat != null ? mMat.mainTexture : null); }
		set { mTexture = value; }
	}

	public override Shader shader {
		get { return mMat != null ? mMat.shader : mShader; }
		set { mShader = value; }
	}

	// Pixel-perfect takes the texture's own size.
	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		Texture tex = mainTexture;
		if (tex != null && (type == Type.Simple || type == Type.Filled) && tex.width > 0 && tex.height > 0) SetDimensions(tex.width, tex.height);
	}
}

public class UILabel : UIWidget
{
	public enum Effect { None, Shadow, Outline, Outline8 }

	[SerializeField] string mText = "";
	[SerializeField] Effect mEffectStyle = Effect.None;
	[SerializeField] Color mEffectColor = Color.black;
	[SerializeField] Vector2 mEffectDistance = Vector2.one;

	public string text {
		get { return mText; }
		set { mText = value ?? ""; }
	}

	public Effect effectStyle { get { return mEffectStyle; } set { mEffectStyle = value; } }
	public Color effectColor { get { return mEffectColor; } set { mEffectColor = value; } }
	public Vector2 effectDistance { get { return mEffectDistance; } set { mEffectDistance = value; } }
}

public class UIFont : MonoBehaviour
{
	[SerializeField] Font mDynamicFont;

	public Font dynamicFont { get { return mDynamicFont; } set { mDynamicFont = value; } }
}
