/// <summary>
/// Locale ids of the connection problem texts. ServerHandler shows English text where the locale
/// has none.
/// </summary>
static class eLocaleATOM
{
	internal const int CONNECT_PROBLEMS_CAPTION = 2167;

	internal const int CONNECT_PROBLEMS_TEXT = 2168;
}
