// Stand-in for NGUI: input and controls (UICamera events, buttons, toggles, inputs, progress bars, sliders, scroll bars).
using System;
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		public Vector2 pos;
		public Vector2 delta;
		public GameObject current;
		public GameObject pressed;
	}

	public static List<UICamera> list = new List<UICamera>();
	public static UICamera current;
	public static Camera currentCamera;
	public static MouseOrTouch currentTouch;

	public Camera cachedCamera { get { return GetComponent<Camera>(); } }

	public static UICamera eventHandler {
		get {
			foreach (UICamera cam in list)
				if (cam != null && cam.enabled && cam.gameObject.activeInHierarchy) return cam;
			return null;
		}
	}

	public static Camera mainCamera {
		get { UICamera h = eventHandler; return h != null ? h.cachedCamera : null; }
	}

	public static bool IsPressed(GameObject go)
	{
		return go != null && currentTouch != null && currentTouch.pressed == go;
	}

	// Sends an input event to the object as NGUI does on a touch (OnPress(bool), OnClick, OnDrag(Vector2)...);
	// the caller sets currentTouch.pos first.
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go == null || !go.activeInHierarchy) return;
		if (currentTouch == null) currentTouch = new MouseOrTouch();
		current = eventHandler;
		currentCamera = current != null ? current.cachedCamera : null;
		currentTouch.current = go;
		if (funcName == "OnPress") currentTouch.pressed = obj is bool && (bool)obj ? go : null;
		if (funcName == "OnDrag" && obj is Vector2) currentTouch.delta = (Vector2)obj;
		if (obj == null) go.SendMessage(funcName, SendMessageOptions.DontRequireReceiver);
		else go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}

	void OnEnable() { if (!list.Contains(this)) list.Add(this); }

	void OnDisable() { list.Remove(this); }
}

public class UIButtonColor : MonoBehaviour
{
	public enum State { Normal, Hover, Pressed, Disabled }

	public GameObject tweenTarget;
	public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
	public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
	public Color disabledColor = Color.grey;
	public float duration = 0.2f;

	[NonSerialized] protected Color mDefaultColor;
	[NonSerialized] protected bool mInitDone = false;
	[NonSerialized] protected UIWidget mWidget;
	[NonSerialized] protected State mState = State.Normal;

	public State state { get { return mState; } set { SetState(value, false); } }

	public virtual bool isEnabled { get { return enabled; } set { enabled = value; } }

	protected virtual void Awake() { if (!mInitDone) OnInit(); }

	protected virtual void Start()
	{
		if (!mInitDone) OnInit();
		if (!isEnabled) SetState(State.Disabled, true);
	}

	protected virtual void OnInit()
	{
		mInitDone = true;
		if (tweenTarget == null) tweenTarget = gameObject;
		mWidget = tweenTarget.GetComponent<UIWidget>();
		if (mWidget != null) mDefaultColor = mWidget.color;
	}

	protected virtual void OnEnable()
	{
		if (mInitDone) SetState(isEnabled ? State.Normal : State.Disabled, true);
	}

	protected virtual void OnDisable()
	{
		if (mInitDone && tweenTarget != null) SetState(State.Normal, true);
	}

	protected virtual void OnHover(bool isOver)
	{
		if (!isEnabled) return;
		if (!mInitDone) OnInit();
		if (tweenTarget != null) SetState(isOver ? State.Hover : State.Normal, false);
	}

	protected virtual void OnPress(bool isPressed)
	{
		if (!isEnabled) return;
		if (!mInitDone) OnInit();
		if (tweenTarget != null) SetState(isPressed ? State.Pressed : State.Normal, false);
	}

	protected virtual void OnSelect(bool isSelected)
	{
		if (isEnabled && tweenTarget != null) OnHover(isSelected);
	}

	public virtual void SetState(State state, bool instant)
	{
		if (!mInitDone) OnInit();
		if (mState != state) {
			mState = state;
			UpdateColor(instant);
		}
	}

	public void UpdateColor(bool instant)
	{
		if (mWidget == null) return;
		Color c = mState == State.Hover ? hover : mState == State.Pressed ? pressed : mState == State.Disabled ? disabledColor : mDefaultColor;
		mWidget.color = c;
	}
}

public class UIButton : UIButtonColor
{
	public static UIButton current;

	public string hoverSprite;
	public string pressedSprite;
	public string disabledSprite;
	public List<EventDelegate> onClick = new List<EventDelegate>();

