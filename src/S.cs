/// <summary>
/// Fair mini-game texts, as locale ids.
/// </summary>
static class S
{
	/// <summary>
	/// The twelve ids run one after another, 2108 through 2119, so each constant here names a
	/// distinct locale text.
	/// </summary>
	internal const int POPUP_TITLE_FAIR_MG = 2108;
	internal const int POPUP_CAPTION_FAIR_MG = 2109;
	internal const int POPUP_TEXT_FAIR_MG = 2110;
	internal const int NOT_ENOUGH_MONEY = 2111;
	internal const int POPUP_CAPTION_ERROR = 2112;
	internal const int FAIR_MG_OUT_OF_ARROWS = 2113;
	internal const int DONE = 2114;
	internal const int POPUP_CAPTION_FAIR_MG_GAME_OVER = 2115;
	/// <summary>
	/// DONE and POPUP_CAPTION_DONE are separate ids, 2114 and 2116, so the two may hold different
	/// texts.
	/// </summary>
	internal const int POPUP_CAPTION_DONE = 2116;
	internal const int FAIR_MG_GAME_OVER_NO_WIN = 2117;
	internal const int FAIR_MG_NOT_OPENED_TEXT = 2118;
	internal const int FAIR_MG_NOT_OPENED_CAPTION = 2119;
}
