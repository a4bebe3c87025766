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
		// Dragon results not yet handed to the client ("dragon_result").
		public List<Dictionary<string, object>> DragonResults = new List<Dictionary<string, object>>();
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
		/// Ranks the fighters by damage; a beaten dragon gives each the gold of half his damage and
		/// the first places shrooms. Each fighter gets the result and an info board event.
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
				// The info board's event (its link opens the dragon's rating); the result itself comes as "dragon_result".
				a.EventLog.Add(new Dictionary<string, object>(result) { { "id", NextMessageId++ }, { "created_at", Now } });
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
			AddGuildCommands();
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
			// In the battle: what the fighter's damage and place would bring if the dragon fell now.
			if (d != null && !d.Over && damage > 0)
			{
				int place = ServerState.Ranking(d).FindIndex(r => r.Key == u.Id);
				reward = new[] { place + 1, damage / 2, place < State.Money2Prizes.Length ? State.Money2Prizes[place] : 0 };
			}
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

	/// <summary>
	/// A guild: its leader (creator), members, the players who asked to join, its buildings and treasury.
	/// </summary>
	public class Guild
	{
		public int Id, CreatorId, HqLvl, WallLvl, BarrackLvl, Money1, Money2;
		public string Name = "", Description = "", Flag = "";
		public bool IsSummon = true;
		public List<int> Members = new List<int>();
		public List<int> Requests = new List<int>();
	}

	public partial class Account
	{
		public int GuildId;

		partial void AddGuildFields(Dictionary<string, object> user)
		{
			user["guild_id"] = GuildId;
		}
	}

	public partial class ServerState
	{
		public List<Guild> Guilds = new List<Guild>();
		public int GuildCreatePrice = 10, GuildMinLevel = 10, GuildMaxLevel = 5;
		// Columns of each guild building's table between "level" and its cost (DefenceTable, PointsTable, UnitsTable).
		static readonly Dictionary<string, Func<int, int[]>> GuildColumns = new Dictionary<string, Func<int, int[]>>
		{
			{ "guild_wall", l => new[] { 5 * l } },
			{ "guild_hq", l => new[] { 10 * (l + 1), 100 * (l + 1) } },
			{ "guild_barrack", l => new[] { 2 * (l + 1) } },
		};

		/// <summary>
		/// What raising a guild building from level to level + 1 costs the treasury: money1, money2.
		/// </summary>
		public int[] GuildCost(string building, int level)
		{
			int scale = building == "guild_hq" ? 1000 : building == "guild_wall" ? 500 : 400;
			return new[] { scale * (level + 1), scale / 100 * (level + 1) };
		}

		/// <summary>
		/// The "guild_buildings" config tables: one line a level, its columns, then the cost of the
		/// next level ("-" at the top).
		/// </summary>
		public Dictionary<string, object> GuildBuildingTables()
		{
			return GuildColumns.ToDictionary(b => b.Key, b => (object)string.Join("\n", Enumerable.Range(0, GuildMaxLevel + 1).Select(l =>
				string.Join(";", new[] { l.ToString() }.Concat(b.Value(l).Select(v => v.ToString()))
					.Concat(l < GuildMaxLevel ? GuildCost(b.Key, l).Select(v => v.ToString()) : new[] { "-", "-" })))));
		}

		public Guild GuildById(int id)
		{
			return Guilds.FirstOrDefault(g => g.Id == id);
		}

		public Guild GuildByName(string name)
		{
			return Guilds.FirstOrDefault(g => string.Equals(g.Name, name, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// A new guild led by its creator.
		/// </summary>
		public Guild NewGuild(Account creator, string name, string description, string flag)
		{
			Guild g = new Guild { Id = Guilds.Count + 1, CreatorId = creator.Id, Name = name, Description = description ?? "", Flag = flag ?? "" };
			g.Members.Add(creator.Id);
			creator.GuildId = g.Id;
			Guilds.Add(g);
			return g;
		}
	}

	public partial class GameServer
	{
		static readonly System.Text.RegularExpressions.Regex GuildName = new System.Text.RegularExpressions.Regex("^[a-zA-Z0-9]{3,15}$");

		void AddGuildCommands()
		{
			own.Add("guild/list/", (u, f) => Vars("guild_list", State.Guilds.Select(g => (object)Top("guild", GuildTable(g))).ToList()));
			own.Add("guild/create/", (u, f) => GuildCreate(u, f));
			own.Add("guild/get_guild/", (u, f) => GetGuild(u, f));
			own.Add("guild/get_upgrade_data/", (u, f) => u.GuildId == 0 ? Error(ErrorCode.GUILD_USER_NOT_IN_GUILD) : Vars("guild", GuildTable(State.GuildById(u.GuildId))));
			own.Add("guild/update/", (u, f) => GuildUpdate(u, f));
			own.Add("guild/upgrade/", (u, f) => GuildUpgrade(u, f["building"]));
			own.Add("guild/send_guild_request/", (u, f) => GuildRequest(u, State.GuildById(Int(f["guild_id"]))));
			own.Add("guild/accept_guild_request/", (u, f) => GuildAccept(u, State.ById(Int(f["id"]))));
		}

		/// <summary>
		/// The "guild" table FightRecord.Create reads.
		/// </summary>
		static Dictionary<string, object> GuildTable(Guild g)
		{
			return new Dictionary<string, object>
			{
				{ "id", g.Id }, { "name", g.Name }, { "description", g.Description }, { "flag", g.Flag }, { "creator_id", g.CreatorId },
				{ "members_count", g.Members.Count }, { "members_max_count", 10 + 5 * g.BarrackLvl }, { "is_summon", g.IsSummon },
				{ "active_war", false }, { "war_points", 0 }, { "war_points_per_our", 10 * (g.HqLvl + 1) },
				{ "hq_lvl", g.HqLvl }, { "wall_lvl", g.WallLvl }, { "barrack_lvl", g.BarrackLvl }, { "money1", g.Money1 }, { "money2", g.Money2 },
			};
		}

		/// <summary>
		/// A name of 3 to 15 letters or digits no other guild has, from a player of the minimum level
		/// in no guild, who pays the price in experience (as GuildCreateHandler checks).
		/// </summary>
		Dictionary<string, object> GuildCreate(Account u, NameValueCollection f)
		{
			string name = f["name"] ?? "";
			if (u.GuildId != 0)
				return Error(ErrorCode.GUILD_ALREADY_IN_GUILD);
			if (u.Level < State.GuildMinLevel)
				return Error(ErrorCode.GUILD_LOW_LEVEL_FOR_CREATION);
			if (!GuildName.IsMatch(name) || State.GuildByName(name) != null)
				return Error(ErrorCode.GUILD_NAME_IS_BUSY);
			if (u.Experience < State.GuildCreatePrice)
				return Error(ErrorCode.GLOBAL_NOT_ENOUGH_MONEY2);
			u.Experience -= State.GuildCreatePrice;
			return Vars("guild", GuildTable(State.NewGuild(u, name, f["desc"], f["flag"])));
		}

		/// <summary>
		/// The guild of the posted id, or of the name, or the player's own.
		/// </summary>
		Dictionary<string, object> GetGuild(Account u, NameValueCollection f)
		{
			Guild g = f["name"] != null ? State.GuildByName(f["name"]) : State.GuildById(string.IsNullOrEmpty(f["id"]) ? u.GuildId : Int(f["id"]));
			if (g == null)
				return Error(u.GuildId == 0 && f["name"] == null && string.IsNullOrEmpty(f["id"]) ? ErrorCode.GUILD_USER_NOT_IN_GUILD : ErrorCode.GUILD_NOT_EXISTS);
			return Vars("guild", GuildTable(g));
		}

		/// <summary>
		/// The leader renames his guild, or changes its description or flag.
		/// </summary>
		Dictionary<string, object> GuildUpdate(Account u, NameValueCollection f)
		{
			Guild g = State.GuildById(u.GuildId);
			if (g == null)
				return Error(ErrorCode.GUILD_USER_NOT_IN_GUILD);
			if (g.CreatorId != u.Id)
				return Error(ErrorCode.GUILD_UPDATE_PERMISSION_NOT_ALLOW);
			string name = f["name"] ?? "";
			Guild other = State.GuildByName(name);
			if (!GuildName.IsMatch(name) || (other != null && other != g))
				return Error(ErrorCode.GUILD_NAME_IS_BUSY);
			g.Name = name;
			g.Description = f["desc"] ?? "";
			g.Flag = f["flag"] ?? g.Flag;
			return Vars("guild", GuildTable(g));
		}

		/// <summary>
		/// Raises a guild building a level, paid from the guild's treasury.
		/// </summary>
		Dictionary<string, object> GuildUpgrade(Account u, string building)
		{
			Guild g = State.GuildById(u.GuildId);
			if (g == null)
				return Error(ErrorCode.GUILD_USER_NOT_IN_GUILD);
			int level = building == "guild_hq" ? g.HqLvl : building == "guild_wall" ? g.WallLvl : building == "guild_barrack" ? g.BarrackLvl : -1;
			if (level < 0 || level >= State.GuildMaxLevel)
				return Vars("guild", GuildTable(g));
			int[] cost = State.GuildCost(building, level);
			if (g.Money1 < cost[0])
				return Error(ErrorCode.GLOBAL_NOT_ENOUGH_MONEY1);
			if (g.Money2 < cost[1])
				return Error(ErrorCode.GLOBAL_NOT_ENOUGH_MONEY2);
			g.Money1 -= cost[0];
			g.Money2 -= cost[1];
			if (building == "guild_hq")
				g.HqLvl++;
			else if (building == "guild_wall")
				g.WallLvl++;
			else
				g.BarrackLvl++;
			return Vars("guild", GuildTable(g));
		}

		/// <summary>
		/// A player in no guild asks to join one that takes requests; the answer is his "user".
		/// </summary>
		Dictionary<string, object> GuildRequest(Account u, Guild g)
		{
			if (g == null)
				return Error(ErrorCode.GUILD_NOT_EXISTS);
			if (u.GuildId != 0)
				return Error(ErrorCode.GUILD_ALREADY_IN_GUILD);
			if (g.Requests.Contains(u.Id))
				return Error(ErrorCode.GUILD_REQUEST_ALREADY_SENT);
			g.Requests.Add(u.Id);
			return Vars("user", u.ToUser());
		}

		/// <summary>
		/// The leader takes a player who asked to join into his guild.
		/// </summary>
		Dictionary<string, object> GuildAccept(Account u, Account player)
		{
			Guild g = State.GuildById(u.GuildId);
			if (g == null)
				return Error(ErrorCode.GUILD_USER_NOT_IN_GUILD);
			if (g.CreatorId != u.Id)
				return Error(ErrorCode.GUILD_UPDATE_PERMISSION_NOT_ALLOW);
			if (player == null || !g.Requests.Contains(player.Id))
				return Error(ErrorCode.GLOBAL_USER_NOT_FOUND);
			if (player.GuildId != 0)
				return Error(ErrorCode.GUILD_ALREADY_IN_GUILD);
			g.Requests.Remove(player.Id);
			g.Members.Add(player.Id);
			player.GuildId = g.Id;
			return Vars("guild", GuildTable(g));
		}
	}
}
