/// <summary>
/// Интерактивные игры гильдий
/// </summary>
public enum EQuestGame {
	
	invalid			=		0,//EMT_INVALID
	none			=		1,//EMT_NONE
    jigsaw_swap     =		2024,//EMT_JIGSAW_SWAP
    jigsaw_shuffle  =		2025,//EMT_JIGSAW_SHUFFLE
    hidden_object   =		2026,//EMT_HIDDEN_OBJECT
    /// <summary>
    /// memory shares value 2026 with hidden_object, so a switch cannot tell them apart.
    /// </summary>
    memory          =		EQuestGame.hidden_object,//EMT_MEMORY
}

public enum EQuestGameReward {

	invalid	= 0,
	/// <summary>
	/// The ids are not in order; time is 2070.
	/// </summary>
	time	= 2070,
	gold	= 2041,
	shrooms	= 2042,
	tokens	= 2043

}
