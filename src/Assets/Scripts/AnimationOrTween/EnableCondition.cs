namespace AnimationOrTween
{
	/// <summary>
	/// For use with tweening.
	/// </summary>

	public enum EnableCondition
	{
		/// <summary>
		/// DoNothing is zero, the default for an unassigned field.
		/// </summary>
		DoNothing = 0,
		EnableThenPlay = 1,
	}
}
