namespace AnimationOrTween
{
	/// <summary>
	/// What UI messages or collision events will cause an animation to play.
	/// </summary>

	public enum Trigger
	{
		/// <summary>
		/// Paired True/False values fire only on that state of the event; the plain values fire on
		/// either.
		/// </summary>
		OnClick					= 0,
		OnHover					= 1,
		OnPress					= 2,
		OnHoverTrue				= 3,
		OnHoverFalse			= 4,
		OnPressTrue				= 5,
		OnPressFalse			= 6,
		OnActivate				= 7,
		OnActivateTrue			= 8,
		OnActivateFalse			= 9,
		OnDoubleClick			= 10,
		OnSelect				= 11,
		OnSelectTrue			= 12,
		OnSelectFalse			= 13,
	}
}
