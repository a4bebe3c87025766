partial class NewsData
{
    private string title;
    private int kind;
    private string short_description;
    private string long_description;
    private string icon;
    private System.Collections.ArrayList buttons;
    /// <summary>
    /// Set only by the two-argument constructor; Init makes the dialog closable only when this is
    /// true.
    /// </summary>
    private bool m_fromInfBoard;
    /// <summary>
    /// Set by Init; once it is true, Show does nothing, including after ParseJSON has already shown
    /// a valid item.
    /// </summary>
    private bool shown;
    /// <summary>
    /// Kind -1 marks the item invalid until parsed; a valid item is shown right away from within
    /// ParseJSON.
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
    internal NewsData(System.Collections.Generic.Dictionary<string, object> dic, bool _fromInfBoard)
    {
        title = string.Empty;
        kind = -1;
        short_description = string.Empty;
        long_description = string.Empty;
        icon = string.Empty;
        // Set before ParseJSON, because parsing may call Init, which reads it for Closable.
        this.m_fromInfBoard = _fromInfBoard;
        ParseJSON(dic);
    }
    private void ParseJSON(System.Collections.Generic.Dictionary<string, object> dic)
    {
        if (dic == null)
        {
            return;
        }
        // Without a "news" table, all fields keep their defaults and nothing is shown.
        if (!dic.ContainsKey("news"))
        {
            return;
        }

        System.Collections.Generic.Dictionary<string, object> news_dic = (System.Collections.Generic.Dictionary<string, object>)dic["news"];

        if (news_dic.ContainsKey("kind"))
        {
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

        // Only the long description gets its tokens replaced, taking values from this same news
        // table, so a key such as "icon" could also fill "&icon".
        ReplaceTokens(ref long_description, news_dic);

        if (news_dic.ContainsKey("buttons"))
        {
            buttons = new System.Collections.ArrayList();
            // Button names are comma-separated and parsed case-insensitively; names that fail to
            // parse, and "invalid" itself, are dropped.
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

        // Kind was present, so the dialog opens now, during construction.
        if (CheckValid())
        {
            Init();
        }
    }
    internal static void ReplaceTokens(ref string text, System.Collections.Generic.Dictionary<string, object> dic)
    {
        // Text with no '&' is returned untouched without scanning the table.
        if (!text.Contains("&"))
        {
            return;
        }
        foreach (System.Collections.Generic.KeyValuePair<string, object> item in dic)
        {
            // Each key found as "&key" is replaced everywhere; for example, key prize with value
            // "a sword" turns "Win &prize" into "Win a sword".
            if (text.Contains("&" + item.Key))
            {

                // Boxed int values are taken as Unix times and written as a day/month/year
                // hour:minute date; all other values use ToString.
                if (item.Value.GetType() == typeof(int))
                {
                    uint param_uint = 0;
                    try
                    {
                        param_uint = (uint)(int)item.Value;
                    }
                    catch (System.Exception err)
                    {
                        // When the conversion fails, the error is only logged, and only if debug
                        // logging is on, and time 0 is used.
                        if (World.UseDebugLog)
                        {
                            UnityEngine.Debug.LogError("ERROR : " + err.Message);
                        }
                    }
                    System.DateTime date = Utility.GetDateTimeFromUnixTime(param_uint);
                    // The / in this format is the current culture's date separator.
                    string str_date = string.Format("{0:dd/MM/yyyy HH:mm}", date);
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
        // Marked first so that a later Show call cannot open the same news again.
        shown = true;
        WrapWndParams temp = new WrapWndParams();
        // Locale text 1087 is the message; the caption carries the title and the long description.
        temp.Message = Locale.GetText(1087);
        temp.Caption = title + "\n\n " + long_description;
        temp.IconName = icon;
        temp.sound = EDialogSound.ui_message;
        temp.Closable = this.m_fromInfBoard;
        temp.Blocking = true;

        // Buttons are set only when at least one name parsed.
        if (buttons != null && buttons.Count > 0)
        {
            if (World.Instance.Character.InTutorial)
            {
                // In the tutorial only Ok is offered, and the field keeps this reduced list.
                buttons = new System.Collections.ArrayList() { EButton.Ok };
            }
            temp.Buttons = buttons;
        }

        Dlg.ShowDialogWindowNGUI(temp);
    }
}
