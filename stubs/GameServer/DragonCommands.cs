// Stands in for the game's server: the dragon that visits the village, its battle, rating and rewards.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text.Json;

namespace GameServerStub
{
	/// <summary>
	/// One visit of the dragon: it stays until Leaves (unix time) or until its health is gone.
	/// </summary>
	public class Dragon
	{
		public int Id, Skin, MaxHealth, Health, Leaves;
		public string Name = "", Item = "";
		public bool Over;
		// Damage done by each account id, in the order they joined.
		public Dictionary<int, int> DamageBy = new Dictionary<int, int>();
		// Place (from 1), money, money2 of each account once the visit is over.
		public Dictionary<int, int[]> Rewards = new Dictionary<int, int[]>();
	}

	public partial class Account
	{
		// The player's stock in the dragon battle: bombs of fire and shot, shield charges, trajectories, health charges.
		public int Bomb1 = 3, Bomb2 = 2, Shell, Trajectory = 5, HealthCharges;
		// Dragon results not yet handed to the client ("dragon_result"), and the info board's dragon events.
		public List<Dictionary<string, object>> DragonResults = new List<Dictionary<string, object>>();
		public List<Dictionary<string, object>> DragonEvents = new List<Dictionary<string, object>>();
		public int DragonGoneTold;
	}

	public partial class ServerState
	{
		public Dragon Dragon;
		public List<Dragon> PastDragons = new List<Dragon>();
		public int DragonStay = 3600, DragonHealth = 1000, AnswersPack = 2, DamagePercentToUser = 10, RatingPerPage = 20;
		// Damage of each weapon (AttackKind) and percent of it for the part hit (EHitTarget).
		public Dictionary<string, int> WeaponDamage = new Dictionary<string, int> { { "rock", 20 }, { "fire", 50 }, { "shot", 15 } };
		public Dictionary<string, int> HitPercent = new Dictionary<string, int> { { "head", 150 }, { "body", 100 }, { "tail", 50 } };
		// What one more of each costs in experience, by BuyActionData.BuyType name.
		public Dictionary<string, int> DragonPrices = new Dictionary<string, int> { { "fire", 20 }, { "shot", 15 }, { "shield", 10 }, { "trajectory", 5 }, { "health", 10 } };
		public int[] Money2Prizes = { 50, 30, 20, 10, 5 };
		static readonly string[] DragonNames = { "Fafnir", "Smaug", "Nidhogg", "Vritra" };

		/// <summary>
		/// A new dragon arrives and stays for DragonStay seconds.
		/// </summary>
		public Dragon SummonDragon()
		{
			int id = PastDragons.Count + (Dragon != null ? 2 : 1);
			if (Dragon != null)
				PastDragons.Add(Dragon);
			Dragon = new Dragon
			{
				Id = id, Name = DragonNames[(id - 1) % DragonNames.Length], Skin = (id - 1) % 3, Item = "dragon_trophy_" + id,
				MaxHealth = DragonHealth, Health = DragonHealth, Leaves = Now + DragonStay,
			};
			return Dragon;
		}

		/// <summary>
		/// Ends the visit when its time is up: everyone who fought has lost.
		/// </summary>
		public void CheckDragon()
		{
			if (Dragon != null && !Dragon.Over && Now >= Dragon.Leaves)
				EndDragon(false);
		}

		/// <summary>
		/// Ranks the fighters by damage; a beaten dragon gives each the gold of half his damage,
		/// the first places shrooms and the first its item. Each fighter gets the result and an event.
		/// </summary>
		public void EndDragon(bool won)
		{
			Dragon d = Dragon;
			d.Over = true;
			List<KeyValuePair<int, int>> ranking = Ranking(d);
			int total = won ? ranking.Sum(r => r.Value / 2) : 0;
			for (int place = 0; place < ranking.Count; place++)
			{
				Account a = ById(ranking[place].Key);
				int money = won ? ranking[place].Value / 2 : 0;
				int money2 = won && place < Money2Prizes.Length ? Money2Prizes[place] : 0;
				d.Rewards[a.Id] = new[] { place + 1, money, money2 };
				a.Gold += money;
				a.Shrooms += money2;
				Dictionary<string, object> result = new Dictionary<string, object>
				{
					{ "kind", won ? 44 : 45 }, { "dragon_id", d.Id }, { "money", money }, { "money2", money2 },
					{ "first_place_id", ranking[0].Key }, { "item", d.Item }, { "total_users", ranking.Count }, { "total_money", total },
				};
				a.DragonResults.Add(result);
				Dictionary<string, object> ev = new Dictionary<string, object>(result) { { "created_at", Now } };
				a.DragonEvents.Add(ev);
			}
		}

