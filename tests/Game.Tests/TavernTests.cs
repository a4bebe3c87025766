/*
 * Plays the tavern's screens through a Session. ToTavern gives each test a hero past the
 * tutorials, standing in the tavern. OfferJigsaws and StartQuestGame replace the hero's offers
 * with fresh ones from the server state's NewQuests and then change their mini-game type, grid and
 * reward. Because of this, each mini-game test knows which pieces or objects it will get. The
 * tests then check the account on the server and the screen text after each scripted step.
 */
using System.Linq;
using GameServerStub;
using Xunit;

public class TavernTests
{
	// A new hero who has done the tutorials starts the game again (the events of a session
	// show once its login is complete) and walks from the village into the tavern.
	static Account ToTavern(Session game, int energy = -1)
	{
		game.NewHero();
		Account hero = game.Server.State.Accounts.Single();
		// This must be set before the Restart below so that the restarted login reads it.
		hero.TutorialStep = "3355442945";
		// The default of -1 keeps the energy the server gave; a value of 0 or more replaces it,
		// for example 5 in the energy test.
		if (energy >= 0)
			hero.Energy = energy;
		// A restart is needed for the changed account to take effect, and the session's events are
		// shown once the new login completes.
		game.Restart();
		game.Run("send Bld_tavern OnClick", "wait 2");
		Assert.Contains("GUITavern", game.Screen);
		return hero;
	}

	// The stranger's offers, each with a jigsaw for its mini-game.
	static void OfferJigsaws(Session game, Account hero)
	{
		// This runs after ToTavern, so the Stranger click that comes later shows these offers.
		hero.Quests = game.Server.State.NewQuests(hero);
		foreach (System.Collections.Generic.Dictionary<string, object> quest in hero.Quests)
			((System.Collections.Generic.Dictionary<string, object>)quest["minigame"])["type"] = 2024;
	}

	// The hero starts the stranger's first offer with a mini-game of that kind laid out from that grid, played for gold.
	static void StartQuestGame(Session game, Account hero, int kind, string grid)
	{
		hero.Quests = game.Server.State.NewQuests(hero);
		System.Collections.Generic.Dictionary<string, object> miniGame = (System.Collections.Generic.Dictionary<string, object>)hero.Quests[0]["minigame"];
		miniGame["type"] = kind;
		miniGame["grid"] = grid;
		miniGame["reward"] = "gold";
		// The first Start spins the game selector wheel, and the second answers the start dialog
		// the wheel opens after the wait.
		game.Run("send Stranger OnClick", "wait 2", "send ButtonStart OnClick", "wait 5", "send ButtonStart OnClick", "wait 1");
	}

	[Fact]
	public void HiddenObjectsAreFoundWithHelpAndKeptOverALeave()
	{
		using (Session game = new Session())
		{
			Account hero = ToTavern(game);
			// The grid lists the ids of the objects to find; 3001 and 3007 are shown as Lantern
			// and Bell.
			StartQuestGame(game, hero, 2026, "3001,3007");
			Assert.Contains("LabelWords label=\"Lantern   Bell\"", game.Screen);
			game.Run("send ho_3001 OnPress true", "wait 2", "send GUIWindow/ButtonHelp OnClick", "wait 2");
			// Help is paid in shrooms, so the balance after using it is 9.
			Assert.Equal(9, hero.Shrooms);
			game.Run("key Escape", "wait 2", "send Stranger OnClick", "wait 2");
			// Leaving and reopening restores the game, and the lantern found earlier stays off the
			// list.
			Assert.Contains("LabelWords label=\"Bell\"", game.Screen);
			// The restored game is saved again: a second leave keeps the lantern found.
			game.Run("key Escape", "wait 2", "send Stranger OnClick", "wait 2");
			Assert.Contains("LabelWords label=\"Bell\"", game.Screen);
			game.Run("send ho_3007 OnPress true", "wait 2");
			Assert.Contains("Gold +10", game.Screen);
			// 110 is the gold of 100 the hero had before the quest plus the +10 reward.
			Assert.Equal(110, hero.Gold);
			Assert.Contains("Label_gold label=\"110\"", game.Screen);
		}
	}

