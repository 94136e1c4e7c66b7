using AnimationOrTween;

namespace AnimationOrTween
{
	/// <summary>
	/// What to do with animations when the Played On Hover state gets set to 'false'.
	/// </summary>

	[DoNotObfuscateNGUI]
	public enum EnableCondition
	{
		DoNothing,
		EnableThenPlay,
		IgnoreDisabledState,
	}

	/// <summary>
	/// What to do with the collider after animations finish playing.
	/// </summary>

	[DoNotObfuscateNGUI]
	public enum DisableCondition
	{
		/// <summary>
		/// The sign matches Direction: -1 follows reverse play, 1 follows forward play.
		/// </summary>
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}

	/// <summary>
	/// When to trigger the animations.
	/// </summary>

	[DoNotObfuscateNGUI]
	public enum Trigger
	{
		OnClick,
		OnHover,
		OnPress,
		OnHoverTrue,
		OnHoverFalse,
		OnPressTrue,
		OnPressFalse,
		/// <summary>
		/// Fired through UIButtonActivate instead of an input event.
		/// </summary>
		OnActivate,   // Activated via UIButtonActivate
		OnActivateTrue,
		OnActivateFalse,
		OnDoubleClick,
		OnSelect,
		OnSelectTrue,
		OnSelectFalse,
	}

	/// <summary>
	/// What direction to animate the animation in.
	/// </summary>

	[DoNotObfuscateNGUI]
	public enum Direction
	{
		/// <summary>
		/// Sign gives the play direction; Toggle 0 flips the current one.
		/// </summary>
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}
}
