partial class NewsData
{
    private string title;
    private int kind;
    private string short_description;
    private string long_description;
    private string icon;
    private System.Collections.ArrayList buttons;
    private bool m_fromInfBoard;
    private bool shown;
    /// <summary>
    /// Fields keep their defaults (empty strings, kind -1) when keys are missing. Parsing may show
    /// the dialog straight away.
    /// </summary>
    internal NewsData(System.Collections.Generic.Dictionary<string, object> dic)
    {
        title = string.Empty;
        kind = -1;
        short_description = string.Empty;
        long_description = string.Empty;
        icon = string.Empty;
        ParseJSON(dic);
    }
    /// <summary>
    /// Only this constructor sets m_fromInfBoard, which decides whether the dialog can be closed.
    /// </summary>
    internal NewsData(System.Collections.Generic.Dictionary<string, object> dic, bool _fromInfBoard)
    {
        title = string.Empty;
        kind = -1;
        short_description = string.Empty;
        long_description = string.Empty;
        icon = string.Empty;
        this.m_fromInfBoard = _fromInfBoard;
        ParseJSON(dic);
    }
    private void ParseJSON(System.Collections.Generic.Dictionary<string, object> dic)
    {
        // A null table or one without "news" shows nothing and keeps the defaults.
        if (dic == null)
        {
            return;
        }
        if (!dic.ContainsKey("news"))
        {
            return;
        }

        System.Collections.Generic.Dictionary<string, object> news_dic = (System.Collections.Generic.Dictionary<string, object>)dic["news"];

        if (news_dic.ContainsKey("kind"))
        {
            // Direct casts throw if the values are not exactly int or string.
            kind = (int)news_dic["kind"];
        }

        if (news_dic.ContainsKey("title"))
        {
            title = (string)news_dic["title"];
        }

        if (news_dic.ContainsKey("short_description"))
        {
            short_description = (string)news_dic["short_description"];
        }

        if (news_dic.ContainsKey("long_description"))
        {
            long_description = (string)news_dic["long_description"];
        }

        if (news_dic.ContainsKey("icon"))
        {
            icon = (string)news_dic["icon"];
        }

        // Tokens are replaced only in long_description, after all fields are read. Every key of
        // the news table can serve as a token.
        ReplaceTokens(ref long_description, news_dic);

        if (news_dic.ContainsKey("buttons"))
        {
            buttons = new System.Collections.ArrayList();
            // Comma-separated EButton names, matched ignoring case. A name Enum.Parse rejects
            // throws, the exception is swallowed, and the entry is dropped, so "ok,foo" yields
            // only Ok.
            string[] split = ((string)news_dic["buttons"]).Split(',');
            string button_str = string.Empty;
            foreach (string item in split)
            {
                button_str = item;
                EButton button_enum = EButton.invalid;

                try
                {
                    button_enum = (EButton)System.Enum.Parse(typeof(EButton), button_str, true);
                }
                catch { }

                if (button_enum != EButton.invalid)
                {
                    buttons.Add(button_enum);
                }
            }
        }

        if (CheckValid())
        {
            Init();
        }
    }
    /// <summary>
    /// Each "&amp;key" in text is replaced by that key's value. Text without '&amp;' is returned
    /// untouched.
    /// </summary>
    internal static void ReplaceTokens(ref string text, System.Collections.Generic.Dictionary<string, object> dic)
    {
        if (!text.Contains("&"))
        {
            return;
        }
        foreach (System.Collections.Generic.KeyValuePair<string, object> item in dic)
        {
            if (text.Contains("&" + item.Key))
            {

                // Only a boxed int is read as a Unix timestamp. Any other value type, including
                // other numeric types, is inserted through ToString.
                if (item.Value.GetType() == typeof(int))
                {
                    uint param_uint = 0;
                    try
                    {
                        param_uint = (uint)(int)item.Value;
                    }
                    catch (System.Exception err)
                    {
                        if (World.UseDebugLog)
                        {
                            UnityEngine.Debug.LogError("ERROR : " + err.Message);
                        }
                    }
                    System.DateTime date = Utility.GetDateTimeFromUnixTime(param_uint);
                    // In this pattern '/' is a custom format specifier, so it becomes the current
                    // culture's date separator.
                    string str_date = string.Format("{0:dd/MM/yyyy HH:mm}", date);
                    // Replace swaps every occurrence of the token, not only the first.
                    text = text.Replace("&" + item.Key, str_date);
                    continue;
                }
                text = text.Replace("&" + item.Key, item.Value.ToString());
            }
        }
    }
    /// <summary>
    /// A news item needs its kind to be shown.
    /// </summary>
    private bool CheckValid()
    {
        return kind != -1;
    }
    internal bool IsShown()
    {
        return shown;
    }
    /// <summary>
    /// Shows the news once; the news coroutine calls it when the game is ready for it.
    /// </summary>
    internal void Show()
    {
        if (!shown && CheckValid())
        {
            Init();
        }
    }
    private void Init()
    {
        shown = true;
        WrapWndParams temp = new WrapWndParams();
        temp.Message = Locale.GetText(1087);
        temp.Caption = title + "\n\n " + long_description;
        temp.IconName = icon;
        temp.sound = EDialogSound.ui_message;
        // Closable only when built from the info board. The dialog always blocks.
        temp.Closable = this.m_fromInfBoard;
        temp.Blocking = true;

        if (buttons != null && buttons.Count > 0)
        {
            // In coming-soon mode the server's buttons are replaced by a single Ok. This happens
            // only when at least one button was parsed.
            if (World.Instance.Character.InTutorial)
            {
                buttons = new System.Collections.ArrayList() { EButton.Ok };
            }
            temp.Buttons = buttons;
        }

        Dlg.ShowDialogWindowNGUI(temp);
    }
}
/// <summary>
/// All tables are static and shared. Constructors fill them as a side effect, and each later load
/// overwrites entries per building.
/// </summary>
class BuildingTables
{
    private static System.Collections.Generic.Dictionary<EBuildings, int> maxLvls;
    private static System.Collections.Generic.Dictionary<EBuildings, int> minLvls;
    private static System.Collections.Generic.Dictionary<EBuildings, string[]> linesOfCost;
    private static System.Collections.Generic.Dictionary<EBuildings, System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<string, string>>> linesTable;
    internal BuildingTables(System.Collections.Generic.Dictionary<string, object> tbls, bool isGuilds)
    {
        string key = string.Empty;

        // Covers enum values 25 to 27 inclusive. The bool argument only selects this overload.
        for (int j = 25; j <= 27; j++)
        {
            key = ((EBuildings)j).ToString();

            if (tbls.ContainsKey(key))
            {
                this.LoadTable(j, tbls, key);
                continue;
            }

            if (!tbls.ContainsKey(key))
            {
                continue;
            }

            System.Collections.Generic.Dictionary<string, object> hashtable = (System.Collections.Generic.Dictionary<string, object>)tbls[key];

            if (hashtable.ContainsKey("min_level"))
            {
                minLvls[(EBuildings)j] = (int)hashtable["min_level"];
            }
        }
    }
    internal BuildingTables(System.Collections.Generic.Dictionary<string, object> tbls)
    {
        string key = string.Empty;

        // Covers values 12 to 20. Both treasury halves are skipped at the top level and loaded
        // only from inside the treasury table.
        for (int i = 12; i < 21; i++)
        {
            key = ((EBuildings)i).ToString();

            if (key == EBuildings.gold_treasury.ToString())
            {
                continue;
            }

            if (key == EBuildings.shrooms_treasury.ToString())
            {
                continue;
            }

            if (tbls.ContainsKey(key))
            {
                if (key == EBuildings.treasury.ToString())
                {
                    System.Collections.Generic.Dictionary<string, object> hashtable = (System.Collections.Generic.Dictionary<string, object>)tbls[key];
                    if (hashtable.ContainsKey(EBuildings.shrooms_treasury.ToString()))
                    {
                        int temp_i = i;
                        // The fixed 20 and 19 must stay the enum values of shrooms_treasury and
                        // gold_treasury, because LoadTable looks up the key by the name of
                        // (EBuildings)i. i is restored afterwards so the loop continues.
                        i = 20;
                        key = ((EBuildings)i).ToString();
                        this.LoadTable(i, hashtable, key);
                        i = temp_i;
                        key = ((EBuildings)i).ToString();
                    }
                    if (hashtable.ContainsKey(EBuildings.gold_treasury.ToString()))
                    {
                        int temp_i = i;
                        i = 19;
                        key = ((EBuildings)i).ToString();
                        this.LoadTable(i, hashtable, key);
                        i = temp_i;
                        key = ((EBuildings)i).ToString();
                    }
                }
                else
                {
                    this.LoadTable(i, tbls, key);
                }
                continue;
            }

            if (!tbls.ContainsKey(key))
            {
                continue;
            }

            System.Collections.Generic.Dictionary<string, object> hash_table = (System.Collections.Generic.Dictionary<string, object>)tbls[key];

            if (hash_table.ContainsKey("min_level"))
            {
                minLvls[(EBuildings)i] = (int)hash_table["min_level"];
            }
        }
    }
    static BuildingTables()
    {
        maxLvls = new System.Collections.Generic.Dictionary<EBuildings, int>();
        minLvls = new System.Collections.Generic.Dictionary<EBuildings, int>();
        linesOfCost = new System.Collections.Generic.Dictionary<EBuildings, string[]>();
        linesTable = new System.Collections.Generic.Dictionary<EBuildings, System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<string, string>>>();
    }
    internal static System.Collections.Generic.Dictionary<string, string> GetLevelData(EBuildings bld, int lvl)
    {
        if (linesTable.ContainsKey(bld))
        {
            // An unknown building returns null, but an unknown level throws.
            return linesTable[bld][lvl];
        }
        return null;
    }
    internal static string[] GetLinesData(EBuildings bld)
    {
        if (linesOfCost.ContainsKey(bld))
        {
            return linesOfCost[bld];
        }

        return null;
    }
    internal static int GetMinLevel(EBuildings bld)
    {
        if (minLvls.ContainsKey(bld))
        {
            return minLvls[bld];
        }

        // A building with no min_level reports 0.
        return 0;
    }
    internal static int GetMaxLevel(EBuildings bld)
    {
        if (maxLvls.ContainsKey(bld))
        {
            return maxLvls[bld];
        }

        return 0;
    }
    /// <summary>
    /// A string value is a cost table parsed by ServerTbl. Any other value is treated as a
    /// dictionary, and only its min_level is read.
    /// </summary>
    private void LoadTable(int idx, System.Collections.Generic.Dictionary<string, object> tbls, string key)
    {
        ServerTbl serv_tbl = ServerTbl.Create((EBuildings)idx);
        if (tbls[key].GetType() == typeof(string))
        {
            linesTable[(EBuildings)idx] = serv_tbl.Init((string)tbls[key]);

            // The cost lines from the first load are kept. Level data and max level are replaced
            // on every load.
            if (!linesOfCost.ContainsKey((EBuildings)idx))
            {
                linesOfCost.Add((EBuildings)idx, serv_tbl.GetLinesData());
            }

            if (!maxLvls.ContainsKey((EBuildings)idx))
            {
                maxLvls.Add((EBuildings)idx, serv_tbl.GetMaxLvl());
            }
            else
            {
                maxLvls[(EBuildings)idx] = serv_tbl.GetMaxLvl();
            }
        }
        else
        {
            System.Collections.Generic.Dictionary<string, object> hashtable = (System.Collections.Generic.Dictionary<string, object>)tbls[key];
            if (hashtable.ContainsKey("min_level"))
            {
                minLvls[(EBuildings)idx] = (int)hashtable["min_level"];
            }
        }
    }
}
class LinkKeyComparer : System.Collections.Generic.IComparer<LinkGroupKey>
{
    public int Compare(LinkGroupKey a, LinkGroupKey b)
    {
        // Returns 0 when neither key is greater than the other.
        int res = 0;
        if (a > b)
        {
            res = 1;
        }

        if (a < b)
        {
            res = -1;
        }
        return res;
    }
}
class MailConfirmEventAction : Action
{
    private System.Collections.Generic.Dictionary<string, object> m_table;

