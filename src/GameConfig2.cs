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

    /// <summary>
    /// Reads the server's config reply. "languages" maps a language id to its name and place in
    /// the settings list; "buildings" and "guild_buildings" hold the building cost tables. A key
    /// left out keeps its current value.
    /// </summary>
    internal static void Init(Dictionary<string, object> tbl)
    {
        if (tbl.ContainsKey("languages"))
        {
            Languages.Clear();
            foreach (KeyValuePair<string, object> lang in (Dictionary<string, object>)tbl["languages"])
            {
                Dictionary<string, object> data = (Dictionary<string, object>)lang.Value;
                ServerLocale sloc = new ServerLocale();
                sloc.locale = (string)data["locale"];
                sloc.positionInList = (int)data["position"];
                Languages[int.Parse(lang.Key)] = sloc;
            }
        }
        if (tbl.ContainsKey("debug"))
        {
            IsDebugMode = (bool)tbl["debug"];
        }
        if (tbl.ContainsKey("environment"))
        {
            Game_Environment = (string)tbl["environment"];
        }
        if (tbl.ContainsKey("default_language"))
        {
            default_language = (SystemLanguageShort)System.Enum.Parse(typeof(SystemLanguageShort), (string)tbl["default_language"]);
        }
        if (tbl.ContainsKey("market_min_level"))
        {
            market_min_level = (int)tbl["market_min_level"];
        }
        // The tables fill BuildingTables' shared lookups as they are built.
        if (tbl.ContainsKey("buildings"))
        {
            new BuildingTables((Dictionary<string, object>)tbl["buildings"]);
        }
        if (tbl.ContainsKey("guild_buildings"))
        {
            new BuildingTables((Dictionary<string, object>)tbl["guild_buildings"], true);
        }
    }
}
