namespace AnimationOrTween
{
	/// <summary>
	/// Whether the game object will be disabled when the tween finishes playing in a certain direction (or not finishing at all).
	/// </summary>

	public enum DisableCondition
	{
		/// <summary>
		/// Sign matches Direction: the object is disabled after finishing in that direction.
		/// </summary>
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}
}
