/// <summary>
/// Анкера для GUI объетов.
/// </summary>

public enum EGUIAnchorHirizontal {
	/// <summary>
	/// none (0) means no horizontal anchor.
	/// </summary>
	none,
	left,	//Объект привязан к левой границе экрана
	right	//Объект привязан к правой границе экрана
}
