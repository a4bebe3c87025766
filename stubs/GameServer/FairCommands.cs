// Stands in for the game's server: the shroom dealer, the slot machine and the fair's games.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text.Json;

namespace GameServerStub
{
	public partial class Account
	{
		// money4: the slot machine's tokens; each spin takes one.
		public int Tokens = 20;
		public int Arms;
		// The wheel is offered a day after the last spin; a new account counts from its making.
		public int WheelPlayTime = ServerState.Now;
		// A slot machine win waits for slot_machine_finish (or is doubled or lost by the mini game).
		public int SlotWin;
		public bool SlotWinShrooms;
		public bool ArcherStarted;
		public int ThimblesBet;
		public HashSet<string> PurchaseTokens = new HashSet<string>();

		partial void AddFairFields(Dictionary<string, object> user)
		{
			user["money4"] = Tokens;
			user["archer_price"] = ServerState.ArcherPrice;
			user["wheel_last_play_time"] = WheelPlayTime;
		}
	}

	public partial class ServerState
	{
		// The environment the config names ("test" lets the client open the forge).
		public string Environment = string.Empty;
		public const int ArcherPrice = 5;
		public const int ThimblesBetPerLevel = 10;
		public const int RateForOneDollar = 10;
		// The mgates channel's price of a dollar in its currency (ARM).
		public const int DollarToArm = 30;
		// Bonus shrooms by pack size (the prices' money2_bonus_packs): shroom range -> bonus.
		public static readonly Dictionary<string, object> BonusPacks = new Dictionary<string, object> { { "100..349", 10 }, { "350..100000", 50 } };
		// The slot machine's combinations comb_01..comb_11 and what each pays, times the bet.
		public static readonly int[] SlotCoeffs = { 100, 50, 30, 20, 15, 10, 8, 6, 5, 3, 1 };
		public int JackpotGold = 1000, JackpotShrooms = 50, JackpotMinGold = 50, JackpotMinShrooms = 5;
		// Wheel prizes: each is one money key and its amount.
		public static readonly string[][] WheelPrizes =
		{
			new[] { "money1", "50" }, new[] { "money1", "100" }, new[] { "money1", "250" }, new[] { "money2", "2" },
			new[] { "money2", "5" }, new[] { "money4", "5" }, new[] { "money4", "10" }, new[] { "money1", "500" },
		};
		// What the fair's games draw next (reels, cups, wheel prizes, doubles); empty: a random draw.
		public Queue<int> Rolls = new Queue<int>();
		Random dice = new Random();

		public int Roll(int count)
		{
			return Rolls.Count > 0 ? Rolls.Dequeue() % count : dice.Next(count);
		}

		public static int BonusFor(int shrooms)
		{
			foreach (KeyValuePair<string, object> pack in BonusPacks)
			{
				string[] range = pack.Key.Split("..");
				if (shrooms >= int.Parse(range[0]) && shrooms <= int.Parse(range[1]))
					return (int)pack.Value;
			}
			return 0;
		}

		/// <summary>
		/// The combination three reels make: symbols 1 artifact, 2 mushroom, 3 gold, 4 clover,
		/// 5 horseshoe, 6 eye, 7 minion, 8 shovel, 9 nothing; null when they make none.
		/// </summary>
		public static string SlotCombination(int[] reels)
		{
			int[] three = { 1, 2, 3, 4, 5 };
			if (reels[0] == reels[1] && reels[1] == reels[2])
			{
				int s = reels[0];
				if (s <= 5)
					return "comb_" + s.ToString("00");
				if (s == 6 || s == 7)
					return "comb_" + (s + 1).ToString("00");
				if (s == 8)
					return "comb_09";
			}
			if (reels.Count(r => r == 1) == 2)
				return "comb_06";
			int shovels = reels.Count(r => r == 8);
			return shovels == 2 ? "comb_10" : shovels == 1 ? "comb_11" : null;
		}
	}

	public partial class GameServer
	{
		partial void AddFairCommands()
		{
			// The prices the dealer reads.
			State.Prices["money2_bonus_packs"] = ServerState.BonusPacks;
			State.Prices["rate_for_one_dollar"] = ServerState.RateForOneDollar;
			State.Prices["dealer_dollar_to_arm"] = ServerState.DollarToArm;
			own.Add("dealer/add_gold/", AddGold);
			own.Add("dealer/mgates_balance/", (u, f) => Vars("arm", u.Arms));
			own.Add("dealer/buy_shrooms_market_v3/", BuyShrooms);
			own.Add("dealer/invite/", (u, f) => Vars("invite_url", Host + "invite/?code=" + u.InviteCode));
			own.Add("dealer/invite_code/", InviteCode);
			own.Add("gambling/slot_machine_index/", (u, f) => Top("slot_machine", SlotTable(false)));
			own.Add("gambling/start_slot_machine/", StartSlot);
			own.Add("gambling/slot_machine_finish/", FinishSlot);
			own.Add("gambling/slot_machine_mini_game/", SlotDouble);
			own.Add("fair/init_wheel/", (u, f) => Top("wheel_of_fortune", Top("user", new Dictionary<string, object> { { "wheel_last_play_time", u.WheelPlayTime } })));
			own.Add("fair/play_wheel/", PlayWheel);
			own.Add("fair/init_thimbles/", (u, f) => Top("init_thimbles", Top("bet", ServerState.ThimblesBetPerLevel * u.Level)));
			own.Add("fair/start_thimbles/", StartThimbles);
			own.Add("fair/play_thimbles/", PlayThimbles);
			own.Add("fair/start_archer/", StartArcher);
			own.Add("fair/finish_archer/", FinishArcher);
		}