	[SerializeField] bool mIsEnabled = true;
	[NonSerialized] UISprite mSprite;
	[NonSerialized] string mNormalSprite;

	public override bool isEnabled {
		get { return enabled && mIsEnabled; }
		set {
			if (mIsEnabled == value && isEnabled == value) return;
			mIsEnabled = value;
			if (!enabled && value) enabled = true;
			SetState(value ? State.Normal : State.Disabled, false);
		}
	}

	public string normalSprite {
		get { if (!mInitDone) OnInit(); return mNormalSprite; }
		set {
			if (!mInitDone) OnInit();
			mNormalSprite = value;
			if (mState == State.Normal) SetSprite(value);
		}
	}

	protected override void OnInit()
	{
		base.OnInit();
		mSprite = mWidget as UISprite;
		if (mSprite != null) mNormalSprite = mSprite.spriteName;
	}

	protected override void OnEnable()
	{
		if (isEnabled) base.OnEnable();
		else SetState(State.Disabled, true);
	}

	protected virtual void OnClick()
	{
		if (current == null && isEnabled) {
			current = this;
			try { EventDelegate.Execute(onClick); }
			finally { current = null; }
		}
	}

	public override void SetState(State state, bool immediate)
	{
		base.SetState(state, immediate);
		switch (state) {
			case State.Normal: SetSprite(mNormalSprite); break;
			case State.Hover: SetSprite(string.IsNullOrEmpty(hoverSprite) ? mNormalSprite : hoverSprite); break;
			case State.Pressed: SetSprite(pressedSprite); break;
			case State.Disabled: SetSprite(disabledSprite); break;
		}
	}

	void SetSprite(string sp)
	{
		if (mSprite != null && !string.IsNullOrEmpty(sp)) mSprite.spriteName = sp;
	}
}

// Passes the events it receives on to another object.
public class UIForwardEvents : MonoBehaviour
{
	public GameObject target;
	public bool onPress = false;
	public bool onDrag = false;

	void OnPress(bool pressed) { if (onPress && target != null) UICamera.Notify(target, "OnPress", pressed); }
	void OnDrag(Vector2 delta) { if (onDrag && target != null) UICamera.Notify(target, "OnDrag", delta); }
}

public class UIToggle : MonoBehaviour
{
	public static List<UIToggle> list = new List<UIToggle>();
	public static UIToggle current;

	public int group = 0;
	public UIWidget activeSprite;
	public bool startsActive = false;
	public bool optionCanBeNone = false;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[NonSerialized] bool mIsActive = true;
	[NonSerialized] bool mStarted = false;

	// Before Start the value is only remembered; Start applies it and runs onChange.
	public bool value {
		get { return mStarted ? mIsActive : startsActive; }
		set {
			if (!mStarted) startsActive = value;
			else if (group == 0 || value || optionCanBeNone) Set(value);
		}
	}

	void OnEnable() { if (!list.Contains(this)) list.Add(this); }

	void OnDisable() { list.Remove(this); }

	void Start()
	{
		if (mStarted) return;
		mIsActive = !startsActive;
		mStarted = true;
		Set(startsActive);
	}

	void OnClick()
	{
		if (enabled && (group == 0 || !value || optionCanBeNone)) value = !value;
	}

	public void Set(bool state, bool notify = true)
	{
		if (!mStarted) {
			mIsActive = startsActive = state;
		} else {
			if (mIsActive == state) return;
			// turning one on in a group turns the others of that group off
			if (group != 0 && state) {
				foreach (UIToggle t in new List<UIToggle>(list))
					if (t != this && t != null && t.group == group) t.Set(false);
			}
			mIsActive = state;
		}
		if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;
		if (mStarted && notify && current == null) {
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = null; }
		}
	}
}

public class UIInput : MonoBehaviour
{
	public static UIInput current;
	public static UIInput selection;

