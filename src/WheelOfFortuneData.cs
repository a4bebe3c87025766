/*
 * Holds the prizes for eight wheel slots and turns one of them into a WheelOfFortuneResult for
 * display. Each slot starts as the string "i_000". A prize is a dictionary holding either a money
 * entry or an image key and title.
 */
using System.Collections.Generic;

public class WheelOfFortuneData
{
	internal object slot1Win;

	internal object slot2Win;

	internal object slot3Win;

	internal object slot4Win;

	internal object slot5Win;

	internal object slot6Win;

	internal object slot7Win;

	internal object slot8Win;

	public WheelOfFortuneData()
	{
		this.slot1Win = "i_000";
		this.slot2Win = "i_000";
		this.slot3Win = "i_000";
		this.slot4Win = "i_000";
		this.slot5Win = "i_000";
		this.slot6Win = "i_000";
		this.slot7Win = "i_000";
		this.slot8Win = "i_000";
	}

	public WheelOfFortuneResult GetWin(int key)
	{
		object obj = "i_000";
		// Keys outside 1 to 8 keep the default and give the "i_000" result.
		switch (key)
		{
		case 1:
			obj = this.slot1Win;
			break;
		case 2:
			obj = this.slot2Win;
			break;
		case 3:
			obj = this.slot3Win;
			break;
		case 4:
			obj = this.slot4Win;
			break;
		case 5:
			obj = this.slot5Win;
			break;
		case 6:
			obj = this.slot6Win;
			break;
		case 7:
			obj = this.slot7Win;
			break;
		case 8:
			obj = this.slot8Win;
			break;
		}
		if (obj is Dictionary<string, object>)
		{
			Dictionary<string, object> dictionary = (Dictionary<string, object>)obj;
			// Money entries are checked in the order money1, money2, money4, so the first one
			// present wins, and its value must be a boxed int. Each one maps to a fixed sprite
			// with that count.
			if (dictionary.ContainsKey("money1"))
			{
				return new WheelOfFortuneResult(string.Empty, "i_gold", string.Empty, (int)dictionary["money1"]);
			}
			if (dictionary.ContainsKey("money2"))
			{
				return new WheelOfFortuneResult(string.Empty, "i_shroo", string.Empty, (int)dictionary["money2"]);
			}
			if (dictionary.ContainsKey("money4"))
			{
				return new WheelOfFortuneResult(string.Empty, "i_token", string.Empty, (int)dictionary["money4"]);
			}
			if (dictionary.ContainsKey("key") && dictionary.ContainsKey("title"))
			{
				// An item prize uses a resolved texture and a localized title, with a count of 0.
				return new WheelOfFortuneResult(World.ResolveImageKey(dictionary["key"].ToString(), false), string.Empty, Locale.GetText((int)dictionary["title"]), 0);
			}
		}
		// Any slot that is not a dictionary, including any string, ends here. So does a dictionary
		// with none of these keys.
		return new WheelOfFortuneResult("i_000", string.Empty, string.Empty, 0);
	}
}
