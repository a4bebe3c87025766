/// <summary>
/// Arena texts, as locale ids.
/// </summary>
static class ELocaleID
{
	/// <summary>
	/// Fifteen ids run from 2120 through 2134 in declaration order with no gaps. No two constants
	/// may share a value, or one text would show in place of the other.
	/// </summary>
	internal const int ARENA_MAIN_INPUTNAMEDEFTEXT = 2120;
	internal const int FIGHTS_DESCRIPTION_SHORT = 2121;
	internal const int MSG_COST_ATTACK_ARENA = 2122;
	internal const int MSG_COST_ATTACK_ZOMBIE = 2123;
	internal const int WINDOW_TITLE_ORACLE = 2124;
	internal const int ORACLE_MAIN_TEXTLABEL = 2125;
	internal const int ARENA_ORACLE_COST = 2126;
	internal const int NOT_ENOUGH_SHROOMS = 2127;
	internal const int ARENA_MSGBOX_TEXT_BUYMUSH4ORACLE = 2128;
	internal const int WINDOW_TITLE_ORACLE_RESULT = 2129;
	internal const int ORACLE_RESULT_TEXTLABEL = 2130;
	internal const int ORACLE_TEXT4WND = 2131;
	internal const int ZOMBIE_CONTINUE = 2132;
	internal const int ZOMBIE_ZOMBIE_CHANCE = 2133;
	internal const int WINDOW_CHARACTER_LVL = 2134;
}
