// Stands in for the game's server: the merchant's shop (shop/*, dealer/prices/) and the players' market (market/*).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text.Json;

namespace GameServerStub
{
	public partial class Account
	{
		// The merchant's stock offered to this player: one list of items a category, renewed by shop/regenerate/.
		public Dictionary<string, List<Dictionary<string, object>>> Stock;
		public int StockRound;
	}

	public partial class ServerState
	{
		public int NextItemId = 1000;
		// The prices table's shop_new_items_price (gold), the merchant's stock size a category, a lot's take-back window.
		public int NewStockPrice = 50, StockSize = 3, TakeBackSeconds = 600, LotSeconds = 2 * 86400;

		// What the merchant can offer: category -> key;placeholder;gold;shrooms;level;skill=value,...
		public static readonly Dictionary<string, string[]> Catalogue = new Dictionary<string, string[]>
		{
			{ "weapon", new[] { "w_001;4;40;0;1;attack=2", "w_002;4;90;0;1;attack=4", "w_003;4;200;0;3;attack=7", "w_004;5;60;0;1;defence=3" } },
			{ "outfit", new[] { "a_001;3;60;0;1;defence=2", "h_001;1;30;0;1;defence=1", "a_002;3;150;0;3;defence=5", "h_002;1;70;0;2;health=2" } },
			{ "potion", new[] { "p_001;7;15;0;1;reduce_health=20", "p_002;7;40;0;1;reduce_health=60" } },
			{ "amulet", new[] { "m_001;2;0;5;1;luck=2", "m_002;2;0;12;2;luck=5" } },
			{ "boost", new[] { "b_001;8;0;3;1;attack_percent=10,active_hours=24", "b_002;8;0;5;1;defence_percent=10,active_hours=24" } },
			{ "ingredient", new[] { "i_001;9;10;0;1;", "i_002;9;10;0;1;", "i_003;9;10;0;1;", "i_004;9;10;0;1;" } },
			{ "essence", new[] { "e_001;10;20;0;1;" } },
			{ "discounts", new[] { "d_001;11;0;5;1;discount_percent=10", "d_002;11;0;10;3;discount_percent=20" } },
		};
		static readonly string[] ShopCategories = { "weapon", "outfit", "potion", "amulet", "boost" };

		/// <summary>
		/// A new item of the catalogue entry: the keys Item.CreateFromData(Out) read; it sells back for half its price.
		/// </summary>
		public Dictionary<string, object> NewItem(string category, string entry)
		{
			string[] f = entry.Split(';');
			int gold = int.Parse(f[2]), shrooms = int.Parse(f[3]);
			Dictionary<string, object> item = new Dictionary<string, object>
			{
				{ "id", NextItemId++ }, { "key", f[0] }, { "category", category }, { "placeholder", int.Parse(f[1]) },
				{ "price_money1", gold }, { "price_money2", shrooms }, { "sell_cost_money1", gold / 2 },
				{ "sell_cost_money2", shrooms / 2 }, { "required_level", int.Parse(f[4]) }, { "in_use", false },
			};
			foreach (string skill in f[5].Split(',', StringSplitOptions.RemoveEmptyEntries))
				item[skill.Split('=')[0]] = int.Parse(skill.Split('=')[1]);
			if (TitleBase.ContainsKey(f[0][0]))
				item["title"] = TitleBase[f[0][0]] + int.Parse(f[0].Substring(2));
			return item;
		}

		// The locale id of an item's name (its "title") is this base, by the key's first letter, plus the key's number:
		// b_001 is 30365, as the client's info board names the boosts.
		static readonly Dictionary<char, int> TitleBase = new Dictionary<char, int>
		{
			{ 'w', 30100 }, { 'a', 30200 }, { 'h', 30250 }, { 'm', 30300 }, { 'b', 30364 }, { 'p', 30388 }, { 'i', 30400 }, { 'e', 30420 }, { 'g', 30450 },
		};

		/// <summary>
		/// The stock of a round: StockSize entries a shop category, starting round places further on in the
		/// catalogue, each at its shop_position.
		/// </summary>
		public Dictionary<string, List<Dictionary<string, object>>> NewStock(int round)
		{
			Dictionary<string, List<Dictionary<string, object>>> stock = new Dictionary<string, List<Dictionary<string, object>>>();
			foreach (string category in ShopCategories)
			{
				string[] entries = Catalogue[category];
				List<Dictionary<string, object>> items = Enumerable.Range(round, Math.Min(StockSize, entries.Length)).Select(i => NewItem(category, entries[i % entries.Length])).ToList();
				// The merchant's items have no id of their own (the client takes id "0" for one): a purchase names its key and place.
				for (int i = 0; i < items.Count; i++)
				{
					items[i].Remove("id");
					items[i]["shop_position"] = i;
				}
				stock[category] = items;
			}
			return stock;
		}

