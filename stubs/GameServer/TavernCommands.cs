// Stands in for the game's server: the tavern's bartender and the stranger's quests with their fights.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace GameServerStub
{
	public partial class Account
	{
		// The quests the stranger offers, the one running (null for none) and when it ends.
		public List<Dictionary<string, object>> Quests;
		public Dictionary<string, object> Quest;
		public int QuestTill, QuestLength;

		partial void AddTavernFields(Dictionary<string, object> user)
		{
			int rest = Quest == null ? 0 : Math.Max(0, QuestTill - ServerState.Now);
			user["quest_timer"] = rest;
			user["quest_timer_length"] = Quest == null ? 0 : QuestLength;
		}
	}

	public partial class ServerState
	{
		// The client's CharacterInfo.MaxEnergy; a skip's price in shrooms.
		public const int MaxEnergy = 120, SkipQuestPrice = 2, HiddenObjectHelpPrice = 1;
		// Each drink: name, energy it gives back (percent of the most), price in shrooms.
		public static readonly object[][] Drinks = { new object[] { "shot", 10, 1 }, new object[] { "cocktail", 25, 2 }, new object[] { "beer", 50, 4 } };
		static readonly string[] QuestNames = { "Rats in the cellar", "The lost caravan", "Bandits at the mill", "The witch of the marsh" };
		// The monster each quest fights: the body of a boss (2 rat, 7 troll, 4 skeleton, 8 granny).
		public static readonly int[] QuestBosses = { 2, 7, 4, 8 };
		// The mini-games a quest may come with (EQuestGame): none, jigsaw swap, 15-puzzle, hidden objects.
		public static readonly int[] QuestGames = { 1, 2024, 2025, 2026 };
		public int FightLogCount;
		public Dictionary<int, Dictionary<string, object>> QuestLogs = new Dictionary<int, Dictionary<string, object>>();

		/// <summary>
		/// Three quests by the hero's level: each takes more energy and time and gives more.
		/// </summary>
		public List<Dictionary<string, object>> NewQuests(Account a)
		{
			List<Dictionary<string, object>> quests = new List<Dictionary<string, object>>();
			int first = random.Next(QuestGames.Length);
			for (int i = 0; i < 3; i++)
			{
				int id = 1 + random.Next(QuestNames.Length);
				int game = QuestGames[(first + i) % QuestGames.Length];
				string[] rewards = { "time", "gold", "shrooms", "tokens" };
				quests.Add(new Dictionary<string, object>
				{
					{ "id", id }, { "name", QuestNames[id - 1] }, { "message", "Help the tavern's stranger: " + QuestNames[id - 1].ToLower() + "." },
					{ "min_level", 10 + 10 * i }, { "location_id", id }, { "decor_id", 0 },
					{ "money1", (5 + 5 * i) * a.Level }, { "experience", (3 + 3 * i) * a.Level }, { "duration", 120 + 120 * i },
					{ "minigame", new Dictionary<string, object>
						{
							{ "type", game }, { "games", Enumerable.Range(0, 8).Select(s => (object)QuestGames[(s + game) % QuestGames.Length]).ToList() },
							{ "rewards", new Dictionary<string, object> { { "time", 60 }, { "gold", 10 * a.Level }, { "shrooms", 1 }, { "tokens", 2 } } },
							{ "reward", rewards[random.Next(rewards.Length)] }, { "duration", 120 }, { "grid", QuestGrid(game) }, { "pack", "1" }, { "scale", 1 },
						}
					},
				});
			}
			return quests;
		}

		/// <summary>
		/// The layout a mini-game starts from: for the jigsaw a shuffled 3x3 picture (rows by ';'),
		/// for the 15-puzzle the solved one (0 the gap in the last cell) after 40 random slides of
		/// the gap, for the hidden objects the ids of five of the location's twelve objects.
		/// </summary>
		string QuestGrid(int game)
		{
			if (game == 2026)
				return string.Join(",", Enumerable.Range(3001, 12).OrderBy(x => random.Next()).Take(5));
			int[,] cells = new int[3, 3];
			List<int> order = Enumerable.Range(1, 9).OrderBy(x => random.Next()).ToList();
			for (int i = 0; i < 9; i++)
				cells[i % 3, i / 3] = game == 2025 ? (i + 1) % 9 : order[i];
			for (int i = 0; game == 2025 && i < 40; i++)
				Slide(cells, "lrud"[random.Next(4)]);
			return Grid(cells);
		}

		static string Grid(int[,] cells)
		{
			return string.Join(";", Enumerable.Range(0, cells.GetLength(1)).Select(y => string.Join(",", Enumerable.Range(0, cells.GetLength(0)).Select(x => cells[x, y]))));
		}

		/// <summary>
		/// The gap (0) moves a cell left, right, up or down, as GUIPuzzle15Handler.AddToHits names the
		/// move; a move off the board is not made.
		/// </summary>
		static void Slide(int[,] cells, char move)
		{
			int gap = Enumerable.Range(0, cells.Length).First(i => cells[i % cells.GetLength(0), i / cells.GetLength(0)] == 0);
			int x = gap % cells.GetLength(0), y = gap / cells.GetLength(0);
			int nx = x + (move == 'l' ? -1 : move == 'r' ? 1 : 0), ny = y + (move == 'u' ? -1 : move == 'd' ? 1 : 0);
			if (nx < 0 || ny < 0 || nx >= cells.GetLength(0) || ny >= cells.GetLength(1))
				return;
			cells[x, y] = cells[nx, ny];
			cells[nx, ny] = 0;
		}

		/// <summary>
		/// Where hidden object 3001..3012 lies on a location's 800x480 picture (x, y, width, height),
		/// as the data files Resources/ho_NN_1 place it: four columns of three.
		/// </summary>
		static int[] HiddenObjectBox(int id)
		{
			int k = id - 3001;
			return new[] { 40 + 190 * (k % 4), 50 + 140 * (k / 4), 120, 90 };
		}

		/// <summary>
		/// Whether the moves a mini-game sends win it: the jigsaw's swaps ("x1,y1:x2,y2;...") or the
		/// 15-puzzle's gap moves ("lrud...") must leave the picture whole; the hidden objects' taps
		/// ("x,y;...") must hit every object to find.
		/// </summary>
		public static bool WinsMiniGame(int game, string grid, string moves)
		{
			if (game == 2026)
			{
				List<float[]> taps = moves.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(t => t.Split(',').Select(v => float.TryParse(v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float n) ? n : float.NaN).ToArray()).ToList();
				return grid.Split(',').Select(int.Parse).Select(HiddenObjectBox).All(b => taps.Any(t => t[0] >= b[0] && t[0] <= b[0] + b[2] && t[1] >= b[1] && t[1] <= b[1] + b[3]));
			}
			string[][] rows = grid.Split(';').Select(r => r.Split(',')).ToArray();
			int[,] cells = new int[rows[0].Length, rows.Length];
			for (int y = 0; y < rows.Length; y++)
				for (int x = 0; x < rows[y].Length; x++)
					cells[x, y] = int.Parse(rows[y][x]);
			if (game == 2025)
				foreach (char move in moves)
					Slide(cells, move);
			else
				foreach (string swap in moves.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
				{
					int[] p = swap.Split(':', ',').Select(int.Parse).ToArray();
					int cell = cells[p[0], p[1]];
					cells[p[0], p[1]] = cells[p[2], p[3]];
					cells[p[2], p[3]] = cell;
				}
			for (int i = 0; i < cells.Length; i++)
				if (cells[i % cells.GetLength(0), i / cells.GetLength(0)] != (game == 2025 ? (i + 1) % cells.Length : i + 1))
					return false;
			return true;
		}
	}

	public partial class GameServer
	{
		partial void AddTavernCommands()
		{
			State.Prices["skip_quest_timer"] = Top("price", new Dictionary<string, object> { { "money1", 0 }, { "money2", ServerState.SkipQuestPrice } });
			own.Add("tavern/bartender/", (u, f) => Vars("bartender", ServerState.Drinks.Select(d => (object)new Dictionary<string, object> { { "name", d[0] }, { "energy", d[1] }, { "money2", d[2] } }).ToList()));
			own.Add("tavern/drink/", (u, f) => Drink(u, Int(f["round"])));
			own.Add("tavern/list/", (u, f) => Vars("quests", (SettleQuest(u).Quests ?? (u.Quests = State.NewQuests(u))).Cast<object>().ToList()));
			own.Add("tavern/start_quest/", (u, f) => StartQuest(SettleQuest(u), Int(f["id"])));
			own.Add("tavern/current_quest/", (u, f) => SettleQuest(u).Quest == null ? Error(ErrorCode.GLOBAL_USER_NOT_FOUND) : Top("current_quest", u.Quest));
			own.Add("tavern/skip_quest/", (u, f) => SkipQuest(SettleQuest(u)));
			own.Add("tavern/cancel_quest/", (u, f) => CancelQuest(SettleQuest(u)));
			own.Add("tavern/play_mini_game/", (u, f) => PlayMiniGame(SettleQuest(u), f["moves"] ?? ""));
			own.Add("tavern/pay_for_ho_help/", (u, f) => PayForHelp(u));
			// The client's quest timer, run out, sends the blank request: it brings the quest's result.
			Command blank = own["player/blank/"];
			own["player/blank/"] = (u, f) => blank(SettleQuest(u), f);
		}

		/// <summary>
		/// A drink gives back its share of the most energy for its price; full energy drinks nothing.
		/// </summary>
		Dictionary<string, object> Drink(Account user, int round)
		{
			if (round < 0 || round >= ServerState.Drinks.Length)
				return Error(ErrorCode.GLOBAL_USER_NOT_FOUND);
			object[] drink = ServerState.Drinks[round];
			if (user.Energy >= ServerState.MaxEnergy)
				return Error(ErrorCode.ACTIVITY_BARTENDER_HAVE_MAX_ENERGY);
			if (user.Shrooms < (int)drink[2])
				return Error(ErrorCode.GLOBAL_NOT_ENOUGH_MONEY2);
			user.Shrooms -= (int)drink[2];
			user.Energy = Math.Min(ServerState.MaxEnergy, user.Energy + ServerState.MaxEnergy * (int)drink[1] / 100);
			return Vars("current_user", UserTable(user));
		}

		/// <summary>
		/// Starts the quest at that index of the list offered: it takes its energy (min_level) and
		/// runs for its duration; too little life (under 3%) or a quest running refuses it.
		/// </summary>
		Dictionary<string, object> StartQuest(Account user, int index)
		{
			if (user.Quest != null)
				return Error(ErrorCode.ACTIVITY_QUEST_ALREADY_QUEST);
			if (user.Quests == null || index < 0 || index >= user.Quests.Count)
				return Error(ErrorCode.GLOBAL_USER_NOT_FOUND);
			Dictionary<string, object> quest = user.Quests[index];
			if (user.Energy < (int)quest["min_level"])
				return Error(ErrorCode.ACTIVITY_QUEST_NOT_ENOUGH_ENERGY);
			if (user.Life * 100 < 3 * user.MaxLife)
				return Error(ErrorCode.ACTIVITY_QUEST_NOT_ENOUGH_HEALTH);
			user.Energy -= (int)quest["min_level"];
			user.Quest = quest;
			user.QuestLength = (int)quest["duration"];
			user.QuestTill = ServerState.Now + user.QuestLength;
			// The quest timer comes with the next full update: the client opens the game selector
			// only while it does not run yet.
			Dictionary<string, object> table = user.ToUser();
			table.Remove("quest_timer");
			table.Remove("quest_timer_length");
			return Vars("current_user", Top("user", table));
		}

		/// <summary>
		/// Ends the quest now for shrooms; its result comes with the reply's events.
		/// </summary>
		Dictionary<string, object> SkipQuest(Account user)
		{
			if (user.Quest == null)
				return Error(ErrorCode.GLOBAL_USER_NOT_FOUND);
			if (user.Shrooms < ServerState.SkipQuestPrice)
				return Error(ErrorCode.GLOBAL_NOT_ENOUGH_MONEY2);
			user.Shrooms -= ServerState.SkipQuestPrice;
			user.QuestTill = ServerState.Now;
			int id = FinishQuest(user);
			return Top("vars", new Dictionary<string, object> { { "fight_log", State.QuestLogs[id] }, { "current_user", UserTable(user) } });
		}

		/// <summary>
		/// The running quest's mini-game: a win pays its chosen reward (time comes off the quest timer).
		/// </summary>
		Dictionary<string, object> PlayMiniGame(Account user, string moves)
		{
			if (user.Quest == null)
				return Error(ErrorCode.GLOBAL_USER_NOT_FOUND);
			Dictionary<string, object> game = (Dictionary<string, object>)user.Quest["minigame"];
			// A quest's game pays once.
			bool won = !game.ContainsKey("won") && ServerState.WinsMiniGame((int)game["type"], (string)game["grid"], moves);
			if (won)
			{
				game["won"] = true;
				string reward = (string)game["reward"];
				int value = (int)((Dictionary<string, object>)game["rewards"])[reward];
				if (reward == "time")
					user.QuestTill -= value;
				else if (reward == "gold")
					user.Gold += value;
				else if (reward == "shrooms")
					user.Shrooms += value;
				else
					user.Tokens += value;
			}
			// The client reads the other keys of vars only when no user is among them: the user goes on top.
			Dictionary<string, object> reply = Vars("minigame_result", won);
			reply["current_user"] = UserTable(user);
			return reply;
		}

		/// <summary>
		/// A hint in the hidden objects costs a shroom.
		/// </summary>
		Dictionary<string, object> PayForHelp(Account user)
		{
			if (user.Quest == null)
				return Error(ErrorCode.GLOBAL_USER_NOT_FOUND);
			if (user.Shrooms < ServerState.HiddenObjectHelpPrice)
				return Error(ErrorCode.GLOBAL_NOT_ENOUGH_MONEY2);
			user.Shrooms -= ServerState.HiddenObjectHelpPrice;
			return Vars("current_user", UserTable(user));
		}

		Dictionary<string, object> CancelQuest(Account user)
		{
			if (user.Quest == null)
				return Error(ErrorCode.GLOBAL_USER_NOT_FOUND);
			user.Quest = null;
			user.Quests = null;
			return Vars("current_user", UserTable(user));
		}

		bool questLogsServed;

		/// <summary>
		/// fight/get_log/ answers a quest fight's log by its id and hands other ids on to the arena's
		/// answer, if any; joined once the areas have all added their commands.
		/// </summary>
		void ServeQuestLogs()
		{
			if (questLogsServed)
				return;
			questLogsServed = true;
			Command other = own.ContainsKey("fight/get_log/") ? own["fight/get_log/"] : null;
			own["fight/get_log/"] = (u, f) => State.QuestLogs.ContainsKey(Int(f["id"])) ? Vars("fight_log", State.QuestLogs[Int(f["id"])])
				: other != null ? other(u, f) : Error(ErrorCode.GLOBAL_USER_NOT_FOUND);
		}

		Account SettleQuest(Account user)
		{
			if (user.Quest != null && user.QuestTill <= ServerState.Now)
				FinishQuest(user);
			return user;
		}

		/// <summary>
		/// The quest's fight against its monster (of the hero's level): rounds until one falls (at
		/// most 10, then the one hurt least wins). A win pays the quest's gold and experience. The
		/// result is a QUEST_SUCCESS (7) or QUEST_FAIL (8) event naming the fight's log.
		/// </summary>
		int FinishQuest(Account user)
		{
			Dictionary<string, object> quest = user.Quest;
			Random random = new Random();
			int[] monster = { Math.Max(1, user.Skills.Max() - 1), user.Skills[1], user.Skills[2] };
			int monsterLife = user.MaxLife * 3 / 4;
			Dictionary<string, object> monsterTable = new Dictionary<string, object>
			{
				{ "id", 100000 + (int)quest["id"] }, { "name", (string)quest["name"] }, { "level", user.Level }, { "race", 4 }, { "gender", "m" }, { "body", ServerState.QuestBosses[(int)quest["id"] - 1] },
				{ "life", monsterLife }, { "max_life", monsterLife }, { "attack", monster[0] }, { "defence", monster[1] }, { "agility", monster[2] },
			};
			int[] life = { user.Life, monsterLife };
			int[] attack = { user.Skills[0], monster[0] }, defence = { user.Skills[1], monster[1] };
			List<object> rounds = new List<object>();
			for (int r = 0; r < 10 && life[0] > 0 && life[1] > 0; r++)
			{
				int a = r % 2, d = 1 - a;
				int damage = Math.Min(life[d], Math.Max(1, attack[a] * 2 - defence[d] + random.Next(3)));
				life[d] -= damage;
				rounds.Add(new Dictionary<string, object> { { "attacker_id", a == 0 ? user.Id : monsterTable["id"] }, { "damage", damage }, { "action", "attack" } });
			}
			bool won = life[1] <= 0 || life[0] > 0 && user.Life - life[0] < monsterLife - life[1];
			Dictionary<string, object> userTable = user.ToUser();
			int gold = won ? (int)quest["money1"] : 0, experience = won ? (int)quest["experience"] : 0;
			user.Gold += gold;
			State.GainExperience(user, experience);
			user.Life = Math.Max(0, life[0]);
			int id = ++State.FightLogCount + 500000;
			State.QuestLogs[id] = new Dictionary<string, object>
			{
				{ "id", id }, { "user", userTable }, { "user_items", Wrap(user.Items) }, { "opponent", monsterTable }, { "opponent_items", new List<object>() },
				{ "winner_id", won ? user.Id : monsterTable["id"] }, { "rounds", rounds }, { "money1", gold }, { "experience", experience },
			};
			Dictionary<string, object> ev = new Dictionary<string, object>(quest);
			ev.Remove("minigame");
			ev["fight_log_id"] = id;
			ev["quest_name"] = quest["name"];
			ev["location"] = quest["location_id"];
			ev["money1"] = gold;
			ev["experience"] = experience;
			State.AddEvent(user, won ? 7 : 8, ev);
			ServeQuestLogs();
			user.Quest = null;
			user.Quests = null;
			return id;
		}
	}
}
