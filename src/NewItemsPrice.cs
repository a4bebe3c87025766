/*
 * Reads the price of new shop items from a config object's price dictionary into two slots. money1
 * goes to index 0, and money2 plus money3 are summed into index 1. Absent money keys leave 0, but
 * a missing price key throws.
 */
using System.Collections.Generic;

internal class NewItemsPrice : PriceBase
{
    internal override ConfigKey Price
    {
        get
        {
            return ConfigKey.shop_new_items_price;
        }
    }

    public int[] cost_new_items;

    internal NewItemsPrice(object o)
        : base()
    {
        this.cost_new_items = new int[2];
        Dictionary<string, object> dictionary = (Dictionary<string, object>)o;
        Dictionary<string, object> dictionary2 = (Dictionary<string, object>)dictionary["price"];
        if (dictionary2.ContainsKey("money1"))
        {
            this.cost_new_items[0] = GetValue(dictionary2["money1"]);
        }

        if (dictionary2.ContainsKey("money2"))
        {
            this.cost_new_items[1] = GetValue(dictionary2["money2"]);
        }

        if (dictionary2.ContainsKey("money3"))
        {
            this.cost_new_items[1] += GetValue(dictionary2["money3"]);
        }
    }
}
