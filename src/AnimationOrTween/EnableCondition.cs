namespace AnimationOrTween
{
	/// <summary>
	/// What to do when an animation is triggered.
	/// </summary>

	public enum EnableCondition
	{
		/// <summary>
		/// Whether a disabled target is enabled, or its state ignored, before playing.
		/// </summary>
		DoNothing = 0,
		EnableThenPlay = 1,
		IgnoreDisabledState = 2,
	}
}