		public static List<KeyValuePair<int, int>> Ranking(Dragon d)
		{
			return d.DamageBy.OrderByDescending(p => p.Value).ToList();
		}

		public Dragon DragonById(int id)
		{
			return Dragon != null && Dragon.Id == id ? Dragon : PastDragons.FirstOrDefault(p => p.Id == id);
		}
	}

	public partial class GameServer
	{
		partial void AddDragonCommands()
		{
			own.Add("dragon/index/", (u, f) => DragonReply(u, true));
			own.Add("dragon/attack/", (u, f) => DragonAttack(u, f["hits"], true));
			own.Add("dragon/exit/", (u, f) => DragonAttack(u, f["hits"], false));
			own.Add("dragon/top5/", (u, f) => Vars("top5", Top5()));
			own.Add("dragon/rating/", (u, f) => DragonRating(u, Int(f["dragon_id"]), Math.Max(1, Int(f["page"]))));
			// Each answer of these tells of the dragon: here, gone, and the result of a visit.
			foreach (string path in new[] { "player/blank/", "dragon/index/", "dragon/attack/", "dragon/exit/" })
			{
				Command answer = own[path];
				own[path] = (u, f) => DragonNews(u, answer(u, f));
			}
		}

		/// <summary>
		/// "dragon_arrived": the time the dragon leaves while it is here, true once after it has
		/// gone; "dragon_result": the outcome of a visit the player fought in.
		/// </summary>
		Dictionary<string, object> DragonNews(Account u, Dictionary<string, object> reply)
		{
			State.CheckDragon();
			Dragon d = State.Dragon;
			if (d != null && !d.Over)
				reply["dragon_arrived"] = d.Leaves;
			else if (d != null && u.DragonGoneTold != d.Id)
			{
				u.DragonGoneTold = d.Id;
				reply["dragon_arrived"] = true;
			}
			if (u.DragonResults.Count > 0)
			{
				reply["dragon_result"] = u.DragonResults[0];
				u.DragonResults.RemoveAt(0);
			}
			return reply;
		}

		/// <summary>
		/// The tables the battle map reads: "dragon", "dragonuser", "dragon_prices", "top5", and the
		/// hero's life and experience.
		/// </summary>
		Dictionary<string, object> DragonReply(Account u, bool tables)
		{
			Dictionary<string, object> reply = Top("current_user", UserTable(u));
			if (!tables)
				return reply;
			Dragon d = State.Dragon ?? new Dragon { Over = true };
			Dictionary<string, object> vars = new Dictionary<string, object>
			{
				{ "dragon", new Dictionary<string, object>
					{
						{ "id", d.Id }, { "name", d.Name }, { "skin", d.Skin }, { "item", d.Item }, { "max_health", d.MaxHealth },
						{ "health", d.Health }, { "answers_pack", State.AnswersPack },
					} },
				{ "dragonuser", DragonUser(u) },
				{ "dragon_prices", State.DragonPrices.ToDictionary(p => p.Key, p => (object)p.Value) },
				{ "top5", Top5() },
			};
			reply["vars"] = vars;
			return reply;
		}

		Dictionary<string, object> DragonUser(Account u)
		{
			Dragon d = State.Dragon;
			int damage = d != null && d.DamageBy.ContainsKey(u.Id) ? d.DamageBy[u.Id] : 0;
			int[] reward = d != null && d.Rewards.ContainsKey(u.Id) ? d.Rewards[u.Id] : new int[3];
			return new Dictionary<string, object>
			{
				{ "bomb1", u.Bomb1 }, { "bomb2", u.Bomb2 }, { "shell", u.Shell }, { "trajectory", u.Trajectory }, { "health", u.HealthCharges },
				{ "damage", damage }, { "damage_percent_to_user", State.DamagePercentToUser },
				{ "weapon_damage", State.WeaponDamage.ToDictionary(p => p.Key, p => (object)p.Value) },
				{ "hit_percent", State.HitPercent.ToDictionary(p => p.Key, p => (object)p.Value) },
				{ "money2_prizes", State.Money2Prizes.Cast<object>().ToList() },
				{ "reward_money1", reward[1] }, { "reward_money2", reward[2] },
			};
		}

		/// <summary>
		/// The five who did the most damage to the dragon now in the sky (or the last one).
		/// </summary>
		List<object> Top5()
		{
			Dragon d = State.Dragon;
			if (d == null)
				return new List<object>();
			return ServerState.Ranking(d).Take(5).Select((p, i) => (object)new Dictionary<string, object>
			{
				{ "user_id", p.Key }, { "user_name", State.ById(p.Key).Name }, { "damage", p.Value },
				{ "reward", i < State.Money2Prizes.Length ? State.Money2Prizes[i] : 0 },
			}).ToList();
		}

