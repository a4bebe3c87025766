using System.Collections.Generic;
using System.Linq;
using GameServerStub;
using UnityEngine;
using Xunit;

public class ArenaTests
{
	static Account Hero(Session game)
	{
		return game.Server.State.Accounts.First(a => a.Mail == "anna@mail.test");
	}

	// A new hero who has come back (a login shows the server's events), then the building's screen.
	static Account Enter(Session game, string building = null, System.Action<Account> before = null)
	{
		game.NewHero();
		before?.Invoke(Hero(game));
		game.Restart();
		CloseDialogs(game);
		if (building != null)
			game.Run("send Bld_" + building + " OnClick", "wait 3");
		return Hero(game);
	}

	// The summary of what happened meanwhile (at login and after the server's events) is closed.
	static void CloseDialogs(Session game)
	{
		for (int i = 0; i < 3 && game.Screen.Contains("GUIDialog"); i++)
			game.Run("key Escape", "wait 1.5");
	}

	static string Dialog(Session game)
	{
		string screen = game.Screen;
		int at = screen.IndexOf("GUIDialog");
		return at < 0 ? "" : screen.Substring(at);
	}

	[Fact]
	public void ArenaFindsOpponentsByStrengthNameAndZombie()
	{
		using (Session game = new Session())
		{
			Account hero = Enter(game, "arena");
			// The arena opens with a random opponent in reach; a search costs a gold.
			Assert.Contains("LabelLevelRace label=\"Level ", game.Screen);
			Assert.Equal(99, hero.Gold);
			Account found = game.Server.State.ById(hero.FoundId);
			Assert.Contains("LabelOppName label=\"" + found.Name + "\"", game.Screen);
			Assert.Contains("Attack label=\"[" + (found.Skills[0] > hero.Skills[0] ? "ff0000" : "00ff00") + "]" + found.Skills[0] + "[-]\"", game.Screen);

			// A level-1 hero has no weaker opponent: the search finds none and costs nothing.
			game.Run("send Weak OnClick", "send ButtonFind OnClick", "wait 2");
			Assert.Contains("LabelNotOpponent label=\"No opponent found\"", game.Screen);
			Assert.Equal(99, hero.Gold);
			game.Run("send Strong OnClick", "send ButtonFind OnClick", "wait 2");
			Assert.Contains("OppType sprite=b_i_strong", game.Screen);
			Assert.True(game.Server.State.ById(hero.FoundId).Level > hero.Level);

			// By name: an unknown name finds no one; Morwen (level 8) is too strong to attack.
			game.Run("send TabName OnClick", "type InputName Nobody", "send ButtonFind OnClick", "wait 2");
			Assert.Contains("LabelNotOpponent label=\"No opponent found\"", game.Screen);
			game.Run("type InputName morwen", "send ButtonFind OnClick", "wait 2");
			Assert.Contains("LabelOppName label=\"Morwen\"", game.Screen);
			game.Run("send ButtonAttack OnClick", "wait 2");
			Assert.Contains("Text label=\"This opponent is too strong: level 8\"", Dialog(game));
			Assert.Equal(0, hero.Wins + hero.Losses);
			Assert.True(GameObject.Find("GUIArena/ButtonAttack").GetComponent<UIButtonColored>().IsEnable);

			// The zombie costs its gold and shroom.
			game.Run("send GUIDialog/Buttons/Button1 OnClick", "send TabZombie OnClick", "send ButtonFind OnClick", "wait 2");
			Assert.Contains("LabelLevelRace label=\"Level 1 Zombie\"", game.Screen);
			Assert.Contains("Label_shrooms label=\"9\"", game.Screen);
			Assert.Equal(97 - ServerState.ZombieGold, hero.Gold);
		}
	}