	public UILabel label;
	public int characterLimit = 0;
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] protected string mValue;
	[NonSerialized] protected string mDefaultText;

	// Shown by the label while the value is empty; the label's own text until set.
	public string defaultText {
		get { if (mDefaultText == null && label != null) mDefaultText = label.text; return mDefaultText ?? ""; }
		set { mDefaultText = value; UpdateLabel(); }
	}

	public string text { get { return value; } set { this.value = value; } }

	public string value {
		get { return mValue ?? ""; }
		set { Set(value, true); }
	}

	public bool isSelected {
		get { return selection == this; }
		set {
			if (value) selection = this;
			else if (selection == this) selection = null;
		}
	}

	void Start()
	{
		if (mDefaultText == null && label != null) mDefaultText = label.text;
		UpdateLabel();
	}

	public void Set(string value, bool notify = true)
	{
		if (value == null) value = "";
		if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit);
		if (mValue == value) return;
		if (mDefaultText == null && label != null) mDefaultText = label.text;
		mValue = value;
		UpdateLabel();
		if (notify && current == null) {
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = null; }
		}
	}

	// Adds text at the end (there is no caret without a keyboard).
	public virtual void Insert(string text) { Set(value + text); }

	// What the return key does: runs onSubmit with current set.
	public void Submit()
	{
		UIInput before = current;
		current = this;
		try { EventDelegate.Execute(onSubmit); }
		finally { current = before; }
	}

	void OnSubmit() { Submit(); }

	void UpdateLabel()
	{
		if (label == null) return;
		string v = value;
		label.text = string.IsNullOrEmpty(v) ? defaultText : v;
	}
}

public class UIProgressBar : MonoBehaviour
{
	public enum FillDirection { LeftToRight, RightToLeft, BottomToTop, TopToBottom }

	public static UIProgressBar current;

	public Transform thumb;
	public int numberOfSteps = 0;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] protected UIWidget mBG;
	[SerializeField] protected UIWidget mFG;
	[SerializeField] protected float mValue = 1f;
	[SerializeField] protected FillDirection mFill = FillDirection.LeftToRight;

	public UIWidget foregroundWidget { get { return mFG; } set { mFG = value; ForceUpdate(); } }
	public UIWidget backgroundWidget { get { return mBG; } set { mBG = value; } }

	public float value {
		get { return numberOfSteps > 1 ? Mathf.Round(mValue * (numberOfSteps - 1)) / (numberOfSteps - 1) : mValue; }
		set { Set(value); }
	}

	public float alpha {
		get { return mFG != null ? mFG.alpha : (mBG != null ? mBG.alpha : 1f); }
		set {
			if (mFG != null) mFG.alpha = value;
			if (mBG != null) mBG.alpha = value;
			UIWidget w = thumb != null ? thumb.GetComponent<UIWidget>() : null;
			if (w != null) w.alpha = value;
		}
	}

	public void Set(float val, bool notify = true)
	{
		val = Mathf.Clamp01(val);
		if (mValue == val) return;
		float before = value;
		mValue = val;
		if (before == value) return;
		ForceUpdate();
		if (notify && current == null) {
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = null; }
		}
	}

	// As NGUI does, the first frame sends onChange once with the value the bar starts at.
	protected virtual void Start() {
		if (current == null) {
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = null; }
		}
		ForceUpdate();
	}

	// Shows the value on the foreground: the fill amount of a filled sprite, else the part of it drawn; moves the thumb.
	public virtual void ForceUpdate()
	{
		float v = value;
		bool horizontal = mFill == FillDirection.LeftToRight || mFill == FillDirection.RightToLeft;
		bool inverted = mFill == FillDirection.RightToLeft || mFill == FillDirection.TopToBottom;
		UIBasicSprite sprite = mFG as UIBasicSprite;
		if (sprite != null && sprite.type == UIBasicSprite.Type.Filled) {
			sprite.fillAmount = v;
			sprite.invert = inverted;
		} else if (mFG != null) {
			if (horizontal) mFG.drawRegion = inverted ? new Vector4(1f - v, 0f, 1f, 1f) : new Vector4(0f, 0f, v, 1f);
			else mFG.drawRegion = inverted ? new Vector4(0f, 1f - v, 1f, 1f) : new Vector4(0f, 0f, 1f, v);
		}
		if (thumb != null && mBG != null) {
			Vector3[] c = mBG.worldCorners;
			Vector3 a = horizontal ? Vector3.Lerp(c[0], c[1], 0.5f) : Vector3.Lerp(c[0], c[3], 0.5f);
			Vector3 b = horizontal ? Vector3.Lerp(c[2], c[3], 0.5f) : Vector3.Lerp(c[1], c[2], 0.5f);
			thumb.position = Vector3.Lerp(a, b, inverted ? 1f - v : v);
		}
	}
}

public class UISlider : UIProgressBar { }

public class UIScrollBar : UISlider
{
	[SerializeField] protected float mSize = 1f;

	public float barSize { get { return mSize; } set { mSize = Mathf.Clamp01(value); } }
}