	[Fact]
	public void JigsawIsSolvedBySwappingPiecesAfterALeave()
	{
		using (Session game = new Session())
		{
			Account hero = ToTavern(game);
			// The grid is solved except for pieces 1 and 2, which are swapped.
			StartQuestGame(game, hero, 2024, "2,1,3;4,5,6;7,8,9");
			game.Run("key Escape", "wait 2", "send Stranger OnClick", "wait 2");
			// Dragging piece 2 onto piece 1 swaps them back into order, and this solves the puzzle
			// even after the leave.
			game.Run("send spr002 OnPress true", "send spr002 OnDrag spr001", "send spr002 OnPress false", "wait 1");
			Assert.Contains("Gold +10", game.Screen);
			Assert.Equal(110, hero.Gold);
		}
	}

	[Fact]
	public void SlidingPuzzleIsSolvedBySlidingATileIntoTheGap()
	{
		using (Session game = new Session())
		{
			Account hero = ToTavern(game);
			// The gap (0) sits in the bottom row with tile 8 to its right.
			StartQuestGame(game, hero, 2025, "1,2,3;4,5,6;7,0,8");
			// Tile 1 is not next to the gap, so a press without a drag moves nothing and gives no
			// reward.
			game.Run("send spr001 OnPress true", "send spr001 OnPress false", "wait 1");
			Assert.DoesNotContain("Gold +10", game.Screen);
			// A long drag to the left slides 8 into the gap, which gives 1–8 in order and the gap
			// last.
			game.Run("send spr008 OnPress true", "send spr008 OnDrag -10000,0", "send spr008 OnPress false", "wait 1");
			Assert.Contains("Gold +10", game.Screen);
			Assert.Equal(110, hero.Gold);
		}
	}

	[Fact]
	public void TavernHotspotsLeadToTheBartenderAndKeepTheSlotMachineFromLevelOne()
	{
		using (Session game = new Session())
		{
			ToTavern(game);
			Assert.Contains("tavern_s_bartender_clip", game.Screen);
			game.Run("send SlotMachine OnClick", "wait 1");
			// A hero at level 1 is refused the slot machine and stays in the tavern.
			Assert.Contains("The slot machine opens at level", game.Screen);
			Assert.Contains("GUITavern", game.Screen);
			game.Run("send Bartender OnClick", "wait 2");
			Assert.Contains("GUITavernBartender", game.Screen);
		}
	}

	[Fact]
	public void BartenderSellsADrinkForEnergyAndRefusesAtFullEnergy()
	{
		using (Session game = new Session())
		{
			Account hero = ToTavern(game);
			game.Run("send Bartender OnClick", "wait 2");
			// The price of a drink is 1 shroom.
			Assert.Contains("LabelCost label=\"Price: [dc66c2]1[-]", game.Screen);
			game.Run("send Drinks OnClick", "send ButtonDrink OnClick", "wait 2");
			Assert.Equal(8, hero.Shrooms);
			// The drink fills energy up to MaxEnergy.
			Assert.Equal(ServerState.MaxEnergy, hero.Energy);
			Assert.Contains("Label_shrooms label=\"8\"", game.Screen);
			game.Run("send ButtonDrink OnClick", "wait 2");
			Assert.Contains("Your energy is full", game.Screen);
			// Refusing at full energy charges nothing.
			Assert.Equal(8, hero.Shrooms);
		}
	}

	[Fact]
	public void StrangerOffersQuestsAndStartsOneWithItsRewardWheel()
	{
		using (Session game = new Session())
		{
			Account hero = ToTavern(game);
			OfferJigsaws(game, hero);
			game.Run("send Stranger OnClick", "wait 2");
			Assert.Contains("LabelName label=\"" + hero.Quests[0]["name"] + "\"", game.Screen);
			game.Run("send ButtonNext OnClick");
			Assert.Contains("LabelName label=\"" + hero.Quests[1]["name"] + "\"", game.Screen);
			game.Run("send ButtonPrev OnClick", "send ButtonStart OnClick", "wait 1");
			Assert.Same(hero.Quests[0], hero.Quest);
			// Starting the quest takes 10 energy.
			Assert.Equal(game.Server.State.StartEnergy - 10, hero.Energy);
			Assert.Contains("GUIQuestGameSelector", game.Screen);
			Assert.Contains("Icon sprite=minigame_jigsaw_swap", game.Screen);
			game.Run("wait 4");
			Assert.Contains("GUIQuestStartMinigameDialog", game.Screen);
			Assert.Contains("Text label=\"Play Jigsaw and win ", game.Screen);
			game.Run("send ButtonDismiss OnClick", "wait 1");
			Assert.DoesNotContain("GUIQuestGameSelector", game.Screen);
			// Skipping the quest costs 2 shrooms.
			Assert.Contains("LabelSkipPrice label=\"2\"", game.Screen);
			game.Run("send ButtonCancel OnClick", "wait 2");
			// Cancelling clears the running quest.
			Assert.Null(hero.Quest);
			Assert.DoesNotContain("GUIQuest", game.Screen);
		}
	}

