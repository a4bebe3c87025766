/// <summary>
/// Texts called by name (login, hero and market windows), as locale ids, reached through Locale.I.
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
	internal readonly int market_cost = 2161;
	internal readonly int market_time_title_item_for_remove = 2162;
	internal readonly int market_lock_on_sale = 2163;
	internal readonly int market_average_cost_title = 2164;
	internal readonly int market_average_avaliable_to_sell_for_this_currency = 2165;
	internal readonly int sell_item_common_average_title = 2166;
}
