/*
 * Base for price configs: Create picks a subclass from the config name and hands it the table, and
 * GetValue turns a boxed number into an int.
 */
using System.Collections.Generic;

abstract class PriceBase
{	
	static Dictionary<string, int> values = new Dictionary<string, int>();
	
	/// <summary>
	/// Each subclass reports the config key it prices.
	/// </summary>
	internal abstract ConfigKey Price
	{
		get;
	}
	
	/// <summary>
	/// Null gives 0; any other value must be a boxed int, or the unboxing cast throws.
	/// </summary>
	internal static int GetValue(object o)
	{
		if (o == null)
		{
			return 0;
		}
		
		return (int)o;
	}

	internal static PriceBase Create(string name, object tbl)
	{
		// A null table and an unknown name both yield null, so callers must check the result.
		if (tbl == null)
		{
			return null;
		}
		
		switch (name)
		{
			case "cancel_fight_timer":	
				return new CancelFightTimerPrice(tbl);
			case "skip_quest_timer":
				return new SkipQuestTimerPrice(tbl);
			case "shrooms_cave_instances":
				return new ShroomsCaveInstancePrice(tbl);
			case "change_skin_price":
				return new ChangeSkinPrice(tbl);
			case "guild_create_price":
				return new GuildCreatePrice(tbl);
			case "guard_reward_per_unit":
				return new GuardRewardPrice(tbl);
			case "shop_new_items_price":
				return new NewItemsPrice(tbl);
			case "guard_resume_price":
				return new GuardResumePrice(tbl);
			case "money2_bonus_packs":
				return new Money2BonusPacksPrice(tbl);
			case "rate_for_one_dollar":
				return new RateForOneDollar(tbl);
			case "dealer_dollar_to_arm":
				return new DealerDollarToArm(tbl);
			case "dealer_dollar_to_ok":
				return new DealerDollarToOk(tbl);
			case "search_opponent_prices":
				return new SearchOpponentPrice(tbl);
			case "money2_bonus_packs_first_pay":
				return new Money2BonusPacksFirstPayPrice(tbl);
			case "magic_books":
				return new MagicBooksPrice(tbl);
			case "forecast_price":
				return new PredicationPrice(tbl);
			default:
				return null;		
		}
	}
}
