using System.Collections.Generic;

class GameConfig2
{
    /// <summary>
    /// Global settings: the default language is ru and the market opens at level 1.
    /// </summary>
    public static Dictionary<int, ServerLocale> Languages = new Dictionary<int, ServerLocale>();
    public static bool IsDebugMode = false;
    public static string Game_Environment = string.Empty;
    public static SystemLanguageShort default_language = SystemLanguageShort.ru;
    public static int market_min_level = 1;
}
