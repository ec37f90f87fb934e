namespace AnimationOrTween
{
	/// <summary>
	/// Animation direction in relation to the current state.
	/// </summary>

	public enum Direction
	{
		/// <summary>
		/// Sign gives playback direction; Toggle flips the current one.
		/// </summary>
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}
}
