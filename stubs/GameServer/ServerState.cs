// Stands in for the game's server: the accounts, characters and tables it keeps, in memory only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace GameServerStub
{
	/// <summary>
	/// One account with its one character. Password is the md5 (hex) the client posts; Token is
	/// the session the client sends back as ?hs=.
	/// </summary>
	public partial class Account
	{
		public int Id;
		public string Mail = "";
		public string Password = "";
		public string Device = "";
		public string GuestKey = "";
		public string Locale = "";
		public string Token = "";
		public string InviteCode = "";
		public int RefererId;
		public int CreatedAt;
		public bool IsTemp = true;
		public string Name = "";
		public string Gender = "m";
		public int Race, Head, Body, Nose, Eyes, Mouth;
		public int Level = 1, Experience, Gold, Shrooms, Energy, Life;
		// attack, defence, agility, health, luck: the client's SkillID 1 to 5.
		public int[] Skills = new int[5];
		public int ScreenId = ServerState.ScreenIntro;
		public string TutorialStep = ServerState.NewTutorial;
		public bool InTutorial = true;
		public Dictionary<string, int> Buildings = ServerState.BuildingNames.ToDictionary(b => b, b => 0);
		public Dictionary<string, int> BuildingTill = new Dictionary<string, int>();
		public List<Dictionary<string, object>> Items = new List<Dictionary<string, object>>();
		public List<Dictionary<string, object>> Gifts = new List<Dictionary<string, object>>();

		public int MaxLife { get { return 50 + 10 * Skills[3]; } }

		/// <summary>
		/// The "user" table CharacterInfo.ApplyPlayerData reads.
		/// </summary>
		public Dictionary<string, object> ToUser()
		{
			Dictionary<string, object> user = new Dictionary<string, object>
			{
				{ "id", Id }, { "name", Name }, { "gender", Gender }, { "race", Race }, { "head", Head }, { "body", Body },
				{ "level", Level }, { "experience", Experience },
				{ "prev_level_experience", ServerState.ExperienceFor(Level) }, { "next_level_experience", ServerState.ExperienceFor(Level + 1) },
				{ "money1", Gold }, { "money2", Shrooms }, { "energy", Energy }, { "life", Life }, { "max_life", MaxLife },
				{ "attack", Skills[0] }, { "defence", Skills[1] }, { "agility", Skills[2] }, { "health", Skills[3] }, { "luck", Skills[4] },
				{ "screen_id", ScreenId }, { "is_temp", IsTemp }, { "tutorial_step", TutorialStep }, { "in_tutorial", InTutorial },
				{ "created_at", CreatedAt }, { "invite_code", InviteCode }, { "new_message_count", 0 }, { "is_friendly", IsFriendly },
			};
			foreach (KeyValuePair<string, int> b in Buildings)
				user[b.Key + "_level"] = b.Value;
			if (Mail != "")
				user["mail"] = Mail;
			if (!string.IsNullOrEmpty(Locale))
				user["locale"] = Locale;
			if (RefererId != 0)
				user["referer_id"] = RefererId;
			AddArenaFields(user);
			AddFairFields(user);
			AddTavernFields(user);
			AddGuildFields(user);
			return user;
		}

		// Fields an area adds to the "user" table (its fights, timers...), written in the area's file.
		partial void AddArenaFields(Dictionary<string, object> user);
		partial void AddFairFields(Dictionary<string, object> user);
		partial void AddTavernFields(Dictionary<string, object> user);
		partial void AddGuildFields(Dictionary<string, object> user);

		/// <summary>
		/// The "userbuildings" table CharacterInfo.LoadBuildingLevels reads; a treasury at level 0
		/// is left out, one above it carries its active_till.
		/// </summary>
		public Dictionary<string, object> ToBuildings()
		{
			Dictionary<string, object> table = new Dictionary<string, object>();
			foreach (KeyValuePair<string, int> b in Buildings)
			{
				bool treasury = b.Key.EndsWith("_treasury");
				if (treasury && b.Value == 0)
					continue;
				Dictionary<string, object> entry = new Dictionary<string, object> { { "level", b.Value } };
				if (treasury)
					entry["active_till"] = BuildingTill.ContainsKey(b.Key) ? BuildingTill[b.Key] : 0;
				table[b.Key] = entry;
			}
			return table;
		}
	}

	public partial class ServerState
	{
		public const int ScreenIntro = 15, ScreenVillage = 25;
		// NEW_SYSTEM with step 0, as the client reads tutorial_step (it takes one off the low byte).
		public const string NewTutorial = "2147483649";
		public static readonly string[] BuildingNames = { "stable", "wall", "road", "landscape", "tower", "golden_mine", "gold_treasury", "shrooms_treasury" };
		// The skills a new hero of race 1 (human), 2 (orc), 3 (elf) starts with.
		public static readonly Dictionary<int, int[]> RaceSkills = new Dictionary<int, int[]>
		{
			{ 1, new[] { 5, 5, 5, 5, 5 } }, { 2, new[] { 7, 6, 3, 6, 3 } }, { 3, new[] { 4, 3, 7, 4, 7 } },
		};
		public int StartGold = 100, StartShrooms = 10, StartEnergy = 100;
		// The prices table's change_skin_price: the client reads it as money2 and checks it against gold, so gold it takes.
		public int ChangeSkinPrice = 10;
		public int MarketMinLevel = 3;
		public int ResourcesTime = Now;
		// The version of the resources the check links (the first part of each link).
		public const string ResourcesVersion = "1.0.0.0";

		/// <summary>
		/// The language files beside the server (Locales/&lt;lang&gt;.txt), one a language.
		/// </summary>
		public static IEnumerable<string> LocaleFiles()
		{
			string folder = Path.Combine(Path.GetDirectoryName(typeof(ServerState).Assembly.Location), "Locales");
			return Directory.Exists(folder) ? Directory.GetFiles(folder, "*.txt").OrderBy(f => f) : Enumerable.Empty<string>();
		}

		public List<Account> Accounts = new List<Account>();
		// The "prices" table player/prices/ answers; each area adds its entries.
		public Dictionary<string, object> Prices = new Dictionary<string, object>();
		// Every session token handed out -> its account id; only the account's latest one is live.
		public Dictionary<string, int> Sessions = new Dictionary<string, int>();
		Random random = new Random();

		public static int Now { get { return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(); } }

		public static int ExperienceFor(int level)
		{
			return 50 * level * (level - 1);
		}

		/// <summary>
		/// Adds the experience; each level it reaches is told by a LEVEL_UP event (kind 13) with the new level.
		/// </summary>
		public void GainExperience(Account a, int experience)
		{
			a.Experience += experience;
			while (a.Experience >= ExperienceFor(a.Level + 1))
				AddEvent(a, 13, new Dictionary<string, object> { { "level", ++a.Level } });
		}

		/// <summary>
		/// A treasury whose time has run out closes (level 0), told by a BUILDING_EXPIRE event (kind 23) naming it.
		/// </summary>
		public void ExpireBuildings(Account a)
		{
			foreach (KeyValuePair<string, int> till in a.BuildingTill.Where(t => t.Value <= Now && a.Buildings[t.Key] > 0).ToList())
			{
				a.Buildings[till.Key] = 0;
				a.BuildingTill.Remove(till.Key);
				AddEvent(a, 23, new Dictionary<string, object> { { "userbuilding", till.Key } });
			}
		}

		public Account ById(int id)
		{
			return Accounts.FirstOrDefault(a => a.Id == id);
		}

		public Account ByMail(string mail)
		{
			if (string.IsNullOrEmpty(mail))
				return null;
			return Accounts.FirstOrDefault(a => string.Equals(a.Mail, mail, StringComparison.OrdinalIgnoreCase));
		}

		public Account BySession(string token)
		{
			if (string.IsNullOrEmpty(token) || !Sessions.ContainsKey(token))
				return null;
			Account a = ById(Sessions[token]);
			return a != null && a.Token == token ? a : null;
		}

		public bool NameTaken(string name, Account self)
		{
			return Accounts.Any(a => a != self && string.Equals(a.Name, name, StringComparison.OrdinalIgnoreCase));
		}

		public Account NewAccount(string device)
		{
			Account a = new Account { Id = Accounts.Count + 1, Device = device ?? "", CreatedAt = Now };
			a.InviteCode = "I" + (a.Id * 7919 + random.Next(1000)).ToString("X");
			// The news from before the account was made is in its news list, not shown at its login.
			a.NewsSeen = News.Count == 0 ? 0 : (int)News.Last()["id"];
			Accounts.Add(a);
			return a;
		}

		/// <summary>
		/// The account a login without password names by its key (channel id or device), made on
		/// first use.
		/// </summary>
		public Account Guest(string key, string device)
		{
			// An account that has been given a password is no guest's any more: it takes its password.
			Account a = Accounts.FirstOrDefault(x => x.GuestKey == key && x.Password == "");
			if (a == null)
			{
				a = NewAccount(device);
				a.GuestKey = key;
			}
			return a;
		}

		public string OpenSession(Account a)
		{
			a.Token = Guid.NewGuid().ToString("N").Substring(0, 16);
			Sessions[a.Token] = a.Id;
			return a.Token;
		}

		/// <summary>
		/// Gives a new (temporary) character its race skills and starting values.
		/// </summary>
		public void MakeHero(Account a)
		{
			a.IsTemp = false;
			a.Skills = (int[])(RaceSkills.ContainsKey(a.Race) ? RaceSkills[a.Race] : RaceSkills[1]).Clone();
			a.Gold = StartGold;
			a.Shrooms = StartShrooms;
			a.Energy = StartEnergy;
			a.Life = a.MaxLife;
			a.ScreenId = ScreenVillage;
		}

		static readonly string[] MaleStart = { "Bor", "Gar", "Thor", "Dal", "Ken", "Ur", "Mor", "Rag", "Bal", "Tor" };
		static readonly string[] MaleEnd = { "in", "ak", "en", "ulf", "or", "ic", "as", "grim", "dor" };
		static readonly string[] FemaleStart = { "Ela", "Mir", "Sel", "Lia", "Nor", "Ysa", "Tal", "Fey", "Ari" };
		static readonly string[] FemaleEnd = { "na", "ria", "wen", "ly", "eth", "ra", "sa", "lin" };

		/// <summary>
		/// count free names for the gender ("m" or "f"), letters and digits only, 3 to 15 long.
		/// </summary>
		public List<object> GenerateNames(string gender, int count)
		{
			bool female = gender == "f";
			List<object> names = new List<object>();
			while (names.Count < count)
			{
				string name = female
					? FemaleStart[random.Next(FemaleStart.Length)] + FemaleEnd[random.Next(FemaleEnd.Length)]
					: MaleStart[random.Next(MaleStart.Length)] + MaleEnd[random.Next(MaleEnd.Length)];
				if (NameTaken(name, null) || names.Contains(name))
					name += random.Next(10, 1000);
				if (!NameTaken(name, null) && !names.Contains(name))
					names.Add(name);
			}
			return names;
		}

		/// <summary>
		/// The "races" table HeroCreateHandler.LoadRaceSkills reads: race id -> skill name -> value.
		/// </summary>
		public Dictionary<string, object> RacesTable()
		{
			string[] skills = { "attack", "defence", "agility", "health", "luck" };
			Dictionary<string, object> races = new Dictionary<string, object>();
			foreach (KeyValuePair<int, int[]> race in RaceSkills)
			{
				Dictionary<string, object> values = new Dictionary<string, object>();
				for (int i = 0; i < skills.Length; i++)
					values[skills[i]] = race.Value[i];
				races[race.Key.ToString()] = values;
			}
			return races;
		}

		// The columns of each building's cost table after "level" and before money1;money2, in the
		// order the client's ServerTbl subclasses read them, and the highest level.
		static readonly Dictionary<string, Func<int, int[]>> BuildingColumns = new Dictionary<string, Func<int, int[]>>
		{
			{ "tower", l => new[] { 6 + 2 * l, 2 + l } },
			{ "wall", l => new[] { 5 * l, 2 * l } },
			{ "road", l => new[] { 5 * l, 4 * l } },
			{ "landscape", l => new[] { 4 * l, 3 * l } },
			{ "golden_mine", l => new[] { 10 * l } },
			{ "stable", l => new[] { 5 * l } },
			{ "gold_treasury", l => new[] { 7 * 86400, 10 * l, 100 * l } },
			{ "shrooms_treasury", l => new[] { 7 * 86400, 10 * l, 20 * l, 5 * l, 10 * l } },
		};

		public static int MaxBuildingLevel(string building)
		{
			return building.EndsWith("_treasury") ? 2 : 5;
		}

		/// <summary>
		/// Cost of a building level: money1 (gold), money2 (shrooms).
		/// </summary>
		public static int[] BuildingCost(int level)
		{
			return new[] { 300 * level * level, 2 * level };
		}

		static string BuildingTable(string building)
		{
			List<string> rows = new List<string>();
			for (int l = 0; l <= MaxBuildingLevel(building); l++)
				rows.Add(string.Join(";", new[] { l }.Concat(BuildingColumns[building](l)).Concat(BuildingCost(l))));
			return string.Join("\n", rows);
		}

		/// <summary>
		/// The "config" table GameConfig2.Init reads.
		/// </summary>
		public Dictionary<string, object> ConfigTable()
		{
			// The languages that have a file: the client's language id, its file and its name.
			Dictionary<string, object> languages = new Dictionary<string, object>();
			string[] names = { "10:en:English", "30:ru:Русский", "15:de:Deutsch", "27:pl:Polski", "6:cn:中文" };
			List<string> files = LocaleFiles().Select(f => Path.GetFileNameWithoutExtension(f)).ToList();
			foreach (string[] parts in names.Select(n => n.Split(':')).Where(p => files.Contains(p[1])))
				languages[parts[0]] = new Dictionary<string, object> { { "locale", parts[2] }, { "position", languages.Count } };
			Dictionary<string, object> buildings = new Dictionary<string, object>();
			foreach (string b in BuildingColumns.Keys.Where(k => !k.EndsWith("_treasury")))
				buildings[b] = BuildingTable(b);
			buildings["treasury"] = new Dictionary<string, object>
			{
				{ "gold_treasury", BuildingTable("gold_treasury") }, { "shrooms_treasury", BuildingTable("shrooms_treasury") },
			};
			return new Dictionary<string, object>
			{
				{ "languages", languages }, { "default_language", "en" }, { "market_min_level", MarketMinLevel }, { "environment", Environment }, { "buildings", buildings }, { "guild_buildings", GuildBuildingTables() },
			};
		}
	}
}
