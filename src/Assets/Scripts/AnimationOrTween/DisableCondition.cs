namespace AnimationOrTween
{
	/// <summary>
	/// For use with tweening.
	/// </summary>

	public enum DisableCondition
	{
		DisableAfterReverse = -1,
		/// <summary>
		/// DoNotDisable is zero, the default for an unassigned field.
		/// </summary>
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}
}