	[Fact]
	public void AttackPlaysTheFightShowsTheDebriefingAndEatsAShroomToFightAgain()
	{
		using (Session game = new Session())
		{
			// A strong hero, who keeps the health to fight again, a point of experience short of level 2.
			Account hero = Enter(game, "arena", a =>
			{
				a.Skills = new[] { 12, 15, 3, 12, 3 };
				a.Life = a.MaxLife;
				a.Experience = ServerState.ExperienceFor(2) - 1;
			});
			string opponent = game.Server.State.ById(hero.FoundId).Name;
			game.Run("send ButtonAttack OnClick", "wait 2");
			Assert.Contains("GUIArenaBattle", game.Screen);
			Assert.Contains("LabelName label=\"" + opponent + "\"", game.Screen);
			// The rounds play on the life bars, then the debriefing tells the result and reward.
			game.Run("wait 20");
			string screen = game.Screen;
			Assert.Equal(1, hero.Wins);
			Assert.Contains("LabelHeader label=\"Victory\"", screen);
			Assert.Contains("ButtonArena\n          Label label=\"Arena\"", screen);
			Assert.Contains("Icon sprite=i_gold", screen);
			Assert.Equal(4, hero.Fights);

			// Back in the arena the fight's level-up is told in the summary of events; the hero still rests after the
			// fight: a shroom lets him fight at once.
			game.Run("send ButtonArena OnClick", "wait 3");
			Assert.Contains("You reached level 2 (+0 tokens)", Dialog(game));
			game.Run("send GUIDialog/Buttons/Button2 OnClick", "wait 1");
			Assert.Contains("Label_gold label=\"" + hero.Gold + "\"", game.Screen);
			game.Run("send ButtonAttack OnClick", "wait 2");
			Assert.Contains("eat a shroom to fight now?", Dialog(game));
			game.Run("send GUIDialog/Buttons/Button1 OnClick", "wait 3");
			Assert.Contains("GUIArenaBattle", game.Screen);
			Assert.Equal(9, hero.Shrooms);
			Assert.Equal(3, hero.Fights);
			Assert.Equal(2, hero.Wins + hero.Losses);
		}
	}

	[Fact]
	public void OracleForetellsTheChanceOrOffersAPotionAtLowHealth()
	{
		using (Session game = new Session())
		{
			Account hero = Enter(game, "arena");
			game.Run("send ButtonOracle OnClick", "wait 1", "send GUIDialog/Buttons/Button1 OnClick", "wait 3");
			Assert.Matches("Your chance to win: [0-9]+%", Dialog(game));
			Assert.Equal(10 - ServerState.ForecastPrice, hero.Shrooms);

			// Below 3% of his life the hero is sent to a potion or the merchant instead.
			hero.Life = 1;
			game.Run("send GUIDialog/Buttons/Button1 OnClick", "send GUIHud/Hud/HudBack/ButtonBack OnClick", "wait 3", "send Bld_arena OnClick", "wait 3",
				"send ButtonOracle OnClick", "wait 1");
			Assert.Contains("Text label=\"Your health is too low to fight\"", Dialog(game));
			Assert.Contains("Label label=\"Use a potion\"", Dialog(game));
			Assert.Equal(10 - ServerState.ForecastPrice, hero.Shrooms);
		}
	}

	[Fact]
	public void AttackFromAProfileOpensTheArenaSearchingThatName()
	{
		using (Session game = new Session())
		{
			Account hero = Enter(game);
			game.Server.State.Fighters(hero);
			// A player's profile (the online list's): its Attack searches that name. (A jackpot event only makes a line
			// of the summary and of the info board: the code opens no attack window for it.)
			Account online = game.Server.State.Accounts.First(a => a.Name == "Ulla");
			game.Server.State.OpenSession(online);
			CloseDialogs(game);
			game.Run("send GUIHud/Hud/HudBack/ButtonBack OnClick", "wait 3", "send ButtonOnline OnClick", "wait 2");
			string line = GameObject.Find("GUIOnline/Panel/Table").GetComponentsInChildren<UILabel>().First(l => l.text == online.Name).transform.parent.name;
			game.Run("send " + line + "/ButtonInfo OnClick", "wait 2", "send GUIPlayerProfile/Buttons/ButtonAttack OnClick", "wait 3");
			Assert.Contains("LabelOppName label=\"Ulla\"", game.Screen);
			Assert.Equal(online.Id, hero.FoundId);
		}
	}

