using UnityEngine;

class LanguageHandler
{
	/// <summary>
	/// The device language when the game has texts for it, English otherwise.
	/// </summary>
	internal static SystemLanguage GetSupportedLanguage(SystemLanguage language)
	{
		if (Locale.GetSupportedLocale().ContainsKey((int)language))
		{
			return language;
		}
		return SystemLanguage.English;
	}
}