    internal MailConfirmEventAction(System.Collections.Generic.Dictionary<string, object> ht_table, System.EventHandler e)
    {
        if (ht_table != null && ht_table.ContainsKey("event"))
        {

            System.Collections.Generic.Dictionary<string, object> eventht = (System.Collections.Generic.Dictionary<string, object>)ht_table["event"];

            // Compared through ToString, so a kind of int 29 or string "29" both match.
            if (eventht.ContainsKey("kind") && eventht["kind"].ToString() == "29")
            {
                GameEvent mailData = new GameEvent();

                mailData.Kind = EKind.MAIL_REQUIRED_CONFIRM;

                string endDateInResp = string.Empty;

                if (eventht.ContainsKey("time_left"))
                {
                    int days = (int)eventht["time_left"];

                    // time_left is the seconds argument of TimeSpan, so 86400 moves the date
                    // forward by one day. It is added to local time.
                    System.TimeSpan temp = new System.TimeSpan(0, 0, days);
                    System.DateTime date = System.DateTime.Now + temp;
                    endDateInResp = date.ToString("dd.MM.yyyy");
                }

                GameEvent wrapData = new GameEvent();
                // An empty string is passed when time_left is absent.
                wrapData.Data.Add("time_left", endDateInResp);
                wrapData.Kind = EKind.MAIL_REQUIRED_CONFIRM;
                // The coroutine is started by name, so renaming ProcessGameEvent breaks this call without
                // a compile error.
                World.Instance.StartCoroutine("ProcessGameEvent", wrapData);
            }
        }
        // The callback runs whether or not an event was handled.
        if (e != null)
        {
            e.Invoke(null, null);
        }

    }
}
class PathNode
{
    internal UnityEngine.Vector3 pos;
    internal UnityEngine.Vector3 Origin;
    internal UnityEngine.Vector3 Target;
    internal string name;
    public PathNode()
    {
    }
}
