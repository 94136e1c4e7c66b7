// Stand-in for NGUI: layout and scrolling (UIGrid, UITable, UIScrollView, UIWrapContent, UICenterOnChild, SpringPanel).
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Unlike NGUI's UIGrid, this stub has no onReposition callback, keepWithinPanel or smooth
/// animation, and it lays out again after Start only when Reposition is called.
/// </summary>
public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical, CellSnap }
	public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive = false;

	[NonSerialized] protected bool mInitDone = false;

	public List<Transform> GetChildList()
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++) {
			Transform t = transform.GetChild(i);
			if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
		}
		if (sorting == Sorting.Alphabetic) list.Sort(SortByName);
		else if (sorting == Sorting.Horizontal) list.Sort(SortHorizontal);
		else if (sorting == Sorting.Vertical) list.Sort(SortVertical);
		else if (sorting == Sorting.Custom) Sort(list);
		return list;
	}

	protected virtual void Init() { mInitDone = true; }

	protected virtual void Start()
	{
		if (!mInitDone) Init();
		Reposition();
		enabled = false;
	}

	public static int SortByName(Transform a, Transform b) { return string.CompareOrdinal(a.name, b.name); }
	public static int SortHorizontal(Transform a, Transform b) { return a.localPosition.x.CompareTo(b.localPosition.x); }
	public static int SortVertical(Transform a, Transform b) { return b.localPosition.y.CompareTo(a.localPosition.y); }

	protected virtual void Sort(List<Transform> list) { }

	// Places the children cell by cell, maxPerLine to a line, then shifts them all by the pivot.
	public virtual void Reposition()
	{
		if (!mInitDone) Init();
		List<Transform> list = GetChildList();
		int x = 0, y = 0, maxX = 0, maxY = 0;
		foreach (Transform t in list) {
			Vector3 pos = t.localPosition;
			if (arrangement == Arrangement.CellSnap) {
				if (cellWidth > 0) pos.x = Mathf.Round(pos.x / cellWidth) * cellWidth;
				if (cellHeight > 0) pos.y = Mathf.Round(pos.y / cellHeight) * cellHeight;
			} else if (arrangement == Arrangement.Horizontal) {
				pos = new Vector3(cellWidth * x, -cellHeight * y, pos.z);
			} else {
				pos = new Vector3(cellWidth * y, -cellHeight * x, pos.z);
			}
			t.localPosition = pos;
			maxX = Mathf.Max(maxX, x);
			maxY = Mathf.Max(maxY, y);
			if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
		}
		if (pivot == UIWidget.Pivot.TopLeft || arrangement == Arrangement.CellSnap) return;
		Vector2 po = NGUIMath.GetPivotOffset(pivot);
		int cols = arrangement == Arrangement.Horizontal ? maxX : maxY, rows = arrangement == Arrangement.Horizontal ? maxY : maxX;
		float fx = Mathf.Lerp(0f, cols * cellWidth, po.x), fy = Mathf.Lerp(-rows * cellHeight, 0f, po.y);
		foreach (Transform t in list) t.localPosition -= new Vector3(fx, fy, 0f);
	}
}