	[Fact]
	public void GuardStartsShowsItsTimerCancelsAndPays()
	{
		using (Session game = new Session())
		{
			Account hero = Enter(game, "guard", a => a.Experience = 10);
			// The slider is 200 pixels for hours 1..8: from its centre 43 pixels to the left is the third hour.
			game.Run(Session.Drag("GuardSlider", "-43,0"));
			Assert.Contains("[F4C340]3[-] hours for [F4C340]" + 3 * ServerState.GuardPay + "[-]", game.Screen);
			game.Run("send ButtonGuard OnClick", "wait 3");
			Assert.Contains("GUIGuarding", game.Screen);
			Assert.Matches("LabelTime label=\"0[23]:[0-5][0-9]:[0-5][0-9]\"", game.Screen);
			Assert.Equal(3, hero.GuardHours);
			game.Run("send ButtonCancel OnClick", "wait 3");
			Assert.Contains("GUIGuard", game.Screen);
			Assert.DoesNotContain("GUIGuarding", game.Screen);
			Assert.Equal(0, hero.GuardTill);

			// One hour, then its time is up: the village's update brings the pay, told in the summary of events.
			game.Run("send ButtonGuard OnClick", "wait 3");
			hero.GuardTill = ServerState.Now - 1;
			game.Run("send GUIHud/Hud/HudBack/ButtonBack OnClick", "wait 3");
			Assert.Contains("Your guard duty is done", Dialog(game));
			Assert.Equal(100 + ServerState.GuardPay, hero.Gold);

			// Eight more hours are past the day's limit: the refusal names the hours left and the price to renew, and
			// Renew resumes the eight hours for it.
			game.Run("send GUIDialog/Buttons/Button2 OnClick", "wait 1", "send Bld_guard OnClick", "wait 3");
			game.Run(Session.Drag("GuardSlider", "100,0"));
			game.Run("send ButtonGuard OnClick", "wait 3");
			Assert.Contains("You can guard " + (ServerState.GuardMaxHours - hero.GuardServed) + " more hours today: renew the guard for " + ServerState.GuardResumePrice + " [i:i_shroo]", Dialog(game));
			Assert.Equal(0, hero.GuardTill);
			game.Run("send GUIDialog/Buttons/Button2 OnClick", "wait 3");
			Assert.Equal(8, hero.GuardHours);
			Assert.Equal(10 - ServerState.GuardResumePrice, hero.Shrooms);
			Assert.Contains("GUIGuarding", game.Screen);
		}
	}

	[Fact]
	public void CaveMinesForItsPriceCancelsAndTellsTheFind()
	{
		using (Session game = new Session())
		{
			Account hero = Enter(game);
			hero.Level = ServerState.MiningLevel;
			hero.Experience = ServerState.ExperienceFor(hero.Level);
			hero.Gold = 60;
			game.Run("send Bld_cave OnClick", "wait 3", "send Mining OnClick", "wait 1");
			Assert.Contains("LabelCost label=\"Small mine: 20 gold\"", game.Screen);
			// The rich mine costs more than the hero has.
			game.Run("send Mine3 OnClick", "wait 2");
			Assert.Contains("Not enough gold for this mine", Dialog(game));
			game.Run("send GUIDialog/Buttons/Button1 OnClick", "send Mine1 OnClick", "wait 3");
			Assert.Matches("LabelTimer label=\"0[01]:[0-5][0-9]:[0-5][0-9]\"", game.Screen);
			Assert.Equal(40, hero.Gold);
			Assert.Equal(1, hero.CaveMine);
			game.Run("send ButtonCancel OnClick", "wait 3");
			Assert.Contains("GUIVillage", game.Screen);
			Assert.DoesNotContain("GUIMine", game.Screen);
			Assert.Equal(0, hero.CaveTill);

			// Mining again; when its time is up the cave's update tells what was found, in the summary of events.
			game.Run("send Bld_cave OnClick", "wait 3", "send Mining OnClick", "wait 1", "send Mine1 OnClick", "wait 3");
			hero.CaveTill = ServerState.Now - 1;
			game.Run("send GUIHud/Hud/HudBack/ButtonBack OnClick", "wait 3");
			bool found = hero.Shrooms > 10;
			Assert.Contains(found ? "The mining went well" : "The mine gave nothing", Dialog(game));
			Assert.Contains("Label_shrooms label=\"" + hero.Shrooms + "\"", game.Screen);
		}
	}

