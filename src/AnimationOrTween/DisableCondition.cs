namespace AnimationOrTween
{
	/// <summary>
	/// Determines how the animation behaves when its parent game object changes its active state.
	/// </summary>

	public enum DisableCondition
	{
		/// <summary>
		/// Sign matches Direction: disable after the reverse or forward run finishes, or never when
		/// zero.
		/// </summary>
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}
}
