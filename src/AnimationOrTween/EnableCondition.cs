namespace AnimationOrTween
{
	/// <summary>
	/// The behavior of the animation when game objects are enabled.
	/// </summary>

	public enum EnableCondition
	{
		DoNothing,
		EnableThenPlay,
		IgnoreDisabledState,
	}
}
