namespace AnimationOrTween
{
	/// <summary>
	/// For use with tweening.
	/// </summary>

	public enum Direction
	{
		/// <summary>
		/// Toggle is zero, so an unassigned Direction field means Toggle.
		/// </summary>
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}
}