/// <summary>
/// Unlike NGUI's UITable, this stub has no onReposition callback, keepWithinPanel or repositionNow
/// flag, so it lays out once in Start and afterwards only when Reposition is called.
/// </summary>
public class UITable : MonoBehaviour
{
	public enum Direction { Down, Up }
	public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }

	public int columns = 0;
	public Direction direction = Direction.Down;
	public Sorting sorting = Sorting.None;
	public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
	public bool hideInactive = true;
	public Vector2 padding = Vector2.zero;

	public List<Transform> GetChildList()
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++) {
			Transform t = transform.GetChild(i);
			if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
		}
		if (sorting == Sorting.Alphabetic) list.Sort(UIGrid.SortByName);
		else if (sorting == Sorting.Horizontal) list.Sort(UIGrid.SortHorizontal);
		else if (sorting == Sorting.Vertical) list.Sort(UIGrid.SortVertical);
		else if (sorting == Sorting.Custom) Sort(list);
		return list;
	}

	protected virtual void Sort(List<Transform> list) { list.Sort(UIGrid.SortByName); }

	protected virtual void Start()
	{
		Reposition();
		enabled = false;
	}

	// Columns and rows take the size of their largest child (widget bounds); each child sits at its cell's top-left.
	public virtual void Reposition()
	{
		List<Transform> list = GetChildList();
		int cols = columns > 0 ? Mathf.Min(columns, list.Count) : list.Count;
		if (cols == 0) return;
		int rows = (list.Count + cols - 1) / cols;
		Bounds[] bounds = new Bounds[list.Count];
		float[] colWidth = new float[cols], rowHeight = new float[rows];
		for (int i = 0; i < list.Count; i++) {
			Bounds b = NGUIMath.CalculateRelativeWidgetBounds(list[i], !hideInactive);
			Vector3 s = list[i].localScale;
			b.SetMinMax(Vector3.Scale(b.min, s), Vector3.Scale(b.max, s));
			bounds[i] = b;
			colWidth[i % cols] = Mathf.Max(colWidth[i % cols], b.size.x);
			rowHeight[i / cols] = Mathf.Max(rowHeight[i / cols], b.size.y);
		}
		float totalW = 0f, totalH = 0f, yOffset = 0f;
		foreach (float w in colWidth) totalW += w + padding.x * 2f;
		foreach (float h in rowHeight) totalH += h + padding.y * 2f;
		for (int r = 0; r < rows; r++) {
			float xOffset = 0f;
			for (int c = 0; c < cols && r * cols + c < list.Count; c++) {
				int i = r * cols + c;
				Vector3 pos = list[i].localPosition;
				pos.x = xOffset + padding.x - bounds[i].min.x;
				pos.y = direction == Direction.Down ? -yOffset - padding.y - bounds[i].max.y : yOffset + padding.y - bounds[i].min.y;
				list[i].localPosition = pos;
				xOffset += colWidth[c] + padding.x * 2f;
			}
			yOffset += rowHeight[r] + padding.y * 2f;
		}
		if (pivot == UIWidget.Pivot.TopLeft) return;
		Vector2 po = NGUIMath.GetPivotOffset(pivot);
		float fx = Mathf.Lerp(0f, totalW, po.x);
		float fy = direction == Direction.Down ? Mathf.Lerp(-totalH, 0f, po.y) : Mathf.Lerp(0f, totalH, po.y);
		foreach (Transform t in list) t.localPosition -= new Vector3(fx, fy, 0f);
	}
}