		/// <summary>
		/// Plays the map's actions in order: a hit ("hit") spends a trajectory if any and the
		/// weapon's bomb and hurts a living dragon by the weapon's damage for the part hit; a
		/// dragon's shot ("dragon_hit") spends a health charge, then a shield charge or the hero's
		/// life; a purchase ("buy") costs experience, and health is not sold at full life. The
		/// last of the dragon's health beats it. The exit answers no tables.
		/// </summary>
		Dictionary<string, object> DragonAttack(Account u, string hits, bool tables)
		{
			State.CheckDragon();
			Dragon d = State.Dragon;
			using (JsonDocument doc = JsonDocument.Parse(string.IsNullOrEmpty(hits) ? "[]" : hits))
				foreach (JsonElement action in doc.RootElement.EnumerateArray())
				{
					if (action.TryGetProperty("hit", out JsonElement hit))
					{
						string weapon = hit.GetProperty("weapon").GetString();
						if (u.Trajectory > 0)
							u.Trajectory--;
						if (weapon == "fire")
							u.Bomb1 = Math.Max(0, u.Bomb1 - 1);
						if (weapon == "shot")
							u.Bomb2 = Math.Max(0, u.Bomb2 - 1);
						string target = hit.GetProperty("hit_target").GetString();
						if (d == null || d.Over || !State.WeaponDamage.ContainsKey(weapon))
							continue;
						int damage = Math.Min(d.Health, State.HitPercent.ContainsKey(target) ? State.WeaponDamage[weapon] * State.HitPercent[target] / 100 : 0);
						d.DamageBy[u.Id] = (d.DamageBy.ContainsKey(u.Id) ? d.DamageBy[u.Id] : 0) + damage;
						d.Health -= damage;
						if (d.Health == 0)
							State.EndDragon(true);
					}
					else if (action.TryGetProperty("dragon_hit", out JsonElement shot))
					{
						if (u.HealthCharges > 0)
							u.HealthCharges--;
						if (u.Shell > 0)
							u.Shell--;
						else
							u.Life = Math.Max(0, u.Life - (int)Math.Round(double.Parse(shot.GetProperty("damage").GetRawText(), System.Globalization.CultureInfo.InvariantCulture)));
					}
					else if (action.TryGetProperty("buy", out JsonElement buy))
						DragonBuy(u, buy.GetProperty("item").GetString(), buy.GetProperty("count").GetInt32());
				}
			return DragonReply(u, tables);
		}

		void DragonBuy(Account u, string item, int count)
		{
			if (!State.DragonPrices.ContainsKey(item) || count < 1 || u.Experience < State.DragonPrices[item] * count || (item == "health" && u.Life >= u.MaxLife))
				return;
			u.Experience -= State.DragonPrices[item] * count;
			switch (item)
			{
			case "fire":
				u.Bomb1 += count;
				break;
			case "shot":
				u.Bomb2 += count;
				break;
			case "shield":
				u.Shell += count;
				break;
			case "trajectory":
				u.Trajectory += count;
				break;
			case "health":
				u.Life = u.MaxLife;
				break;
			}
		}

		/// <summary>
		/// The "dragon_rating" the info board's rating window reads: one page of the fighters of a
		/// visit, the page count and the player's own place and page.
		/// </summary>
		Dictionary<string, object> DragonRating(Account u, int id, int page)
		{
			Dragon d = State.DragonById(id);
			List<KeyValuePair<int, int>> ranking = d == null ? new List<KeyValuePair<int, int>>() : ServerState.Ranking(d);
			int per = State.RatingPerPage;
			List<object> rows = ranking.Select((p, i) => new { p, i }).Skip((page - 1) * per).Take(per).Select(x =>
			{
				int[] reward = d.Rewards.ContainsKey(x.p.Key) ? d.Rewards[x.p.Key] : new int[3];
				Dictionary<string, object> row = new Dictionary<string, object>
				{
					{ "position", x.i + 1 }, { "user_id", x.p.Key }, { "user_name", State.ById(x.p.Key).Name }, { "points", x.p.Value },
					{ "reward", reward[1] }, { "money2", reward[2] },
				};
				if (x.i == 0 && d.Over && d.Health == 0)
					row["user_item"] = d.Item;
				return (object)row;
			}).ToList();
			Dictionary<string, object> rating = new Dictionary<string, object>
			{
				{ "rating", rows }, { "total_pages", Math.Max(1, (ranking.Count + per - 1) / per) },
			};
			int mine = ranking.FindIndex(p => p.Key == u.Id);
			if (mine >= 0)
				rating["user_place"] = new Dictionary<string, object> { { "position", mine + 1 }, { "page", mine / per + 1 } };
			return Vars("dragon_rating", rating);
		}
	}
}