		// A game's reply key with the player's new state beside it (a user table in "vars" would
		// keep the game's key from being read).
		static Dictionary<string, object> WithUser(Account u, string key, object value)
		{
			Dictionary<string, object> reply = value is Dictionary<string, object> ? Top(key, value) : Vars(key, value);
			reply["current_user"] = UserTable(u);
			return reply;
		}

		/// <summary>
		/// Shrooms for gold: n shrooms give round(n^1.5 / 0.188) gold, as the dealer's table shows.
		/// </summary>
		Dictionary<string, object> AddGold(Account u, NameValueCollection f)
		{
			int shrooms = Int(f["money2"]);
			if (shrooms <= 0 || u.Shrooms < shrooms)
				return Error(ErrorCode.GLOBAL_NOT_ENOUGH_MONEY2);
			u.Shrooms -= shrooms;
			u.Gold += (int)Math.Round(Math.Pow(shrooms, 1.5) / 0.188, MidpointRounding.AwayFromZero);
			return Top("current_user", UserTable(u));
		}

		/// <summary>
		/// A store purchase the client hands on (the store's purchase data and its signature): the
		/// product "shrooms_<dollars>" gives dollars times the rate plus the pack's bonus, once per
		/// purchase token.
		/// </summary>
		Dictionary<string, object> BuyShrooms(Account u, NameValueCollection f)
		{
			string product = "", token = "";
			try
			{
				JsonElement data = JsonDocument.Parse(f["data"] ?? "").RootElement;
				product = data.GetProperty("productId").GetString();
				token = data.GetProperty("purchaseToken").GetString();
			}
			catch (Exception)
			{
			}
			int dollars = Int(new string(product.SkipWhile(c => !char.IsDigit(c)).ToArray()));
			bool credited = dollars > 0 && token != "" && u.PurchaseTokens.Add(token);
			if (credited)
			{
				int shrooms = dollars * ServerState.RateForOneDollar;
				u.Shrooms += shrooms + ServerState.BonusFor(shrooms);
			}
			return WithUser(u, "market_v3", new Dictionary<string, object> { { "token", token }, { "result", credited } });
		}

		Dictionary<string, object> InviteCode(Account u, NameValueCollection f)
		{
			string code = (f["invite"] ?? "").Trim();
			if (code == "")
				return Error(ErrorCode.INVITE_CODE_CANT_BE_BLANK);
			if (u.RefererId != 0)
				return Error(ErrorCode.USER_ALREADY_HAVE_REFERER);
			Account referer = State.Accounts.FirstOrDefault(a => a != u && string.Equals(a.InviteCode, code, StringComparison.OrdinalIgnoreCase));
			if (referer == null)
				return Error(ErrorCode.NO_REFERER_WITH_THIS_INVITE_CODE);
			u.RefererId = referer.Id;
			return Vars("referer", new Dictionary<string, object> { { "referer_id", referer.Id }, { "referer_name", referer.Name } });
		}

		Dictionary<string, object> SlotTable(bool jackpotOnly)
		{
			Dictionary<string, object> table = new Dictionary<string, object>
			{
				{ "jackpot", new Dictionary<string, object>
					{
						{ "money1", State.JackpotGold }, { "money2", State.JackpotShrooms },
						{ "min_bet_money1", State.JackpotMinGold }, { "min_bet_money2", State.JackpotMinShrooms },
					} },
			};
			if (!jackpotOnly)
				table["combinations"] = Enumerable.Range(1, ServerState.SlotCoeffs.Length)
					.ToDictionary(i => "comb_" + i.ToString("00"), i => (object)ServerState.SlotCoeffs[i - 1]);
			return table;
		}