		/// <summary>
		/// Bag slots: the tower's base value at its level (the tower table's first column).
		/// </summary>
		public static int BagSize(Account a)
		{
			return 6 + 2 * a.Buildings["tower"];
		}
	}

	public partial class GameServer
	{
		const int NotEnoughMoney1 = 10000, NotEnoughMoney2 = 10001, DontHaveItem = 12002, NoSpace = 12009,
			AlreadyInMarket = 13500, CantSell = 13501, CantTakeOff = 13502, PriceNull = 13504, BelowMinPrice = 13505, LotNotFound = 13507;

		partial void AddMarketCommands()
		{
			own.Add("shop/items/", (u, f) => Vars("merchant", StockList(u, f["cat"])));
			own.Add("shop/regenerate/", (u, f) => Regenerate(u));
			own.Add("shop/buy/", (u, f) => Buy(u, f["items"], false));
			own.Add("shop/buy_and_use/", (u, f) => Buy(u, f["items"], true));
			own.Add("shop/sale/", (u, f) => Sell(u, Ids(f)));
			own.TryAdd("shop/use/", (u, f) => Use(u, Ids(f)));
			own.TryAdd("shop/take_off/", (u, f) => TakeOff(u, Ids(f)));
			State.Prices["shop_new_items_price"] = Top("price", Top("money1", State.NewStockPrice));
			own.TryAdd("dealer/prices/", (u, f) => Vars("prices", State.Prices));
			own.Add("market/index/", (u, f) => Market(u, f["cat"]));
			own.Add("market/buy/", (u, f) => BuyLot(u, Int(f["id"])));
			own.Add("market/put_for_sale/", (u, f) => PutForSale(u, Int(f["id"]), Int(f["money1"]), Int(f["money2"])));
			own.Add("market/take_off/", (u, f) => TakeBack(u, Int(f["id"])));
		}

		static Dictionary<string, object> Fail(int code)
		{
			return Vars("errorID", code);
		}

		// The player's answer (a lot that ran out meanwhile has gone back to its bag).
		Dictionary<string, object> UserReply(Account u)
		{
			Expire();
			return Top("current_user", UserTable(u));
		}

		// A lot whose time ran out unsold goes back to its owner's bag, who is told (MARKET_ITEM_RETURNED).
		void Expire()
		{
			foreach (Account a in State.Accounts)
				foreach (Dictionary<string, object> lot in a.Items.Where(i => Flag(i, "blocked") && Num(i, "block_end_time") < ServerState.Now))
				{
					Unlist(lot);
					State.AddEvent(a, 40);
				}
		}

		// The market's packets hand their raw reply to their callback, which reads no events: the player's
		// waiting events stay for the next reply.
		static Dictionary<string, object> KeepEvents(Dictionary<string, object> reply)
		{
			reply["last_events"] = new List<object>();
			return reply;
		}

		static List<int> Ids(NameValueCollection f)
		{
			return (f["ids"] ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries).Select(Int).ToList();
		}

		static Dictionary<string, object> Find(Account u, int id)
		{
			return u.Items.FirstOrDefault(i => (int)i["id"] == id);
		}

		static bool Flag(Dictionary<string, object> item, string key)
		{
			return item.ContainsKey(key) && (bool)item[key];
		}

		static int Num(Dictionary<string, object> item, string key)
		{
			return item.ContainsKey(key) ? Convert.ToInt32(item[key]) : 0;
		}

		static int BagCount(Account u)
		{
			return u.Items.Count(i => !Flag(i, "in_use"));
		}

		// The client groups the merchant's stock as a list of { category: [items] }.
		List<object> StockList(Account u, string cat)
		{
			if (u.Stock == null)
				u.Stock = State.NewStock(u.StockRound);
			return u.Stock.Where(c => string.IsNullOrEmpty(cat) || c.Key == cat).Select(c => (object)Top(c.Key, c.Value)).ToList();
		}

		Dictionary<string, object> Regenerate(Account u)
		{
			if (u.Gold < State.NewStockPrice)
				return Fail(NotEnoughMoney1);
			u.Gold -= State.NewStockPrice;
			u.Stock = State.NewStock(++u.StockRound);
			// With current_user among the vars the client would read no other key there: the new stock goes in the
			// vars, the player's gold beside them.
			Dictionary<string, object> reply = Vars("merchant", StockList(u, null));
			reply["current_user"] = UserTable(u);
			return reply;
		}

