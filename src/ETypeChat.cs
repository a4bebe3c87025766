/// <summary>
/// The type of chat: HERO_ROOM, MESSAGES or FEEDBACK
/// </summary>

public enum ETypeChat {
	/// <summary>
	/// invalid is 0, meaning no chat type is assigned.
	/// </summary>
	invalid,		// not assigned
	room,			// hero_room
	messages,		// messages
	feedback		// reports
}
