/// <summary>
/// Returns short staing for device currently used language 
/// </summary>

public enum SystemLanguageShort
{
	/// <summary>
	/// Some entries are short codes such as en, fr, ru and ua.
	/// </summary>
	Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, cn, Czech, Danish, Dutch, en, Estonian, Faroese, Finnish, fr, de, Greek,
	/// <summary>
	/// Hugarian aliases Hungarian, so the implicit values after it carry on from Hungarian's value.
	/// </summary>
	Hebrew, Hungarian, Hugarian = Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, pl, pt, Romanian, ru, SerboCroatian, Slovak, Slovenian, sp, Swedish, Thai, Turkish, ua, Vietnamese,
	Unknown
}
