using System.Collections.Generic;
using UnityEngine;

internal class PriceRegistry
{
	/// <summary>
	/// Returns null for an unknown key. Every missing key except money2_bonus_packs_first_pay is
	/// reported.
	/// </summary>
	internal static PriceBase GetPrice(ConfigKey tp)
	{
		if (PriceRegistry.prices.ContainsKey(tp))
		{
			return PriceRegistry.prices[tp];
		}
		if (tp != ConfigKey.money2_bonus_packs_first_pay)
		{
			ErrorReporter.SentFormattedMSG("INVALID KEY " + tp, StackTraceUtility.ExtractStackTrace());
		}
		return null;
	}

	internal static void Init(Dictionary<string, object> tbl)
	{
		// Entries that PriceBase.Create cannot turn into a price are skipped.
		foreach (KeyValuePair<string, object> keyValuePair in tbl)
		{
			PriceBase priceBase = PriceBase.Create(keyValuePair.Key, keyValuePair.Value);
			if (priceBase != null)
			{
				// Prices are keyed by their ConfigKey, so a later entry with the same key replaces
				// an earlier one.
				if (PriceRegistry.prices.ContainsKey(priceBase.Price))
				{
					PriceRegistry.prices[priceBase.Price] = priceBase;
				}
				else
				{
					PriceRegistry.prices.Add(priceBase.Price, priceBase);
				}
			}
		}
	}

	/// <summary>
	/// The first-pay bonus is offered until the first purchase; afterwards its packs are dropped.
	/// </summary>
	internal static void ClearBonusPacks()
	{
		PriceRegistry.prices.Remove(ConfigKey.money2_bonus_packs_first_pay);
	}

	/// <summary>
	/// Asks the server for the prices again; the reply goes through PriceInitAction into Init.
	/// </summary>
	internal static void Refresh()
	{
		ServerHandler.QueuePacket(new PricesPacket());
	}

	static PriceRegistry()
	{
		PriceRegistry.prices = new Dictionary<ConfigKey, PriceBase>();
	}

	private static Dictionary<ConfigKey, PriceBase> prices;
}
