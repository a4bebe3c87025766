namespace AnimationOrTween
{
	/// <summary>
	/// Направление проигрывания с конца или с начала сцены
	/// </summary>
	public enum Direction
	{
		/// <summary>
		/// The sign of the value gives the direction, and 0 toggles.
		/// </summary>
		Reverse = -1,
		Toggle = 0,
		Forward = 1
	}

	public enum DisableCondition
	{
		/// <summary>
		/// Uses the same sign convention as Direction.
		/// </summary>
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1
	}

	public enum EnableCondition
	{
		/// <summary>
		/// DoNothing is 0, the default.
		/// </summary>
		DoNothing = 0,
		EnableThenPlay = 1,
	}

	/// <summary>
	/// Статус проигрывания
	/// </summary>
	public enum Trigger
	{
		/// <summary>
		/// Each True or False entry fires only on that state of its base event.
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
		OnActivateFalse
	}
}