	// A swap of neighbours in the played rows that makes a line of three, as the client's board holds it.
	static AlchemyGameElement[] MatchingSwap()
	{
		AlchemyGameElement[,] board = AlchemyGameController.Board;
		for (int x = 0; x < 6; x++)
			for (int y = 0; y < 6; y++)
				foreach (int[] d in new[] { new[] { 1, 0 }, new[] { 0, 1 } })
				{
					int x2 = x + d[0], y2 = y + d[1];
					if (x2 > 5 || y2 > 5)
						continue;
					string[,] kinds = new string[6, 6];
					for (int i = 0; i < 6; i++)
						for (int j = 0; j < 6; j++)
							kinds[i, j] = board[i, j].ItemKind;
					(kinds[x, y], kinds[x2, y2]) = (kinds[x2, y2], kinds[x, y]);
					for (int i = 0; i < 6; i++)
						for (int j = 0; j < 4; j++)
							if (kinds[i, j] == kinds[i, j + 1] && kinds[i, j] == kinds[i, j + 2] || kinds[j, i] == kinds[j + 1, i] && kinds[j, i] == kinds[j + 2, i])
								return new[] { board[x, y], board[x2, y2] };
				}
		return null;
	}

	[Fact]
	public void AlchemyTakesAnEssencePlaysTheSwapsAndPaysTheShroomsWon()
	{
		using (Session game = new Session())
		{
			Account hero = Enter(game, null, a =>
			{
				a.Level = ServerState.AlchemyLevel;
				a.Experience = ServerState.ExperienceFor(a.Level);
				a.Items.Add(game.Server.State.NewItem("essence", ServerState.Catalogue["essence"][0]));
			});
			game.Run("send Bld_cave OnClick", "wait 3", "send Alchemy OnClick", "wait 3", "send AlchemyTable OnClick", "wait 3");
			Assert.Contains("LabelEssence label=\"1 [i:i_essence]\"", game.Screen);
			game.Run("send ButtonStart OnClick", "wait 3");
			Assert.Contains("Item_05_011", game.Screen);
			Assert.Contains("LabelEssence label=\"0 [i:i_essence]\"", game.Screen);
			Assert.DoesNotContain(hero.Items, i => (string)i["category"] == "essence");

			// A drag of a piece onto its neighbour (NGUI's camera sends the press and the drags), once
			// the pieces have landed and any lines they made on landing are cleared.
			for (int i = 0; i < 20 && (AlchemyGameController.checkProcess || AlchemyGameController.activeTweenPosition.Count > 0); i++)
				game.Run("wait 1");
			AlchemyGameElement[] swap = MatchingSwap();
			Assert.NotNull(swap);
			Vector2 step = new Vector2(10 * (swap[1].GridX - swap[0].GridX), 10 * (swap[1].GridY - swap[0].GridY));
			swap[0].SendMessage("OnPress", true);
			swap[0].SendMessage("OnDrag", step);
			swap[0].SendMessage("OnDrag", step);
			game.Run("wait 5");
			Assert.NotEqual("0", GameObject.Find("LabelResult").GetComponent<UILabel>().text);
			string moves = AlchemyGameController.itemsWay;
			// The move is logged as the two cells' columns and rows.
			Assert.Matches("^[0-5]{4}$", moves);
			Assert.Equal(1, System.Math.Abs(moves[0] - moves[2]) + System.Math.Abs(moves[1] - moves[3]));

			// The clock runs out: the moves go to the server, which pays a shroom for every three pieces.
			World.Instance.TimerServiceInstance.SetTimer(ETimer.alchemy_timer, 5, 60, null);
			game.Run("wait 0.5");
			World.Instance.TimerServiceInstance.RemoveTimer(ETimer.alchemy_timer);
			int shrooms = hero.Shrooms;
			game.Run("wait 10");
			Assert.Null(hero.AlchemyField);
			int won = hero.Shrooms - shrooms;
			Assert.True(won >= 1);
			Assert.Contains("You won " + won + " shrooms", Dialog(game));
			Assert.Contains("Label_shrooms label=\"" + hero.Shrooms + "\"", game.Screen);

			// Without an essence there is no other game.
			game.Run("send GUIDialog/Buttons/Button1 OnClick", "send ButtonStart OnClick", "wait 2");
			Assert.Contains("LabelNoEssence label=\"You have no essence\"", game.Screen);
			Assert.Null(hero.AlchemyField);
		}
	}

