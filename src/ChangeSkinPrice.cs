/// <summary>
/// Reads the skin-change price from a config object whose price dictionary may hold money1, money2
/// and money3. cost_ has two slots: money1 goes to index 0, and money2 plus money3 are summed into
/// index 1. A missing money key leaves 0, but a missing price key throws.
/// </summary>
internal class ChangeSkinPrice : PriceBase
{
    internal override ConfigKey Price
    {
        get
        {
            return ConfigKey.change_skin_price;
        }
    }

    public int[] cost_;

    internal ChangeSkinPrice(object o)
        : base()
    {
        this.cost_ = new int[2];
        System.Collections.Generic.Dictionary<string, object> dictionary = (System.Collections.Generic.Dictionary<string, object>)o;
        System.Collections.Generic.Dictionary<string, object> dictionary2 = (System.Collections.Generic.Dictionary<string, object>)dictionary["price"];
        if (dictionary2.ContainsKey("money1"))
        {
            this.cost_[0] = GetValue(dictionary2["money1"]);
        }

        if (dictionary2.ContainsKey("money2"))
        {
            this.cost_[1] = GetValue(dictionary2["money2"]);
        }

        if (dictionary2.ContainsKey("money3"))
        {
            this.cost_[1] += GetValue(dictionary2["money3"]);
        }
    }
}
