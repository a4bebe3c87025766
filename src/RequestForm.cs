/// <summary>
/// Keeps request parameters in two places: a WWWForm for posting, and a string dictionary for the
/// query string and the other views. The string AddParam stores only the first value for a key in
/// the dictionary but adds every call to the WWWForm. The int AddParam does nothing when the key is
/// already in the dictionary. BuildQuery joins the dictionary as key=value pairs separated by
/// &amp;, so an empty form gives just ?.
/// </summary>
internal class RequestForm
{
    private UnityEngine.WWWForm wwwForm;

    private System.Collections.Generic.Dictionary<string, string> dataParams;

    public RequestForm()
        : base()
    {
        this.wwwForm = new UnityEngine.WWWForm();
        this.dataParams = new System.Collections.Generic.Dictionary<string, string>();
    }

    internal bool HasParam(string str)
    {
        return this.dataParams.ContainsKey(str);
    }

    internal void AddParam(string Key, string Val)
    {
        if (!this.dataParams.ContainsKey(Key))
        {
            this.dataParams.Add(Key, Val);
        }

        this.wwwForm.AddField(Key, Val);
    }

    internal string BuildQuery()
    {
        string str = "?";
        int num = 0;
        foreach (System.Collections.Generic.KeyValuePair<string, string> current in this.dataParams)
        {
            str = str + current.Key + "=" + current.Value;
            if (num != this.dataParams.Count - 1)
            {
                str += "&";
            }

            num++;
        }

        return str;
    }

    internal System.Collections.Generic.Dictionary<string, string> GetDataParamsWeb()
    {
        // Returns the live dictionary, so changes made by the caller show up in later queries.
        return this.dataParams;
    }

    internal System.Collections.Specialized.NameValueCollection GetDataParams()
    {
        System.Collections.Specialized.NameValueCollection nameValueCollection = new System.Collections.Specialized.NameValueCollection();
        foreach (System.Collections.Generic.KeyValuePair<string, string> current in this.dataParams)
        {
            nameValueCollection.Add(current.Key, current.Value);
        }

        return nameValueCollection;
    }

    internal void AddParam(string Key, int Val)
    {
        if (!this.dataParams.ContainsKey(Key))
        {
            this.dataParams.Add(Key, Val.ToString());
            this.wwwForm.AddField(Key, Val);
        }
    }

    internal UnityEngine.WWWForm GetWWWForm()
    {
        return this.wwwForm;
    }
}