	[Fact]
	public void CauldronListsRecipesSellsABookAndBrewsFromTheBag()
	{
		using (Session game = new Session())
		{
			Account hero = Enter(game, null, a =>
			{
				a.Level = ServerState.AlchemyLevel;
				a.Experience = ServerState.ExperienceFor(a.Level);
				foreach (string key in new[] { "i_001", "i_002", "i_003" })
					a.Items.Add(game.Server.State.NewItem("ingredient", ServerState.Catalogue["ingredient"].First(e => e.StartsWith(key))));
			});
			game.Run("send Bld_cave OnClick", "wait 3", "send Alchemy OnClick", "wait 3", "send Cauldron OnClick", "wait 3");
			// The recipes known to all show, with their ingredients.
			Assert.Contains("Ing2 sprite=i_002\n          Ing3\n          Ing4\n          Result sprite=p_001", game.Screen);
			// Nothing in the cauldron: nothing to brew.
			game.Run("send ButtonBoil OnClick", "wait 1");
			Assert.Contains("Put the ingredients into the cauldron first", Dialog(game));

			// Two ingredients dragged from the bag into the cauldron brew the recipe's potion into the bag.
			game.Run("send GUIDialog/Buttons/Button1 OnClick");
			game.Run(Session.Drag("Ingredients/Slot1", "Cauldron/Slot1"));
			game.Run(Session.Drag("Ingredients/Slot2", "Cauldron/Slot2"));
			Assert.Equal(2, GameObject.Find("GUIAlchemyCauld/Cauldron").GetComponentsInChildren<ItemHandler>().Length);
			game.Run("send ButtonBoil OnClick", "wait 10");
			Assert.Equal(new[] { "i_003", "p_001" }, hero.Items.Select(i => (string)i["key"]).OrderBy(k => k));
			Assert.Contains("You brewed", Dialog(game));

			// The first magic book for its shrooms teaches its recipe; the second costs more than is left.
			game.Run("send GUIDialog/Buttons/Button1 OnClick", "send TabBooks OnClick", "wait 1");
			Assert.Contains("LabelPrice label=\"Price: [dc00c2]" + ServerState.BookPrices[1] + "[-] [i:i_shroo]\"", game.Screen);
			game.Run("send BuyBook1 OnClick", "wait 1", "send GUIDialog/Buttons/Button1 OnClick", "wait 3");
			Assert.Contains("You have learned new recipes", Dialog(game));
			Assert.Equal(1, hero.MagicBook);
			Assert.Equal(10 - ServerState.BookPrices[1], hero.Shrooms);
			game.Run("send GUIDialog/Buttons/Button1 OnClick", "send BuyBook2 OnClick", "wait 1");
			Assert.Contains("Not enough shrooms for", Dialog(game));
			Assert.Equal(1, hero.MagicBook);
		}
	}
}