		/// <summary>
		/// Buys the posted [{"key","position"}] from the stock at their price; with use they go on the hero at once.
		/// </summary>
		Dictionary<string, object> Buy(Account u, string json, bool use)
		{
			if (u.Stock == null)
				u.Stock = State.NewStock(u.StockRound);
			List<KeyValuePair<string, Dictionary<string, object>>> bought = new List<KeyValuePair<string, Dictionary<string, object>>>();
			foreach (JsonElement e in JsonDocument.Parse(json ?? "[]").RootElement.EnumerateArray())
			{
				string key = e.GetProperty("key").GetString();
				int position = Int(e.TryGetProperty("position", out JsonElement p) ? p.GetString() : "0");
				int amount = e.TryGetProperty("amount", out JsonElement n) ? Math.Max(1, n.GetInt32()) : 1;
				KeyValuePair<string, List<Dictionary<string, object>>> cat = u.Stock.FirstOrDefault(c => c.Value.Any(i => (string)i["key"] == key && (int)i["shop_position"] == position));
				if (cat.Value == null)
					return Fail(DontHaveItem);
				for (int k = 0; k < amount; k++)
					bought.Add(new KeyValuePair<string, Dictionary<string, object>>(cat.Key, cat.Value.First(i => (string)i["key"] == key && (int)i["shop_position"] == position)));
			}
			int gold = bought.Sum(b => Num(b.Value, "price_money1")), shrooms = bought.Sum(b => Num(b.Value, "price_money2"));
			if (u.Gold < gold)
				return Fail(NotEnoughMoney1);
			if (u.Shrooms < shrooms)
				return Fail(NotEnoughMoney2);
			if (!use && BagCount(u) + bought.Count > ServerState.BagSize(u))
				return Fail(NoSpace);
			u.Gold -= gold;
			u.Shrooms -= shrooms;
			foreach (KeyValuePair<string, Dictionary<string, object>> b in bought)
			{
				Dictionary<string, object> item = new Dictionary<string, object>(b.Value);
				item.Remove("shop_position");
				item["id"] = State.NextItemId++;
				u.Items.Add(item);
				if (use)
					Wear(u, item);
			}
			return UserReply(u);
		}

		/// <summary>
		/// Puts a bag item on the hero: a potion is drunk, a boost runs for its hours, anything else takes the place of
		/// the item worn in its placeholder, which goes back to the bag.
		/// </summary>
		static void Wear(Account u, Dictionary<string, object> item)
		{
			if ((string)item["category"] == "potion")
			{
				u.Life = Math.Min(u.MaxLife, u.Life + Num(item, "reduce_health"));
				u.Items.Remove(item);
				return;
			}
			if ((string)item["category"] == "boost")
				item["active_till"] = ServerState.Now + 3600 * Num(item, "active_hours");
			else
				foreach (Dictionary<string, object> worn in u.Items.Where(i => i != item && Flag(i, "in_use") && Num(i, "placeholder") == Num(item, "placeholder")))
					worn["in_use"] = false;
			item["in_use"] = true;
		}

		Dictionary<string, object> Use(Account u, List<int> ids)
		{
			List<Dictionary<string, object>> items = ids.Select(id => Find(u, id)).ToList();
			if (items.Any(i => i == null || Flag(i, "blocked")))
				return Fail(DontHaveItem);
			foreach (Dictionary<string, object> item in items)
				Wear(u, item);
			return UserReply(u);
		}

		Dictionary<string, object> TakeOff(Account u, List<int> ids)
		{
			List<Dictionary<string, object>> items = ids.Select(id => Find(u, id)).ToList();
			if (items.Any(i => i == null || !Flag(i, "in_use")))
				return Fail(DontHaveItem);
			if (BagCount(u) + items.Count > ServerState.BagSize(u))
				return Fail(NoSpace);
			foreach (Dictionary<string, object> item in items)
				item["in_use"] = false;
			return UserReply(u);
		}

		Dictionary<string, object> Sell(Account u, List<int> ids)
		{
			List<Dictionary<string, object>> items = ids.Select(id => Find(u, id)).ToList();
			if (items.Any(i => i == null || Flag(i, "blocked")))
				return Fail(DontHaveItem);
			foreach (Dictionary<string, object> item in items)
			{
				u.Gold += Num(item, "sell_cost_money1");
				u.Shrooms += Num(item, "sell_cost_money2");
				u.Items.Remove(item);
			}
			return UserReply(u);
		}

