/*
 * Reads the guild creation price from a config table's price dictionary into a two-slot cost
 * array.
 */
using System.Collections.Generic;

internal class GuildCreatePrice : PriceBase
{
	public int[] cost_;

	internal override ConfigKey Price
	{
		get
		{
			return ConfigKey.guild_create_price;
		}
	}

	internal GuildCreatePrice(object o)
	{
		cost_ = new int[2];
		// The casts throw if o or its price entry is not a string-keyed dictionary.
		Dictionary<string, object> dictionary = (Dictionary<string, object>)o;
		Dictionary<string, object> dictionary2 = (Dictionary<string, object>)dictionary["price"];
		if (dictionary2.ContainsKey("money1"))
		{
			cost_[0] = PriceBase.GetValue(dictionary2["money1"]);
		}
		if (dictionary2.ContainsKey("money2"))
		{
			cost_[1] = PriceBase.GetValue(dictionary2["money2"]);
		}
		// money3 is added to money2 in slot 1, so 5 and 3 give 8; missing keys leave a slot at 0.
		if (dictionary2.ContainsKey("money3"))
		{
			cost_[1] += PriceBase.GetValue(dictionary2["money3"]);
		}
	}
}
