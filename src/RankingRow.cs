/*
 * Turns one server ranking row into display strings, starting from defaults and overwriting each
 * field whose key is present. Integer values are unboxed directly, so position, points, reward and
 * user_id must be boxed ints; money2 accepts any type through ToString.
 */
using System.Collections.Generic;

internal class RankingRow
{
    internal int UserId;
    internal string position;
    internal string UserName;
    internal string Points;
    internal string Reward;
    internal string Item;
    internal string Money2;

    internal RankingRow(Dictionary<string, object> row)
    {
        this.position = string.Empty;
        this.UserName = string.Empty;
        // The defaults are an empty position and name, points "0", reward and item "-", an empty
        // money2 and a user id of 0.
        this.Points = "0";
        this.Reward = "-";
        this.Item = "-";
        this.Money2 = string.Empty;
        if (row.ContainsKey("position"))
        {
            // A boxed 3 becomes "3"; a long or string value here throws InvalidCastException.
            this.position = ((int)row["position"]).ToString();
        }
        if (row.ContainsKey("points"))
        {
            this.Points = ((int)row["points"]).ToString();
        }
        if (row.ContainsKey("user_name"))
        {
            this.UserName = (string)row["user_name"];
        }
        if (row.ContainsKey("reward"))
        {
            this.Reward = ((int)row["reward"]).ToString();
        }
        if (row.ContainsKey("user_item"))
        {
            this.Item = (string)row["user_item"];
        }
        if (row.ContainsKey("money2"))
        {
            this.Money2 = row["money2"].ToString();
        }
        if (row.ContainsKey("user_id"))
        {
            this.UserId = (int)row["user_id"];
        }
    }
}
