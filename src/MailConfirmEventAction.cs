/// <summary>
/// When the table's "event" has kind 29 (compared as text), reads "time_left" as seconds from now
/// and turns it into a local date as dd.MM.yyyy; for example, 86400 gives tomorrow's date, and a
/// missing value gives an empty string. It then starts World's ProcessGameEvent coroutine with a
/// MAIL_REQUIRED_CONFIRM GameEvent carrying that date. The handler e, when given, is invoked with
/// null arguments in every case, after any coroutine start, so callers continue whether or not the
/// event applied.
/// </summary>
class MailConfirmEventAction : Action
{
    private System.Collections.Generic.Dictionary<string, object> m_table;

    internal MailConfirmEventAction(System.Collections.Generic.Dictionary<string, object> ht_table, System.EventHandler e)
    {
        if (ht_table != null && ht_table.ContainsKey("event"))
        {

            System.Collections.Generic.Dictionary<string, object> eventht = (System.Collections.Generic.Dictionary<string, object>)ht_table["event"];

            if (eventht.ContainsKey("kind") && eventht["kind"].ToString() == "29")
            {
                string endDateInResp = string.Empty;

                if (eventht.ContainsKey("time_left"))
                {
                    int days = (int)eventht["time_left"];

                    System.TimeSpan temp = new System.TimeSpan(0, 0, days);
                    System.DateTime date = System.DateTime.Now + temp;
                    endDateInResp = date.ToString("dd.MM.yyyy");
                }

                GameEvent wrapData = new GameEvent();
                wrapData.Data.Add("time_left", endDateInResp);
                wrapData.Kind = EKind.MAIL_REQUIRED_CONFIRM;
                // The coroutine is started by name, so renaming ProcessGameEvent breaks this call without
                // a compile error.
                World.Instance.StartCoroutine("ProcessGameEvent", wrapData);
            }
        }
        if (e != null)
        {
            e.Invoke(null, null);
        }

    }
}