/// <summary>
/// Unlike NGUI's UIScrollView, this stub takes no press, drag or scroll input and has no momentum
/// or RestrictWithinBounds. The view moves only through SetDragAmount, ResetPosition, MoveRelative
/// or a SpringPanel, and nothing in this class reads restrictWithinPanel or disableDragIfFits.
/// </summary>
public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted, Custom }

	public Movement movement = Movement.Horizontal;
	public bool restrictWithinPanel = true;
	public bool disableDragIfFits = false;
	public UIProgressBar horizontalScrollBar;
	public UIProgressBar verticalScrollBar;
	public Vector2 customMovement = new Vector2(1f, 0f);
	public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;
	[NonSerialized] public UICenterOnChild centerOnChild = null;

	[NonSerialized] protected Transform mTrans;
	[NonSerialized] protected UIPanel mPanel;
	[NonSerialized] protected Bounds mBounds;
	[NonSerialized] protected bool mCalculatedBounds = false;
	[NonSerialized] protected bool mIgnoreCallbacks = false;
	[NonSerialized] protected bool mStarted = false;

	public UIPanel panel { get { Cache(); return mPanel; } }

	public virtual Bounds bounds {
		get {
			if (!mCalculatedBounds) {
				Cache();
				mCalculatedBounds = true;
				mBounds = NGUIMath.CalculateRelativeWidgetBounds(mTrans, mTrans);
			}
			return mBounds;
		}
	}

	public bool canMoveHorizontally {
		get { return movement == Movement.Horizontal || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.x != 0f); }
	}

	public bool canMoveVertically {
		get { return movement == Movement.Vertical || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.y != 0f); }
	}

	void Cache()
	{
		if (mTrans == null) mTrans = transform;
		if (mPanel == null) mPanel = GetComponent<UIPanel>();
	}

	void Awake()
	{
		Cache();
		if (mPanel != null && mPanel.clipping == UIPanel.Clipping.None) mPanel.clipping = UIPanel.Clipping.ConstrainButDontClip;
	}

	void OnEnable() { if (mStarted) UpdateScrollbars(true); }

	void Start()
	{
		mStarted = true;
		if (horizontalScrollBar != null) EventDelegate.Add(horizontalScrollBar.onChange, OnScrollBar);
		if (verticalScrollBar != null) EventDelegate.Add(verticalScrollBar.onChange, OnScrollBar);
		UpdateScrollbars(true);
	}

	public void InvalidateBounds() { mCalculatedBounds = false; }

	public void DisableSpring()
	{
		SpringPanel sp = GetComponent<SpringPanel>();
		if (sp != null) sp.enabled = false;
	}

	// Scroll bars show how much content lies before the view: 0 = left/top edge, 1 = right/bottom edge.
	public virtual void UpdateScrollbars(bool recalculateBounds)
	{
		if (panel == null) return;
		if (recalculateBounds) mCalculatedBounds = false;
		if (horizontalScrollBar == null && verticalScrollBar == null) return;
		Bounds b = bounds;
		Vector4 clip = mPanel.finalClipRegion;
		mIgnoreCallbacks = true;
		if (horizontalScrollBar != null && b.size.x > 0f) {
			float before = Mathf.Max(0f, (clip.x - clip.z * 0.5f) - b.min.x), after = Mathf.Max(0f, b.max.x - (clip.x + clip.z * 0.5f));
			SetBar(horizontalScrollBar, before, after, clip.z / b.size.x);
		}
		if (verticalScrollBar != null && b.size.y > 0f) {
			float before = Mathf.Max(0f, b.max.y - (clip.y + clip.w * 0.5f)), after = Mathf.Max(0f, (clip.y - clip.w * 0.5f) - b.min.y);
			SetBar(verticalScrollBar, before, after, clip.w / b.size.y);
		}
		mIgnoreCallbacks = false;
	}

	static void SetBar(UIProgressBar bar, float before, float after, float visible)
	{
		float hidden = before + after;
		bar.value = hidden > 0.001f ? before / hidden : 0f;
		UIScrollBar sb = bar as UIScrollBar;
		if (sb != null) sb.barSize = Mathf.Clamp01(visible);
	}

	void OnScrollBar()
	{
		if (mIgnoreCallbacks) return;
		mIgnoreCallbacks = true;
		float x = horizontalScrollBar != null ? horizontalScrollBar.value : 0f;
		float y = verticalScrollBar != null ? verticalScrollBar.value : 0f;
		SetDragAmount(x, y, false);
		mIgnoreCallbacks = false;
	}

	// Moves the view to a fraction of the content: x 0 = left edge, 1 = right edge; y 0 = top edge, 1 = bottom edge.
	public virtual void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		if (panel == null) return;
		DisableSpring();
		Bounds b = bounds;
		if (b.min.x == b.max.x || b.min.y == b.max.y) return;
		Vector4 clip = mPanel.finalClipRegion;
		float hx = clip.z * 0.5f, hy = clip.w * 0.5f;
		float left = b.min.x + hx, right = b.max.x - hx, bottom = b.min.y + hy, top = b.max.y - hy;
		if (mPanel.clipping == UIPanel.Clipping.SoftClip) {
			left -= mPanel.clipSoftness.x;
			right += mPanel.clipSoftness.x;
			bottom -= mPanel.clipSoftness.y;
			top += mPanel.clipSoftness.y;
		}
		float ox = Mathf.Lerp(left, right, x), oy = Mathf.Lerp(top, bottom, y);
		if (!updateScrollbars) {
			Vector3 pos = mTrans.localPosition;
			if (canMoveHorizontally) pos.x += clip.x - ox;
			if (canMoveVertically) pos.y += clip.y - oy;
			mTrans.localPosition = pos;
		}
		if (canMoveHorizontally) clip.x = ox;
		if (canMoveVertically) clip.y = oy;
		Vector4 cr = mPanel.baseClipRegion;
		mPanel.clipOffset = new Vector2(clip.x - cr.x, clip.y - cr.y);
		if (updateScrollbars) UpdateScrollbars(false);
	}

	public void ResetPosition()
	{
		if (!NGUITools.GetActive(this)) return;
		mCalculatedBounds = false;
		Vector2 pv = NGUIMath.GetPivotOffset(contentPivot);
		SetDragAmount(pv.x, 1f - pv.y, false);
		SetDragAmount(pv.x, 1f - pv.y, true);
	}

	// Moves the content; the panel's clip offset moves back so the clip area stays put on screen.
	public virtual void MoveRelative(Vector3 relative)
	{
		Cache();
		mTrans.localPosition += relative;
		Vector2 co = mPanel.clipOffset;
		co.x -= relative.x;
		co.y -= relative.y;
		mPanel.clipOffset = co;
		UpdateScrollbars(false);
	}
}

