/// <summary>
/// Login and hero window texts, as locale ids, reached through Locale.I.
/// </summary>
class LocaleKeys
{
	internal readonly int main_Notice = 2153;
	internal readonly int main_LoginDeleted = 2154;
	internal readonly int main_AccountNotFound = 2155;
	internal readonly int main_GENERAL_ERROR = 2156;
	internal readonly int pproj_123_CharacterCreation = 2157;
	internal readonly int pproj_125_Skins = 2158;
	internal readonly int popalert_ChangeSkin_description = 2159;
	internal readonly int activity_WriteCode = 2160;
}
