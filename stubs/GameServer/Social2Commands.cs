// Stands in for the game's server: the gift shop (gift items among the merchant's stock, shop/send_gift/), a gift worn as favourite, arena fights' events and logs (fight/get_log/).
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServerStub
{
	public partial class ServerState
	{
		// The gifts one can send, as the merchant's catalogue entries: key;placeholder;gold;shrooms;level;skill=value,...
		public static readonly string[] GiftCatalogue = { "g_001;0;30;0;1;active_hours=48", "g_002;0;0;2;1;active_hours=24", "g_003;0;100;0;10;active_hours=72" };

		// The arena fights' logs by id, for their replays from the info board.
		public Dictionary<int, Dictionary<string, object>> ArenaLogs = new Dictionary<int, Dictionary<string, object>>();
	}

	public partial class GameServer
	{
		partial void AddSocial2Commands()
		{
			// The client finds the gift shop's items among the merchant's stock, under the category gift.
			Command items = own["shop/items/"];
			own["shop/items/"] = (u, f) =>
			{
				Dictionary<string, object> reply = items(u, f);
				if (string.IsNullOrEmpty(f["cat"]) || f["cat"] == "gift")
					((List<object>)((Dictionary<string, object>)reply["vars"])["merchant"]).Add(Top("gift", ServerState.GiftCatalogue.Select(g => State.NewItem("gift", g)).ToList()));
				return reply;
			};
			own.Add("shop/send_gift/", (u, f) => SendGift(u, State.ById(Int(f["to_id"])), f["key"], f["message"] ?? "", f["private"] == "True"));
			Command use = own["shop/use/"];
			own["shop/use/"] = (u, f) => u.Gifts.Any(g => Ids(f).Contains((int)g["id"])) ? Favourite(u, Ids(f)) : use(u, f);
			Command attack = own["fight/attack/"], zombie = own["fight/attack_zombie/"];
			own["fight/attack/"] = (u, f) => Fought(u, attack(u, f));
			own["fight/attack_zombie/"] = (u, f) => Fought(u, zombie(u, f));
			own.Add("fight/get_log/", (u, f) => State.ArenaLogs.ContainsKey(Int(f["id"])) ? Vars("fight_log", State.ArenaLogs[Int(f["id"])]) : Error(ErrorCode.GLOBAL_USER_NOT_FOUND));
		}

		/// <summary>
		/// A fight goes on the fighters' event lists, naming its log: the attacker's FIGHT_USER_WON (1) or FIGHT_USER_LOOSE (2),
		/// against a zombie FIGHT_ZOMBIE_USER_WON (16) or FIGHT_ZOMBIE_USER_LOOSE (17), for his info board only; an attacked
		/// player's, who won (FIGHT_OPPONENT_WON, 3) or lost (FIGHT_OPPONENT_LOOSE, 4) as the opponent, also with his next reply.
		/// </summary>
		Dictionary<string, object> Fought(Account u, Dictionary<string, object> reply)
		{
			if (!reply.ContainsKey("fight_log"))
				return reply;
			Dictionary<string, object> log = (Dictionary<string, object>)reply["fight_log"];
			Dictionary<string, object> opponent = (Dictionary<string, object>)log["opponent"];
			Account other = State.ById((int)opponent["id"]);
			State.ArenaLogs[(int)log["id"]] = log;
			bool won = (int)log["winner_id"] == u.Id;
			int gold = Math.Abs((int)log["money1"]);
			u.PendingEvents.Remove(State.AddEvent(u, (other == null ? 16 : 1) + (won ? 0 : 1), FightEvent(log, (string)opponent["name"], (int)opponent["id"], u, won ? gold : 0, won ? 0 : gold)));
			if (other != null)
				State.AddEvent(other, won ? 4 : 3, FightEvent(log, u.Name, u.Id, other, won ? 0 : gold, won ? gold : 0));
			return reply;
		}

		static Dictionary<string, object> FightEvent(Dictionary<string, object> log, string name, int opponentId, Account owner, int gold, int lost)
		{
			return new Dictionary<string, object>
			{
				{ "fight_log_id", log["id"] }, { "name", name }, { "opponent_id", opponentId }, { "user_id", owner.Id }, { "money1", gold }, { "loose_money", lost },
			};
		}

		/// <summary>
		/// Pays the gift's price and gives the receiver the gift with the message, telling him with a GIFT event.
		/// </summary>
		Dictionary<string, object> SendGift(Account u, Account to, string key, string message, bool secret)
		{
			string entry = ServerState.GiftCatalogue.FirstOrDefault(g => g.Split(';')[0] == key);
			if (to == null || entry == null)
				return Fail(DontHaveItem);
			Dictionary<string, object> gift = State.NewItem("gift", entry);
			if (u.Gold < Num(gift, "price_money1"))
				return Fail(NotEnoughMoney1);
			if (u.Shrooms < Num(gift, "price_money2"))
				return Fail(NotEnoughMoney2);
			u.Gold -= Num(gift, "price_money1");
			u.Shrooms -= Num(gift, "price_money2");
			gift["message"] = message;
			gift["private"] = secret;
			gift["from_user"] = u.Name;
			gift["created_at"] = ServerState.Now;
			gift["active_till"] = ServerState.Now + 3600 * Num(gift, "active_hours");
			to.Gifts.Add(gift);
			State.AddEvent(to, 10, new Dictionary<string, object> { { "gift_key", key }, { "gift_title", gift["title"] }, { "from", u.Name }, { "from_id", u.Id } });
			return UserReply(u);
		}

		// The gift chosen as favourite is the one the hero shows (in use); the others are not.
		Dictionary<string, object> Favourite(Account u, List<int> ids)
		{
			foreach (Dictionary<string, object> g in u.Gifts)
				g["in_use"] = ids.Contains((int)g["id"]);
			return UserReply(u);
		}
	}
}
