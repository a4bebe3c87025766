/// <summary>
/// Анкера для GUI объетов.
/// </summary>

public enum EGUIAnchorVertical {
	/// <summary>
	/// none (0) means no vertical anchor.
	/// </summary>
	none,
	top,	//Объект привязан к верхней границе экрана
	bottom	//Объект привязан к нижней границе экрана
}