	[Fact]
	public void SkippedQuestEndsInTheSummaryAndItsFightReplaysWithTheDebriefing()
	{
		using (Session game = new Session())
		{
			Account hero = ToTavern(game);
			OfferJigsaws(game, hero);
			game.Run("send Stranger OnClick", "wait 2", "send ButtonStart OnClick", "wait 5", "send ButtonDismiss OnClick", "wait 1");
			string name = (string)hero.Quest["name"];
			int gold = hero.Gold;
			game.Run("send ButtonSkip OnClick", "wait 3");
			Assert.Null(hero.Quest);
			Assert.Equal(8, hero.Shrooms);
			// The skip writes exactly one quest log, and its money1 is the gold the hero is
			// credited.
			System.Collections.Generic.Dictionary<string, object> log = game.Server.State.QuestLogs.Values.Single();
			Assert.Equal(gold + (int)log["money1"], hero.Gold);
			// The result comes in the summary of events (only kinds 29 and 31-34 open windows of their own); its
			// INFBOARD button leads to the info board, where the quest's fight is replayed.
			Assert.NotNull(Dlg.GetDialogWnd(124));
			Assert.DoesNotContain("GUIQuestBattle", game.Screen);
			// The event's id, padded to ten digits, names its row on the info board.
			game.Run("send GUIDialog/Buttons/Button1 OnClick", "wait 3", "send " + hero.EventLog.Single()["id"].ToString().PadLeft(10, '0') + "/ButtonLink OnClick", "wait 3");
			Assert.Contains("LabelNameOpponent label=\"" + name + "\"", game.Screen);
			game.Run("send ButtonSkip OnClick", "wait 1");
			Assert.Contains("LabelReward label=\"[t:i_gold] [e9b93d]" + log["money1"] + "[-]", game.Screen);
			game.Run("send ButtonOk OnClick", "wait 2");
			Assert.Contains("GUIInfoBoard", game.Screen);
		}
	}

	[Fact]
	public void TooLittleEnergyKeepsTheQuestFromStarting()
	{
		using (Session game = new Session())
		{
			// 5 energy is less than the 10 that starting a quest takes.
			Account hero = ToTavern(game, 5);
			game.Run("send Stranger OnClick", "wait 2", "send ButtonStart OnClick", "wait 2");
			Assert.Contains("Not enough energy for this quest", game.Screen);
			Assert.Null(hero.Quest);
			Assert.Equal(5, hero.Energy);
			// With no offers at all the stranger opens and Next, Prev and Start do nothing.
			hero.Quests = new System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>>();
			// Button1 closes the refusal message and Escape leaves the stranger, so it can be
			// reopened with the empty list.
			game.Run("send GUIDialog/Buttons/Button1 OnClick", "key Escape", "wait 2", "send Stranger OnClick", "wait 2");
			Assert.Empty(UnityEngine.Engine.Exceptions);
			game.Run("send ButtonNext OnClick", "send ButtonPrev OnClick", "send ButtonStart OnClick", "wait 2");
			Assert.Empty(UnityEngine.Engine.Exceptions);
			Assert.Null(hero.Quest);
		}
	}

	[Fact]
	public void TooLittleLifeKeepsTheStrangerAway()
	{
		using (Session game = new Session())
		{
			game.NewHero();
			game.Server.State.Accounts.Single().Life = 1;
			// No restart happens, so the wait after NewHero lets the village settle before the
			// tavern is opened.
			game.Run("wait 1", "send Bld_tavern OnClick", "wait 2", "send Stranger OnClick", "wait 1");
			Assert.Contains("Your health is too low for a quest", game.Screen);
			Assert.DoesNotContain("GUITavernStranger", game.Screen);
		}
	}
}