public class UIWrapContent : MonoBehaviour
{
	public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);

	public int itemSize = 100;
	public bool cullContent = true;
	public int minIndex = 0;
	public int maxIndex = 0;
	public bool hideInactive = false;
	public OnInitializeItem onInitializeItem;

	protected Transform mTrans;
	protected UIPanel mPanel;
	protected UIScrollView mScroll;
	protected bool mHorizontal = false;
	public bool mFirstTime = true;
	protected List<Transform> mChildren = new List<Transform>();

	protected virtual void Start()
	{
		SortBasedOnScrollMovement();
		WrapContent();
		if (mScroll != null) mScroll.GetComponent<UIPanel>().onClipMove = OnMove;
		mFirstTime = false;
	}

	protected virtual void OnMove(UIPanel panel) { WrapContent(); }

	public virtual void SortBasedOnScrollMovement()
	{
		if (!CacheScrollView()) return;
		CollectChildren();
		if (mHorizontal) mChildren.Sort(UIGrid.SortHorizontal);
		else mChildren.Sort(UIGrid.SortVertical);
		ResetChildPositions();
	}

	public virtual void SortAlphabetically()
	{
		if (!CacheScrollView()) return;
		CollectChildren();
		mChildren.Sort(UIGrid.SortByName);
		ResetChildPositions();
	}

	void CollectChildren()
	{
		mChildren.Clear();
		for (int i = 0; i < mTrans.childCount; i++) {
			Transform t = mTrans.GetChild(i);
			if (!hideInactive || t.gameObject.activeInHierarchy) mChildren.Add(t);
		}
	}

	protected bool CacheScrollView()
	{
		mTrans = transform;
		mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
		mScroll = mPanel != null ? mPanel.GetComponent<UIScrollView>() : null;
		if (mScroll == null) return false;
		if (mScroll.movement == UIScrollView.Movement.Horizontal) mHorizontal = true;
		else if (mScroll.movement == UIScrollView.Movement.Vertical) mHorizontal = false;
		else return false;
		return true;
	}

	protected virtual void ResetChildPositions()
	{
		for (int i = 0; i < mChildren.Count; i++) {
			Transform t = mChildren[i];
			t.localPosition = mHorizontal ? new Vector3(i * itemSize, 0f, 0f) : new Vector3(0f, -i * itemSize, 0f);
			UpdateItem(t, i);
		}
	}

	// Moves the children that left the view by more than half the list's length to the other end, inside minIndex..maxIndex.
	public virtual void WrapContent()
	{
		if (mPanel == null || mScroll == null) { if (!CacheScrollView()) return; }
		float extents = itemSize * mChildren.Count * 0.5f;
		Vector3[] corners = mPanel.worldCorners;
		for (int i = 0; i < 4; i++) corners[i] = mTrans.InverseTransformPoint(corners[i]);
		Vector3 center = Vector3.Lerp(corners[0], corners[2], 0.5f);
		bool allWithinRange = true;
		float ext2 = extents * 2f;
		float min = (mHorizontal ? corners[0].x : corners[0].y) - itemSize;
		float max = (mHorizontal ? corners[2].x : corners[2].y) + itemSize;
		for (int i = 0; i < mChildren.Count; i++) {
			Transform t = mChildren[i];
			Vector3 pos = t.localPosition;
			float distance = mHorizontal ? pos.x - center.x : pos.y - center.y;
			if (distance < -extents || distance > extents) {
				float shift = distance < -extents ? ext2 : -ext2;
				if (mHorizontal) pos.x += shift; else pos.y += shift;
				distance = mHorizontal ? pos.x - center.x : pos.y - center.y;
				int realIndex = Mathf.RoundToInt((mHorizontal ? pos.x : pos.y) / itemSize);
				if (minIndex == maxIndex || (minIndex <= realIndex && realIndex <= maxIndex)) {
					t.localPosition = pos;
					UpdateItem(t, i);
				} else allWithinRange = false;
			} else if (mFirstTime) UpdateItem(t, i);
			if (cullContent) {
				distance += mHorizontal ? mPanel.clipOffset.x - mTrans.localPosition.x : mPanel.clipOffset.y - mTrans.localPosition.y;
				if (!UICamera.IsPressed(t.gameObject)) NGUITools.SetActive(t.gameObject, distance > min && distance < max, false);
			}
		}
		mScroll.restrictWithinPanel = !allWithinRange;
		mScroll.InvalidateBounds();
	}

	protected virtual void UpdateItem(Transform item, int index)
	{
		if (onInitializeItem == null) return;
		int realIndex = mScroll.movement == UIScrollView.Movement.Vertical
			? Mathf.RoundToInt(item.localPosition.y / itemSize)
			: Mathf.RoundToInt(item.localPosition.x / itemSize);
		onInitializeItem(item.gameObject, index, realIndex);
	}
}