		/// <summary>
		/// A spin: takes a token and the bet (gold or shrooms), draws three reels and keeps what
		/// their combination pays (with the jackpot on three artifacts and a bet of its minimum)
		/// for slot_machine_finish.
		/// </summary>
		Dictionary<string, object> StartSlot(Account u, NameValueCollection f)
		{
			int gold = Int(f["money1"]), shrooms = Int(f["money2"]);
			int bet = gold > 0 ? gold : shrooms;
			if (u.Tokens <= 0 || bet <= 0)
				return Error(ErrorCode.GLOBAL_NOT_ENOUGH_MONEY4);
			if (gold > 0 ? u.Gold < gold : u.Shrooms < shrooms)
				return Error(gold > 0 ? ErrorCode.GLOBAL_NOT_ENOUGH_MONEY1 : ErrorCode.GLOBAL_NOT_ENOUGH_MONEY2);
			u.Tokens--;
			if (gold > 0)
				u.Gold -= gold;
			else
				u.Shrooms -= shrooms;
			int[] reels = { State.Roll(9) + 1, State.Roll(9) + 1, State.Roll(9) + 1 };
			string combination = ServerState.SlotCombination(reels);
			Dictionary<string, object> result = SlotTable(true);
			result["result"] = reels.Cast<object>().ToList();
			if (combination != null)
			{
				int win = ServerState.SlotCoeffs[int.Parse(combination.Substring(5)) - 1] * bet;
				if (combination == "comb_01" && bet >= (gold > 0 ? State.JackpotMinGold : State.JackpotMinShrooms))
					win += gold > 0 ? State.JackpotGold : State.JackpotShrooms;
				u.SlotWin = win;
				u.SlotWinShrooms = gold == 0;
				result["combination"] = combination;
				result["can_play_mini"] = true;
			}
			return WithUser(u, "slot_machine_result", result);
		}

		Dictionary<string, object> FinishSlot(Account u, NameValueCollection f)
		{
			if (u.SlotWinShrooms)
				u.Shrooms += u.SlotWin;
			else
				u.Gold += u.SlotWin;
			u.SlotWin = 0;
			return Top("current_user", UserTable(u));
		}

		// Double or nothing on the waiting win.
		Dictionary<string, object> SlotDouble(Account u, NameValueCollection f)
		{
			bool win = u.SlotWin > 0 && State.Roll(2) == 0;
			u.SlotWin = win ? u.SlotWin * 2 : 0;
			return Top("slot_machine_mini_game", Top("win", win));
		}

		/// <summary>
		/// One spin a day: the eight prizes round the wheel, the first (w1) the one won.
		/// </summary>
		Dictionary<string, object> PlayWheel(Account u, NameValueCollection f)
		{
			if (ServerState.Now - u.WheelPlayTime < 86400)
				return Error(ErrorCode.MINI_GAME_WHEEL_WAIT_1_DAY);
			u.WheelPlayTime = ServerState.Now;
			List<string[]> prizes = ServerState.WheelPrizes.ToList();
			Dictionary<string, object> wheel = new Dictionary<string, object>();
			for (int i = 1; i <= 8; i++)
			{
				string[] prize = prizes[State.Roll(prizes.Count)];
				prizes.Remove(prize);
				wheel["w" + i] = Top(prize[0], int.Parse(prize[1]));
				if (i == 1)
					Credit(u, prize[0], int.Parse(prize[1]));
			}
			return WithUser(u, "wheel_of_fortune_result", wheel);
		}

		static void Credit(Account u, string money, int amount)
		{
			if (money == "money1")
				u.Gold += amount;
			else if (money == "money2")
				u.Shrooms += amount;
			else
				u.Tokens += amount;
		}

		Dictionary<string, object> StartThimbles(Account u, NameValueCollection f)
		{
			int bet = Int(f["money1"]);
			if (bet <= 0 || u.Gold < bet)
				return Error(ErrorCode.GLOBAL_NOT_ENOUGH_MONEY1);
			u.Gold -= bet;
			u.ThimblesBet = bet;
			return WithUser(u, "start_thimbles", Top("bet", bet));
		}

		// The ball lies under one of the three cups; found, it pays twice the bet.
		Dictionary<string, object> PlayThimbles(Account u, NameValueCollection f)
		{
			bool win = u.ThimblesBet > 0 && Int(f["position"]) == State.Roll(3) + 1;
			if (win)
				u.Gold += 2 * u.ThimblesBet;
			u.ThimblesBet = 0;
			return WithUser(u, "play_thimbles", win);
		}

		Dictionary<string, object> StartArcher(Account u, NameValueCollection f)
		{
			if (u.Shrooms < ServerState.ArcherPrice)
				return Error(ErrorCode.GLOBAL_NOT_ENOUGH_MONEY2);
			u.Shrooms -= ServerState.ArcherPrice;
			u.ArcherStarted = true;
			return Top("current_user", UserTable(u));
		}

		// A shroom for every 50 points of a started game.
		Dictionary<string, object> FinishArcher(Account u, NameValueCollection f)
		{
			int prize = u.ArcherStarted ? Math.Max(Int(f["score"]), 0) / 50 : 0;
			u.ArcherStarted = false;
			u.Shrooms += prize;
			return WithUser(u, "archer_result", Top("money2", prize));
		}
	}
}
