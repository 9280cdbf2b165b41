namespace AnimationOrTween
{
	/// <summary>
	/// Defines when the play should occur.
	/// </summary>

	public enum Trigger
	{
		/// <summary>
		/// Values count up from zero, so inserting a member shifts every later one.
		/// </summary>
		OnClick,
		OnHover,
		OnPress,
		OnHoverTrue,
		OnHoverFalse,
		OnPressTrue,
		OnPressFalse,
		OnActivate,
		OnActivateTrue,
		OnActivateFalse,
		OnDoubleClick,
		OnSelect,
		OnSelectTrue,
		OnSelectFalse,
	}
}