public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);

	public float springStrength = 8f;
	public SpringPanel.OnFinished onFinished;
	public OnCenterCallback onCenter;

	UIScrollView mScrollView;
	GameObject mCenteredObject;

	void Start() { Recenter(); }

	void OnEnable()
	{
		if (FindScrollView()) mScrollView.centerOnChild = this;
	}

	bool FindScrollView()
	{
		if (mScrollView == null) {
			mScrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
			if (mScrollView != null) mScrollView.centerOnChild = this;
		}
		return mScrollView != null && mScrollView.panel != null;
	}

	Vector3 PanelCenter()
	{
		Vector3[] corners = mScrollView.panel.worldCorners;
		return (corners[2] + corners[0]) * 0.5f;
	}

	// Centers on the active child nearest to the middle of the panel.
	public void Recenter()
	{
		// NGUI's Recenter can also page to the next child when drag momentum passes
		// nextPageThreshold. This stub only springs to the active child nearest the panel's
		// center, if there is one.
		if (!FindScrollView()) return;
		Vector3 center = PanelCenter();
		Transform trans = transform, closest = null;
		float min = float.MaxValue;
		for (int i = 0; i < trans.childCount; i++) {
			Transform t = trans.GetChild(i);
			if (!t.gameObject.activeInHierarchy) continue;
			float d = (t.position - center).sqrMagnitude;
			if (d < min) { min = d; closest = t; }
		}
		if (closest != null) CenterOn(closest, center);
	}

	public void CenterOn(Transform target)
	{
		if (FindScrollView()) CenterOn(target, PanelCenter());
	}

	protected void CenterOn(Transform target, Vector3 panelCenter)
	{
		// When centering cannot happen, NGUI still clears the centered object and calls onCenter
		// with null. This stub returns without doing either.
		if (target == null || mScrollView == null || mScrollView.panel == null) return;
		Transform panelTrans = mScrollView.panel.cachedTransform;
		mCenteredObject = target.gameObject;
		Vector3 offset = panelTrans.InverseTransformPoint(target.position) - panelTrans.InverseTransformPoint(panelCenter);
		if (!mScrollView.canMoveHorizontally) offset.x = 0f;
		if (!mScrollView.canMoveVertically) offset.y = 0f;
		offset.z = 0f;
		SpringPanel.Begin(mScrollView.panel.cachedGameObject, panelTrans.localPosition - offset, springStrength).onFinished = onFinished;
		if (onCenter != null) onCenter(mCenteredObject);
	}
}

// Springs a panel's position to a target, moving its clip offset the other way.
public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();

	public static SpringPanel current;

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public OnFinished onFinished;

	void Update()
	{
		UIPanel panel = GetComponent<UIPanel>();
		UIScrollView drag = GetComponent<UIScrollView>();
		Transform trans = transform;
		Vector3 before = trans.localPosition;
		Vector3 after = NGUIMath.SpringLerp(before, target, strength, Time.unscaledDeltaTime);
		bool done = false;
		// NGUI ends the spring within a threshold scaled to the starting distance. This stub ends
		// it once the position is within 0.1 units of the target (a squared distance of 0.01).
		if ((after - target).sqrMagnitude < 0.01f) {
			after = target;
			enabled = false;
			done = true;
		}
		trans.localPosition = after;
		Vector3 offset = after - before;
		if (panel != null) {
			Vector2 cr = panel.clipOffset;
			cr.x -= offset.x;
			cr.y -= offset.y;
			panel.clipOffset = cr;
		}
		if (drag != null) drag.UpdateScrollbars(false);
		if (done && onFinished != null) {
			current = this;
			try { onFinished(); }
			finally { current = null; }
		}
	}

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}
}