		// The lots of the market: other players' items put for sale, the cheapest of each key in each currency.
		List<object> Lots(Account u, string cat)
		{
			Expire();
			IEnumerable<Dictionary<string, object>> lots = State.Accounts.Where(a => a != u).SelectMany(a => a.Items)
				.Where(i => Flag(i, "blocked") && (string.IsNullOrEmpty(cat) || (string)i["category"] == cat));
			return lots.GroupBy(i => (string)i["key"] + (Num(i, "price_money1") > 0 ? "/1" : "/2"))
				.Select(g => g.OrderBy(i => Num(i, "price_money1") + Num(i, "price_money2")).First())
				.Select(i => (object)Top("item", i)).ToList();
		}

		Dictionary<string, object> Market(Account u, string cat)
		{
			return KeepEvents(Vars("market", Lots(u, cat)));
		}

		Dictionary<string, object> BuyLot(Account u, int id)
		{
			Account seller = State.Accounts.FirstOrDefault(a => a != u && a.Items.Any(i => (int)i["id"] == id && Flag(i, "blocked")));
			if (seller == null)
				return KeepEvents(Fail(LotNotFound));
			Dictionary<string, object> lot = Find(seller, id);
			int gold = Num(lot, "price_money1"), shrooms = Num(lot, "price_money2");
			if (u.Gold < gold)
				return KeepEvents(Fail(NotEnoughMoney1));
			if (u.Shrooms < shrooms)
				return KeepEvents(Fail(NotEnoughMoney2));
			if (BagCount(u) + 1 > ServerState.BagSize(u))
				return KeepEvents(Fail(NoSpace));
			u.Gold -= gold;
			u.Shrooms -= shrooms;
			seller.Gold += gold;
			seller.Shrooms += shrooms;
			seller.Items.Remove(lot);
			Dictionary<string, object> sold = Top(gold > 0 ? "money1" : "money2", gold > 0 ? gold : shrooms);
			sold["buyer_name"] = u.Name;
			sold["item_id"] = id;
			State.AddEvent(seller, 37, sold);
			Unlist(lot);
			u.Items.Add(lot);
			return KeepEvents(Top("vars", new Dictionary<string, object>
			{
				{ "user_item", Top("user_item", lot) }, { "market", Lots(u, null) }, { "current_user", UserTable(u) },
			}));
		}

		// Back to a plain bag item at its earlier price.
		static void Unlist(Dictionary<string, object> item)
		{
			foreach (string key in new[] { "blocked", "start_block_time", "block_end_time", "unblock_time" })
				item.Remove(key);
			item["price_money1"] = item["previous_money1"];
			item["price_money2"] = item["previous_money2"];
			item.Remove("previous_money1");
			item.Remove("previous_money2");
		}

		/// <summary>
		/// Lists a bag item for money1 or money2, not below its minimum (25 gold or 1 shroom); it can be taken back
		/// during the first TakeBackSeconds.
		/// </summary>
		Dictionary<string, object> PutForSale(Account u, int id, int money1, int money2)
		{
			Dictionary<string, object> item = Find(u, id);
			if (item == null || Flag(item, "in_use") || !new[] { "ingredient", "essence" }.Contains((string)item["category"]))
				return Fail(CantSell);
			if (Flag(item, "blocked"))
				return Fail(AlreadyInMarket);
			if (money1 <= 0 && money2 <= 0)
				return Fail(PriceNull);
			if (money1 > 0 ? money1 < 25 : money2 < 1)
				return Fail(BelowMinPrice);
			int now = ServerState.Now;
			item["previous_money1"] = Num(item, "price_money1");
			item["previous_money2"] = Num(item, "price_money2");
			item["price_money1"] = money1 > 0 ? money1 : 0;
			item["price_money2"] = money1 > 0 ? 0 : money2;
			item["blocked"] = true;
			item["start_block_time"] = now;
			item["unblock_time"] = now + State.TakeBackSeconds;
			item["block_end_time"] = now + State.LotSeconds;
			return Vars("user_item", item);
		}

		Dictionary<string, object> TakeBack(Account u, int id)
		{
			Dictionary<string, object> item = Find(u, id);
			if (item == null || !Flag(item, "blocked"))
				return Fail(DontHaveItem);
			if (Num(item, "unblock_time") < ServerState.Now)
				return Fail(CantTakeOff);
			Unlist(item);
			return UserReply(u);
		}
	}
}
