// Stands in for the game's server: the arena, the oracle, guard duty, the shrooms cave and alchemy.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace GameServerStub
{
	public partial class Account
	{
		public int Fights = 5, MaxFights = 5;
		// Unix time the rest after a fight ends (ServerState.FightRest seconds after it).
		public int FightTill;
		// The opponent the last search found (a zombie when FoundZombie).
		public int FoundId;
		public bool FoundZombie;
		public int Wins, Losses;
		// Guard duty: when it ends, its hours, and the hours served today (ServerState.GuardDay).
		public int GuardTill, GuardHours, GuardServed, GuardDay;
		// The shrooms cave: which mine (1..3) runs until when.
		public int CaveTill, CaveMine;
		// The alchemy game being played: its columns of pieces, bottom first.
		public string[] AlchemyField;
		// The magic books bought (0..3): each teaches the cauldron's recipes of its level.
		public int MagicBook;

		partial void AddArenaFields(Dictionary<string, object> user)
		{
			user["fights"] = Fights;
			user["max_fights"] = MaxFights;
			user["max_available_fights"] = MaxFights;
			int rest = Math.Max(0, FightTill - ServerState.Now);
			user["fight_timer"] = rest;
			user["fight_timer_length"] = rest > 0 ? ServerState.FightRest : 0;
			rest = Math.Max(0, GuardTill - ServerState.Now);
			user["guard_timer"] = rest;
			user["guard_timer_length"] = rest > 0 ? GuardHours * 3600 : 0;
			rest = Math.Max(0, CaveTill - ServerState.Now);
			user["shrooms_cave_timer"] = rest;
			user["shrooms_cave_timer_length"] = rest > 0 ? ServerState.Mines[CaveMine - 1][1] * 3600 : 0;
			user["magic_book"] = MagicBook;
		}
	}

	public partial class ServerState
	{
		public const int FightRest = 600, ForecastPrice = 2, ZombieGold = 5, ZombieShrooms = 1, EatShroomPrice = 1;
		public const int GuardPay = 10, GuardMaxHours = 8, GuardResumePrice = 2;
		// Each mine: gold price, hours, shrooms found, chance in percent; and the level mining opens at.
		public static readonly int[][] Mines = { new[] { 20, 1, 2, 90 }, new[] { 50, 2, 5, 75 }, new[] { 100, 4, 10, 60 } };
		public const int MiningLevel = 5, AlchemyLevel = 7;
		// The alchemy board (6 wide, 12 high, of which the lowest 6 rows are played), its pieces and
		// the pieces a won shroom takes.
		public const int AlchemyWidth = 6, AlchemyHeight = 12, AlchemyRows = 6, AlchemyDepth = 100, PiecesPerShroom = 3;
		public const string AlchemyPieces = "abcde";
		// The cauldron's recipes: book level;ingredients;result (a catalogue key); level 0 is known to all.
		public static readonly string[] Recipes = { "0;i_001 i_002;p_001", "0;i_001 i_003;p_002", "1;i_002 i_003;b_001", "2;i_002 i_004;b_002", "3;i_003 i_004;e_001" };
		public static readonly int[] BookPrices = { 0, 5, 10, 20 };
		static readonly string[] BotNames = { "Grimbold", "Ulla", "Thrak", "Morwen" };
		static readonly int[] BotLevels = { 1, 2, 3, 8 };

		/// <summary>
		/// The other heroes of the arena; a world with none gets a few standing heroes.
		/// </summary>
		public List<Account> Fighters(Account self)
		{
			if (!Accounts.Any(a => a.Name != "" && BotNames.Contains(a.Name)))
				for (int i = 0; i < BotNames.Length; i++)
				{
					Account bot = NewAccount("");
					bot.Name = BotNames[i];
					bot.Race = 1 + i % 3;
					MakeHero(bot);
					bot.Level = BotLevels[i];
					for (int s = 0; s < 5; s++)
						bot.Skills[s] += 2 * (bot.Level - 1);
					bot.Life = bot.MaxLife;
					bot.Gold = 40 * bot.Level;
				}
			return Accounts.Where(a => a != self && !a.IsTemp).ToList();
		}

		/// <summary>
		/// The fight state the client reads for an opponent of that level.
		/// </summary>
		public static string Strength(Account self, int level)
		{
			if (level < self.Level - 5)
				return "too_weak";
			if (level > self.Level + 5)
				return "too_strong";
			return level < self.Level ? "weak" : level > self.Level ? "strong" : "equal";
		}
	}

	public partial class GameServer
	{
		partial void AddArenaCommands()
		{
			State.Prices["search_opponent_prices"] = new Dictionary<string, object>
			{
				{ "weak", Cost(1, 0) }, { "equal", Cost(1, 0) }, { "strong", Cost(1, 0) },
				{ "zombie", Cost(ServerState.ZombieGold, ServerState.ZombieShrooms) },
			};
			State.Prices["forecast_price"] = Cost(0, ServerState.ForecastPrice);
			// The screens' blank request brings the prices too: the client asks for them itself only
			// when a loaded hero's level changes.
			Command blank = own["player/blank/"];
			own["player/blank/"] = (u, f) => WithPrices(blank(Settle(u, f), f));
			own.Add("fight/find/", (u, f) => Find(u, f));
			// The hero's statistics: fights won and lost, minutes on guard today.
			own.Add("player/statistics/", (u, f) => Vars("user_statistic", new Dictionary<string, object> { { "wins_count", u.Wins }, { "looses_count", u.Losses }, { "guard_spend_minutes", u.GuardServed * 60 } }));
			own.Add("fight/attack/", (u, f) => Attack(u, State.ById(Int(f["id"])), u.FoundZombie ? null : State.ById(u.FoundId)));
			own.Add("fight/attack_zombie/", (u, f) => u.FoundZombie ? Attack(u, Zombie(u), null) : Error(ErrorCode.FIGHT_CANT_FIGHT));
			own.Add("fight/eat_shroom/", (u, f) => EatShroom(u));
			own.Add("fight/forecast/", (u, f) => Forecast(u, State.ById(Int(f["id"]))));
			State.Prices["guard_reward_per_unit"] = ServerState.GuardPay;
			State.Prices["guard_resume_price"] = Cost(0, ServerState.GuardResumePrice);
			own.Add("guard/start/", (u, f) => Guard(Settle(u, f), Int(f["hours"]), false));
			own.Add("guard/resume_guarding/", (u, f) => Guard(Settle(u, f), Int(f["hours"]), true));
			own.Add("guard/cancel/", (u, f) => CancelGuard(Settle(u, f)));
			Dictionary<string, object> mines = new Dictionary<string, object>();
			for (int i = 0; i < ServerState.Mines.Length; i++)
				mines[(i + 1).ToString()] = new Dictionary<string, object> { { "price", Cost(ServerState.Mines[i][0], 0) }, { "chance_add", 0 } };
			State.Prices["shrooms_cave_instances"] = mines;
			own.Add("shrooms_cave/start/", (u, f) => StartMine(Settle(u, f), Int(f["id"])));
			own.Add("shrooms_cave/timer/", (u, f) => Vars("current_user", UserTable(Settle(u, f))));
			own.Add("shrooms_cave/cancel/", (u, f) => CancelMine(Settle(u, f)));
			own.Add("shrooms_cave/alchemy/", (u, f) => Alchemy(u));
			own.Add("shrooms_cave/alchemy_play/", (u, f) => AlchemyPlay(u, f["moves"] ?? ""));
			State.Prices["magic_books"] = Enumerable.Range(1, 3).ToDictionary(l => l.ToString(), l => (object)ServerState.BookPrices[l]);
			own.Add("kettle/recipes/", (u, f) => RecipesReply(u));
			own.Add("kettle/buy_book/", (u, f) => BuyBook(u, Int(f["level"])));
			own.Add("kettle/cook/", (u, f) => Cook(u, (f["ids"] ?? "").Split(';', StringSplitOptions.RemoveEmptyEntries)));
		}

		Dictionary<string, object> WithPrices(Dictionary<string, object> reply)
		{
			if (reply.ContainsKey("vars") && reply["vars"] is Dictionary<string, object> vars)
				vars["prices"] = State.Prices;
			return reply;
		}

		static Dictionary<string, object> Cost(int gold, int shrooms)
		{
			return Top("price", new Dictionary<string, object> { { "money1", gold }, { "money2", shrooms } });
		}

		/// <summary>
		/// A search costs 1 gold (a zombie its gold and shrooms) and names the opponent with its
		/// level's state, skills and items.
		/// </summary>
		Dictionary<string, object> Find(Account user, NameValueCollection form)
		{
			string type = form["type"] ?? "random";
			bool zombie = type == "zombie";
			int gold = zombie ? ServerState.ZombieGold : 1, shrooms = zombie ? ServerState.ZombieShrooms : 0;
			if (user.Gold < gold || user.Shrooms < shrooms)
				return Error(ErrorCode.GLOBAL_NOT_ENOUGH_MONEY2);
			List<Account> all = State.Fighters(user);
			Account found;
			if (zombie)
				found = Zombie(user);
			else if (type == "name")
				found = all.FirstOrDefault(a => string.Equals(a.Name, form["name"]?.Trim(), StringComparison.OrdinalIgnoreCase));
			else
			{
				List<Account> fit = all.Where(a => ServerState.Strength(user, a.Level) == type
					|| type == "random" && !ServerState.Strength(user, a.Level).StartsWith("too_")).ToList();
				found = fit.Count == 0 ? null : fit[random.Next(fit.Count)];
			}
			if (found == null)
				return Error(ErrorCode.GLOBAL_USER_NOT_FOUND);
			user.Gold -= gold;
			user.Shrooms -= shrooms;
			user.FoundId = found.Id;
			user.FoundZombie = zombie;
			Dictionary<string, object> opponent = found.ToUser();
			opponent["is_online"] = found.Token != "";
			return Top("vars", new Dictionary<string, object>
			{
				{ "state", zombie ? "equal" : ServerState.Strength(user, found.Level) }, { "opponent", Top("user", opponent) },
				{ "opponent_items", Top("user_items", Wrap(found.Items)) }, { "current_user", UserTable(user) },
			});
		}

		readonly Random random = new Random();

		/// <summary>
		/// The zombie the player meets: a hero of his level whose skills are a little lower.
		/// </summary>
		static Account Zombie(Account user)
		{
			Account z = new Account { Id = -user.Id, Name = "Zombie", Race = 4, Level = user.Level, IsTemp = false };
			for (int s = 0; s < 5; s++)
				z.Skills[s] = Math.Max(1, user.Skills[s] - 1);
			z.Life = z.MaxLife;
			return z;
		}

		/// <summary>
		/// A fight against the opponent last found: one fight and the rest after it; rounds until one
		/// falls (at most 10, then the one hurt least wins). The winner takes a tenth of the loser's
		/// gold (at least 1) and experience by the loser's level.
		/// </summary>
		Dictionary<string, object> Attack(Account user, Account opponent, Account found)
		{
			if (opponent == null || found != null && opponent != found && opponent.Id != found.Id)
				return Error(ErrorCode.FIGHT_CANT_FIGHT);
			if (user.Fights <= 0)
				return Error(ErrorCode.FIGHT_CANT_FIGHT_NO_FIGHTS);
			if (user.FightTill > ServerState.Now)
				return Error(ErrorCode.ACTIVITY_IN_FIGHT_ACTIVITY);
			string strength = ServerState.Strength(user, opponent.Level);
			if (opponent.Race != 4 && strength.StartsWith("too_"))
				return Error(strength == "too_weak" ? ErrorCode.FIGHT_OPPONENT_IS_TOO_WEAK : ErrorCode.FIGHT_OPPONENT_IS_TOO_STRONG);
			Dictionary<string, object> userTable = user.ToUser(), opponentTable = opponent.ToUser();
			int[] life = { user.Life, opponent.Life };
			Account[] side = { user, opponent };
			List<object> rounds = new List<object>();
			for (int r = 0; r < 10 && life[0] > 0 && life[1] > 0; r++)
			{
				int a = r % 2, d = 1 - a;
				bool dodge = random.Next(100) < 3 * side[d].Skills[2];
				bool crit = !dodge && random.Next(100) < 3 * side[a].Skills[4];
				int damage = dodge ? 0 : Math.Max(1, side[a].Skills[0] * 2 - side[d].Skills[1] + random.Next(3)) * (crit ? 2 : 1);
				damage = Math.Min(damage, life[d]);
				life[d] -= damage;
				rounds.Add(new Dictionary<string, object>
				{
					{ "attacker_id", side[a].Id }, { "damage", damage }, { "action", dodge ? "dodge" : crit ? "critical_attack" : "attack" },
				});
			}
			bool won = life[1] <= 0 || life[0] > 0 && user.Life - life[0] < opponent.Life - life[1];
			Account winner = won ? user : opponent, loser = won ? opponent : user;
			int gold = Math.Min(loser.Gold, Math.Max(1, loser.Gold / 10));
			int experience = won ? 5 * loser.Level : 1;
			loser.Gold -= gold;
			winner.Gold += gold;
			user.Experience += experience;
			while (user.Experience >= ServerState.ExperienceFor(user.Level + 1))
				user.Level++;
			user.Life = Math.Max(0, life[0]);
			if (opponent.Race != 4)
				opponent.Life = Math.Max(opponent.MaxLife / 2, life[1]);
			user.Fights--;
			user.FightTill = ServerState.Now + ServerState.FightRest;
			if (won)
				user.Wins++;
			else
				user.Losses++;
			user.FoundZombie = false;
			Dictionary<string, object> log = new Dictionary<string, object>
			{
				{ "id", ++fightLogs }, { "user", userTable }, { "user_items", Wrap(user.Items) }, { "opponent", opponentTable },
				{ "opponent_items", Wrap(opponent.Items) }, { "winner_id", winner.Id }, { "rounds", rounds },
				{ "money1", won ? gold : -gold }, { "experience", experience },
			};
			return new Dictionary<string, object> { { "fight_log", log }, { "current_user", UserTable(user) } };
		}

		int fightLogs;

		/// <summary>
		/// Ends the account's guard duty whose time is up: the pay for its hours, told by a
		/// GUARD_FINISHED event (kind 9).
		/// </summary>
		Account Settle(Account user, NameValueCollection form)
		{
			return Settle(user);
		}

		Account Settle(Account user)
		{
			if (user.GuardTill != 0 && user.GuardTill <= ServerState.Now)
			{
				int pay = user.GuardHours * ServerState.GuardPay;
				user.Gold += pay;
				user.GuardTill = 0;
				State.AddEvent(user, 9, new Dictionary<string, object> { { "money1", pay }, { "hours", user.GuardHours } });
			}
			if (user.CaveTill != 0 && user.CaveTill <= ServerState.Now)
			{
				int[] mine = ServerState.Mines[user.CaveMine - 1];
				bool found = random.Next(100) < mine[3];
				if (found)
					user.Shrooms += mine[2];
				user.CaveTill = 0;
				// SHROOMS_CAVE_SUCCESS (5) with the shrooms found, or SHROOMS_CAVE_FAIL (6).
				State.AddEvent(user, found ? 5 : 6, new Dictionary<string, object> { { "money2", found ? mine[2] : 0 } });
			}
			return user;
		}

		bool Busy(Account user)
		{
			return user.CaveTill != 0;
		}

		/// <summary>
		/// Mining in one of the three mines for its gold, from level 5, with some energy and
		/// nothing else running.
		/// </summary>
		Dictionary<string, object> StartMine(Account user, int id)
		{
			if (id < 1 || id > ServerState.Mines.Length)
				return Error(ErrorCode.GLOBAL_IN_ACTIVITY);
			if (user.Level < ServerState.MiningLevel)
				return Error(ErrorCode.ACTIVITY_SHROOMS_CAVE_LOW_LEVEL);
			if (Busy(user) || user.GuardTill != 0)
				return Error(ErrorCode.GLOBAL_IN_ACTIVITY);
			int[] mine = ServerState.Mines[id - 1];
			if (user.Gold < mine[0])
				return Error(ErrorCode.GLOBAL_NOT_ENOUGH_MONEY1);
			if (user.Energy <= 0)
				return Error(ErrorCode.ACTIVITY_QUEST_NOT_ENOUGH_ENERGY);
			user.Gold -= mine[0];
			user.CaveMine = id;
			user.CaveTill = ServerState.Now + mine[1] * 3600;
			return Vars("current_user", UserTable(user));
		}

		/// <summary>
		/// An alchemy game for an essence from the bag, from level 7: a field of random pieces, each
		/// column bottom first, deeper than the board so that it refills.
		/// </summary>
		Dictionary<string, object> Alchemy(Account user)
		{
			if (user.Level < ServerState.AlchemyLevel)
				return Error(ErrorCode.ACTIVITY_MATCH3_LOW_LEVEL);
			Dictionary<string, object> essence = user.Items.FirstOrDefault(i => (string)i["category"] == "essence" && !(i.ContainsKey("blocked") && (bool)i["blocked"]));
			if (essence == null)
				return Error(ErrorCode.ACTIVITY_MATCH3_HAS_NO_ESSENCE);
			user.Items.Remove(essence);
			user.AlchemyField = Enumerable.Range(0, ServerState.AlchemyWidth).Select(x => new string(Enumerable.Range(0, ServerState.AlchemyDepth)
				.Select(y => ServerState.AlchemyPieces[random.Next(ServerState.AlchemyPieces.Length)]).ToArray())).ToArray();
			return Vars("alchemy", new Dictionary<string, object>
			{
				{ "items", ServerState.AlchemyPieces }, { "game_field", string.Join(";", user.AlchemyField) },
				{ "fw", ServerState.AlchemyWidth }, { "fh", ServerState.AlchemyDepth },
			});
		}

		/// <summary>
		/// Plays the posted swaps ("x1y1x2y2;...") on the game's field as the client does: a swap of
		/// neighbours that makes a line of three or more clears it, the pieces above fall and the
		/// column refills from the field; cleared pieces score, every 3 a shroom.
		/// </summary>
		Dictionary<string, object> AlchemyPlay(Account user, string moves)
		{
			if (user.AlchemyField == null)
				return Error(ErrorCode.ACTIVITY_MATCH3_HAS_NO_ESSENCE);
			string[] field = user.AlchemyField;
			user.AlchemyField = null;
			int w = ServerState.AlchemyWidth, h = ServerState.AlchemyHeight;
			char[,] board = new char[w, h];
			int[] next = new int[w];
			for (int x = 0; x < w; x++)
				for (next[x] = 0; next[x] < h; next[x]++)
					board[x, next[x]] = field[x][next[x]];
			// The lines the pieces make as they land clear first, as on the client's board.
			int cleared = 0, found;
			while ((found = Clear(board, field, next)) > 0)
				cleared += found;
			foreach (string move in moves.Split(';', StringSplitOptions.RemoveEmptyEntries))
			{
				if (move.Length != 4 || !move.All(char.IsDigit))
					continue;
				int x1 = move[0] - '0', y1 = move[1] - '0', x2 = move[2] - '0', y2 = move[3] - '0';
				if (x1 >= w || x2 >= w || y1 >= ServerState.AlchemyRows || y2 >= ServerState.AlchemyRows || Math.Abs(x1 - x2) + Math.Abs(y1 - y2) != 1)
					continue;
				(board[x1, y1], board[x2, y2]) = (board[x2, y2], board[x1, y1]);
				while ((found = Clear(board, field, next)) > 0)
					cleared += found;
			}
			int won = cleared / ServerState.PiecesPerShroom;
			user.Shrooms += won;
			return Top("vars", new List<object>
			{
				Top("alchemy_result", new Dictionary<string, object> { { "alchemy_score", cleared }, { "won_money2", Top("money2", won) } }),
				Top("user", user.ToUser()),
			});
		}

		// Clears the lines of three or more in the played rows, lets the pieces above fall and
		// refills the columns from the field; gives the pieces cleared.
		static int Clear(char[,] board, string[] field, int[] next)
		{
			int w = board.GetLength(0), h = board.GetLength(1), rows = ServerState.AlchemyRows;
			bool[,] line = new bool[w, h];
			for (int a = 0; a < rows; a++)
				for (int b = 0; b + 2 < rows; b++)
				{
					if (a < w && board[a, b] == board[a, b + 1] && board[a, b] == board[a, b + 2])
						line[a, b] = line[a, b + 1] = line[a, b + 2] = true;
					if (b + 2 < w && board[b, a] == board[b + 1, a] && board[b, a] == board[b + 2, a])
						line[b, a] = line[b + 1, a] = line[b + 2, a] = true;
				}
			int count = 0;
			for (int x = 0; x < w; x++)
			{
				List<char> rest = new List<char>();
				for (int y = 0; y < h; y++)
					if (line[x, y])
						count++;
					else
						rest.Add(board[x, y]);
				while (rest.Count < h)
					rest.Add(next[x] < field[x].Length ? field[x][next[x]++] : ' ');
				for (int y = 0; y < h; y++)
					board[x, y] = rest[y];
			}
			return count;
		}

		static Dictionary<string, object> Recipe(int id)
		{
			string[] r = ServerState.Recipes[id - 1].Split(';');
			return Top("recipe", new Dictionary<string, object> { { "id", id }, { "ingredients", r[1] }, { "result_key", r[2] }, { "is_default", r[0] == "0" } });
		}

		// The recipes the player knows (those of his books), with the count of all and his balance.
		Dictionary<string, object> RecipesReply(Account user)
		{
			List<object> known = Enumerable.Range(1, ServerState.Recipes.Length).Where(id => int.Parse(ServerState.Recipes[id - 1].Split(';')[0]) <= user.MagicBook)
				.Select(id => (object)Recipe(id)).ToList();
			return Top("vars", new Dictionary<string, object>
			{
				{ "recipes", known }, { "recipe_total_count", ServerState.Recipes.Length }, { "current_user", UserTable(user) },
			});
		}

		/// <summary>
		/// The next magic book for its shrooms: its recipes join the known ones.
		/// </summary>
		Dictionary<string, object> BuyBook(Account user, int level)
		{
			if (level != user.MagicBook + 1 || level >= ServerState.BookPrices.Length)
				return Error(ErrorCode.GLOBAL_IN_ACTIVITY);
			if (user.Shrooms < ServerState.BookPrices[level])
				return Error(ErrorCode.GLOBAL_NOT_ENOUGH_MONEY2);
			user.Shrooms -= ServerState.BookPrices[level];
			user.MagicBook = level;
			return RecipesReply(user);
		}

		/// <summary>
		/// Brews the bag's ingredients of those ids: a known recipe of exactly them gives its item in
		/// the bag; any other mix is spent for nothing.
		/// </summary>
		Dictionary<string, object> Cook(Account user, string[] ids)
		{
			List<Dictionary<string, object>> used = ids.Select(id => user.Items.FirstOrDefault(i => i["id"].ToString() == id && (string)i["category"] == "ingredient")).ToList();
			if (used.Count == 0 || used.Contains(null))
				return Fail(DontHaveItem);
			foreach (Dictionary<string, object> i in used)
				user.Items.Remove(i);
			string mix = string.Join(" ", used.Select(i => (string)i["key"]).OrderBy(k => k));
			int found = Array.FindIndex(ServerState.Recipes, r => int.Parse(r.Split(';')[0]) <= user.MagicBook && r.Split(';')[1] == mix);
			if (found < 0)
				return Vars("cook_result", Top("result_item", "none"));
			string key = ServerState.Recipes[found].Split(';')[2];
			KeyValuePair<string, string[]> entry = ServerState.Catalogue.First(c => c.Value.Any(e => e.StartsWith(key + ";")));
			Dictionary<string, object> item = State.NewItem(entry.Key, entry.Value.First(e => e.StartsWith(key + ";")));
			user.Items.Add(item);
			Dictionary<string, object> recipe = (Dictionary<string, object>)Recipe(found + 1)["recipe"];
			return Vars("cook_result", new Dictionary<string, object> { { "result_item", Top("user_item", item) }, { "recipe", recipe } });
		}

		Dictionary<string, object> CancelMine(Account user)
		{
			if (!Busy(user))
				return Error(ErrorCode.GLOBAL_IN_ACTIVITY);
			user.CaveTill = 0;
			return Vars("current_user", UserTable(user));
		}

		/// <summary>
		/// Guard duty for 1 to 8 hours, at most 8 a day; past them it is resumed for its shroom price.
		/// Nothing else may run meanwhile.
		/// </summary>
		Dictionary<string, object> Guard(Account user, int hours, bool resume)
		{
			int today = ServerState.Now / 86400;
			if (user.GuardDay != today)
			{
				user.GuardDay = today;
				user.GuardServed = 0;
			}
			if (user.GuardTill != 0 || Busy(user))
				return Error(ErrorCode.GLOBAL_IN_ACTIVITY);
			if (hours < 1 || (!resume && hours + user.GuardServed > ServerState.GuardMaxHours))
				return Top("vars", new Dictionary<string, object>
				{
					{ "errorID", (int)ErrorCode.GUARD_USE_TIME_MORE_THAN_AVAILABLE }, { "guard_max_time", ServerState.GuardMaxHours }, { "time_left", user.GuardServed },
				});
			if (resume)
			{
				if (user.Shrooms < ServerState.GuardResumePrice)
					return Error(ErrorCode.GLOBAL_NOT_ENOUGH_MONEY2);
				user.Shrooms -= ServerState.GuardResumePrice;
			}
			user.GuardServed += hours;
			user.GuardHours = hours;
			user.GuardTill = ServerState.Now + hours * 3600;
			return Vars("current_user", UserTable(user));
		}

		Dictionary<string, object> CancelGuard(Account user)
		{
			if (user.GuardTill == 0)
				return Error(ErrorCode.GLOBAL_IN_ACTIVITY);
			user.GuardServed -= Math.Max(0, user.GuardTill - ServerState.Now) / 3600;
			user.GuardTill = 0;
			return Vars("current_user", UserTable(user));
		}

		/// <summary>
		/// A shroom ends the rest after a fight, and gives a fight back to a player who has none.
		/// </summary>
		Dictionary<string, object> EatShroom(Account user)
		{
			if (user.Shrooms < ServerState.EatShroomPrice)
				return Error(ErrorCode.GLOBAL_NOT_ENOUGH_MONEY2);
			user.Shrooms -= ServerState.EatShroomPrice;
			user.FightTill = 0;
			if (user.Fights <= 0)
				user.Fights = 1;
			return Vars("current_user", UserTable(user));
		}

		/// <summary>
		/// The oracle foretells the player's chance to win, in percent, from both sides' skills.
		/// </summary>
		Dictionary<string, object> Forecast(Account user, Account opponent)
		{
			if (opponent == null)
				return Error(ErrorCode.GLOBAL_USER_NOT_FOUND);
			if (user.Fights <= 0)
				return Error(ErrorCode.FIGHT_CANT_FIGHT_NO_FIGHTS);
			if (user.Shrooms < ServerState.ForecastPrice)
				return Error(ErrorCode.FIGHT_OPPONENT_IN_ACTIVITY);
			user.Shrooms -= ServerState.ForecastPrice;
			double mine = user.Skills.Sum() + user.Life / 10.0, theirs = opponent.Skills.Sum() + opponent.Life / 10.0;
			// A list of tables: each key is routed, the forecast beside the player's new balance.
			return Top("vars", new List<object> { Top("forecast_result", (int)Math.Round(100 * mine / (mine + theirs))), Top("user", user.ToUser()) });
		}
	}
}
