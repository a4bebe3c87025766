using System;
using System.IO;
using System.Linq;
using GameServerStub;
using Xunit;

// The shroom dealer, the slot machine and the fair's games, played through the host's scene.
public class FairTests
{
	static bool DialogOpen(int id)
	{
		return Dlg.DialogListNGUI.ContainsKey(id) && Dlg.DialogListNGUI[id] != null;
	}

	[Fact]
	public void GoldForShroomsByTheSliderThenTooFewShrooms()
	{
		using (Session game = new Session())
		{
			game.NewHero();
			Account hero = game.Server.State.Accounts.Single();
			// A drag to the slider's end picks all ten shrooms; the cost label follows.
			game.Run("send Bld_shrooms OnClick", "wait 2", "send ButtonBuyGold OnClick");
			Assert.Contains("LabelCost label=\"1 shrooms for 5 gold\"", game.Screen);
			game.Run(Session.Drag("SliderGold", "100,0"));
			Assert.Contains("LabelCost label=\"10 shrooms for 168 gold\"", game.Screen);
			game.Run("send ButtonAddGold OnClick", "wait 2");
			Assert.True(DialogOpen(98));
			Assert.Equal(268, hero.Gold);
			Assert.Equal(0, hero.Shrooms);
			Assert.Contains("Label_gold label=\"268\"", game.Screen);
			game.Run("send GUIDialog/Buttons/Button1 OnClick", "send ButtonAddGold OnClick", "wait 2");
			Assert.True(DialogOpen(117));
			Assert.Equal(268, hero.Gold);
		}
	}

	[Fact]
	public void BuyingShroomsAddsNothingUntilTheStoreReportsAPurchase()
	{
		using (Session game = new Session())
		{
			game.NewHero();
			Account hero = game.Server.State.Accounts.Single();
			// The store plugin answers that nothing was bought; the web channel's page gets its call and answers nothing.
			game.Run("send Bld_shrooms OnClick", "wait 2", "send ButtonBuyShrooms OnClick", "send ButtonGoogle OnClick", "wait 2", "send ButtonBuy OnClick", "wait 2");
			Assert.Equal(10, hero.Shrooms);
			Assert.Contains("SliderShrooms slider=0.4", game.Screen);
			Assert.Contains("Label_shrooms label=\"10\"", game.Screen);
			// A drag to the slider's end picks the largest pack, which the page's buy call names.
			StringWriter calls = new StringWriter();
			TextWriter console = Console.Out;
			Console.SetOut(calls);
			try
			{
				game.Run(Session.Drag("SliderShrooms", "100,0"));
				game.Run("send ButtonBuy OnClick", "wait 1");
			}
			finally
			{
				Console.SetOut(console);
			}
			Assert.Contains("LabelCost label=\"5000(+50) shrooms for 500\"", game.Screen);
			Assert.Contains("ExternalCall buy(5000, 50)", calls.ToString());
			// Only this call, standing for the store, reports a purchase: credited once per purchase token.
			World.Instance.checkPurchaseInApp3("{\"productId\":\"shrooms_15\",\"purchaseToken\":\"t1\"}\nsignature");
			game.Run("wait 2");
			Assert.Equal(10 + 150 + 10, hero.Shrooms);
			World.Instance.checkPurchaseInApp3("{\"productId\":\"shrooms_15\",\"purchaseToken\":\"t1\"}\nsignature");
			game.Run("wait 2");
			Assert.Equal(170, hero.Shrooms);
			Assert.Contains("Label_shrooms label=\"170\"", game.Screen);
			// On the mgates channel the dealer shows the ARM balance the server keeps; its page gets the buy call.
			hero.Arms = 120;
			StartupScreen.Connection.Data = ShareChannel.mgates;
			game.Run("send GUIHud/Hud/HudBack/ButtonBack OnClick", "wait 2", "send Bld_shrooms OnClick", "wait 2", "send ButtonBuyShrooms OnClick", "send ButtonBuy OnClick", "wait 2");
			Assert.Contains("120 ARM", game.Screen);
			Assert.Equal(170, hero.Shrooms);
		}
	}

	[Fact]
	public void InviteLinksAndAFriendsInviteCode()
	{
		using (Session game = new Session())
		{
			game.NewHero();
			Account hero = game.Server.State.Accounts.Single();
			Account friend = game.Server.State.NewAccount("other");
			friend.Name = "Bruni";
			game.Run("send Bld_shrooms OnClick", "wait 2", "send ButtonEarn OnClick", "send ButtonOther OnClick", "wait 2", "send InviteAll/ButtonByEmail OnClick", "wait 1");
			Assert.True(DialogOpen(1310));
			game.Run("send GUIDialog/Buttons/Button1 OnClick", "send ButtonEnterCode OnClick", "send ButtonOk OnClick", "wait 1");
			Assert.Contains("GUIInviteCodeDialog", game.Screen);
			game.Run("type InputCode NOSUCH", "send ButtonOk OnClick", "wait 2");
			Assert.True(DialogOpen(215));
			Assert.Equal(0, hero.RefererId);
			game.Run("send GUIDialog/Buttons/Button1 OnClick", "send ButtonEnterCode OnClick", "type InputCode " + friend.InviteCode, "send ButtonOk OnClick", "wait 2");
			Assert.Equal(friend.Id, hero.RefererId);
			Assert.Equal(friend.Id, World.GetCharacter().referer_id);
			game.Run("send ButtonEnterCode OnClick", "type InputCode " + friend.InviteCode, "send ButtonOk OnClick", "wait 2");
			Assert.True(DialogOpen(216));
		}
	}

	// A hero of level 2 (the tavern's slot machine wants it) at the slot machine; the reels draw rolls.
	static Account AtSlotMachine(Session game, params int[] rolls)
	{
		game.NewHero();
		Account hero = game.Server.State.Accounts.Single();
		hero.Level = 2;
		foreach (int r in rolls)
			game.Server.State.Rolls.Enqueue(r);
		game.Run("send Bld_tavern OnClick", "wait 2", "send SlotMachine OnClick", "wait 2");
		return hero;
	}

	[Fact]
	public void SlotMachineSpinsLosesWinsAndPaysOut()
	{
		using (Session game = new Session())
		{
			Account hero = AtSlotMachine(game, 8, 8, 8, 3, 3, 3, 1, 1, 1);
			Assert.Contains("LabelJackpot label=\"100[-][i:i_gold]\"", game.Screen);
			Assert.Contains("LabelTokens label=\"[i:i_token] 20\"", game.Screen);
			// The third reel runs 18 steps after the reply unless stopped: Stop3 ends it after 3.
			game.Run("send ButtonSpin OnClick", "wait 1", "send Stop3 OnClick", "wait 0.4");
			Assert.Contains("Reel3\n          Symbol sprite=slot_9", game.Screen);
			Assert.Equal(99, hero.Gold);
			game.Run("wait 2", "send ButtonSpin OnClick", "wait 3");
			Assert.Contains("LabelWin label=\"You won [e9b93d]20[-] [i:i_gold]\"", game.Screen);
			Assert.Equal(98, hero.Gold);
			game.Run("wait 6");
			Assert.Equal(118, hero.Gold);
			Assert.Contains("Label_gold label=\"118\"", game.Screen);
			game.Run("send CheckShrooms OnClick", "send ButtonSpin OnClick", "wait 3");
			Assert.Equal(9, hero.Shrooms);
			Assert.Equal(17, hero.Tokens);
			game.Run("send comb_04 OnClick");
			Assert.Contains("popup", game.Screen);
		}
	}

	[Fact]
	public void SlotMachineWithoutTokensOrGoldLocksTheSpin()
	{
		using (Session game = new Session())
		{
			game.NewHero();
			Account hero = game.Server.State.Accounts.Single();
			hero.Tokens = 0;
			hero.Gold = 0;
			hero.Level = 2;
			game.Run("send Bld_tavern OnClick", "wait 2", "send SlotMachine OnClick", "wait 2");
			Assert.Contains("LabelNoTokens", game.Screen);
			Assert.True(UnityEngine.GameObject.Find("ButtonSpin").collider.isTrigger);
		}
	}

	[Fact]
	public void DoubleOrNothingDoublesThenLoses()
	{
		using (Session game = new Session())
		{
			Account hero = AtSlotMachine(game, 3, 3, 3, 0, 1);
			game.Run("send ButtonSpin OnClick", "wait 3", "send ButtonGamble OnClick", "wait 1");
			Assert.Equal(40, hero.SlotWin);
			Assert.Contains("LabelWin label=\"You won [e9b93d]40[-] [i:i_gold]\"", game.Screen);
			Assert.Contains("LabelMultiplier label=\"x4\"", game.Screen);
			game.Run("send ButtonGamble OnClick", "wait 1");
			Assert.DoesNotContain("ButtonGamble", game.Screen);
			Assert.Contains("LabelWin label=\"You won [e9b93d]0[-] [i:i_gold]\"", game.Screen);
			game.Run("send GUIHud/Hud/HudBack/ButtonBack OnClick", "wait 2");
			Assert.Equal(99, hero.Gold);
		}
	}

	[Fact]
	public void FairOpensTheGamesTheHerosLuckAllows()
	{
		using (Session game = new Session())
		{
			game.NewHero();
			Account hero = game.Server.State.Accounts.Single();
			hero.Skills[4] = 3;
			game.Run("send Bld_fair OnClick", "wait 2", "send ButtonGames OnClick", "wait 2", "send Shell OnClick", "wait 2");
			Assert.Contains("GUIFairGames", game.Screen);
			game.Run("send Archery OnClick", "wait 2");
			Assert.Contains("GUIGameBow", game.Screen);
			hero.Skills[4] = 7;
			game.Run("send GUIHud/Hud/HudBack/ButtonBack OnClick", "wait 2", "send Shell OnClick", "wait 2");
			Assert.Contains("GUIShell", game.Screen);
			game.Run("send GUIHud/Hud/HudBack/ButtonBack OnClick", "wait 2", "send GUIHud/Hud/HudBack/ButtonBack OnClick", "wait 2", "send ButtonChallenges OnClick", "wait 2");
			Assert.Contains("GUIFairChallenges", game.Screen);
		}
	}

	[Fact]
	public void ThimblesWinThenLose()
	{
		using (Session game = new Session())
		{
			game.NewHero();
			Account hero = game.Server.State.Accounts.Single();
			hero.Skills[4] = 7;
			game.Server.State.Rolls.Enqueue(1);
			game.Server.State.Rolls.Enqueue(0);
			game.Run("send Bld_fair OnClick", "wait 2", "send ButtonGames OnClick", "wait 2", "send Shell OnClick", "wait 2");
			Assert.Contains("LabelBet label=\"[i:i_gold] 10\"", game.Screen);
			game.Run("send Shell2 OnClick", "wait 1");
			Assert.Equal(100, hero.Gold);
			game.Run("send ButtonStart OnClick", "wait 3", "send Shell2 OnClick", "wait 2");
			Assert.Equal(110, hero.Gold);
			Assert.Contains("Ball sprite=ball", game.Screen);
			game.Run("send ButtonStart OnClick", "wait 3", "send Shell3 OnClick", "wait 2");
			Assert.Equal(100, hero.Gold);
			Assert.DoesNotContain("Ball", game.Screen);
			Assert.Contains("Label_gold label=\"100\"", game.Screen);
			// Too little gold for the stake: the server refuses and the not-enough dialog shows.
			hero.Gold = 5;
			game.Run("send ButtonStart OnClick", "wait 3");
			Assert.True(DialogOpen(2111));
			Assert.Equal(5, hero.Gold);
		}
	}

	[Fact]
	public void WheelOfFortuneOfferedAtLoginSpinsOnceADay()
	{
		using (Session game = new Session())
		{
			game.NewHero();
			Account hero = game.Server.State.Accounts.Single();
			game.Server.State.Rolls.Enqueue(2);
			// A day after the last spin (the account's making) the wheel is offered at login.
			hero.WheelPlayTime = ServerState.Now - 86400;
			game.Restart();
			// Other login dialogs may stand beside the offer (window 147): its first button is Spin.
			game.Run("wait 5");
			Dlg.DialogListNGUI[147].transform.Find("Buttons/Button1").gameObject.SendMessage("OnClick");
			game.Run("wait 2", "send ButtonSpin OnClick", "wait 6");
			Assert.Contains("Sector1\n          Texture\n          Sprite sprite=i_gold\n          Label label=\"250\"", game.Screen);
			Assert.Contains("Text label=\"[i:i_gold] 250\"", game.Screen);
			Assert.Equal(350, hero.Gold);
			Dlg.DialogListNGUI[147].transform.Find("Buttons/Button1").gameObject.SendMessage("OnClick");
			game.Run("wait 2", "send GUIHud/Hud/HudBack/ButtonBack OnClick", "wait 2", "send Bld_fair OnClick", "wait 2", "send ButtonGames OnClick", "wait 2", "send Fortune OnClick", "wait 2", "send ButtonSpin OnClick", "wait 2");
			Assert.Matches("Text label=\"(24:00:00|23:59:..)\"", game.Screen);
			Assert.Equal(350, hero.Gold);
		}
	}

	[Fact]
	public void ArcheryCostsItsPriceHitsScoreAndTheScoreBringsThePrize()
	{
		using (Session game = new Session())
		{
			game.NewHero();
			Account hero = game.Server.State.Accounts.Single();
			game.Run("send Bld_fair OnClick", "wait 2", "send ButtonGames OnClick", "wait 2", "send Archery OnClick", "wait 2", "send GUIDialog/Buttons/Button1 OnClick", "wait 6");
			Assert.Equal(10 - ServerState.ArcherPrice, hero.Shrooms);
			Assert.Contains("LabelArrows label=\"20\"", game.Screen);
			// Pulled back and down from the shoulder, the arrow flies into the target's centre: 100 points, the arrow kept.
			game.Run("send GUIGameBow OnPress true", "send GUIGameBow OnDrag -350,-146", "wait 0.1", "send GUIGameBow OnPress false", "wait 2");
			Assert.Equal(100, UnityEngine.GameObject.Find("Score").GetComponent<UIDigitLabelGroup>().CurrentNumber);
			Assert.Contains("LabelArrows label=\"20\"", game.Screen);
			// Released undrawn, the arrow drops short: one arrow fewer.
			game.Run("send GUIGameBow OnPress true", "send GUIGameBow OnPress false", "wait 5");
			Assert.Contains("LabelArrows label=\"19\"", game.Screen);
			game.Run("wait 120");
			Assert.Equal(10 - ServerState.ArcherPrice + 2, hero.Shrooms);
			Assert.Contains("LabelTimer label=\"00:00\"", game.Screen);
			Assert.True(DialogOpen(2115));
		}
	}

	[Fact]
	public void ArcheryRefusedByTheServerShowsNotEnoughFunds()
	{
		using (Session game = new Session())
		{
			game.NewHero();
			Account hero = game.Server.State.Accounts.Single();
			hero.Shrooms = ServerState.ArcherPrice - 1;
			game.Run("send Bld_fair OnClick", "wait 2", "send ButtonGames OnClick", "wait 2", "send Archery OnClick", "wait 2", "send GUIDialog/Buttons/Button1 OnClick", "wait 2");
			Assert.True(DialogOpen(2111));
			Assert.Equal(ServerState.ArcherPrice - 1, hero.Shrooms);
			game.Run("send GUIDialog/Buttons/Button1 OnClick", "wait 2");
			Assert.Contains("GUIFairGames", game.Screen);
		}
	}

	[Fact]
	public void FairChallengesThrowBallsAndRings()
	{
		using (Session game = new Session())
		{
			game.NewHero();
			game.Run("send Bld_fair OnClick", "wait 2", "send ButtonChallenges OnClick", "wait 2");
			// A ball pressed, swiped up and let go flies into the target, which spins; the wall behind removes it and a new ball waits.
			game.Run("send ShootingRange/Ball(Clone) OnPress true", "send ShootingRange/Ball(Clone) OnDrag 0,100", "wait 0.1", "send ShootingRange/Ball(Clone) OnPress false", "wait 1.9");
			Assert.InRange(UnityEngine.GameObject.Find("ShootingRange/Target/Board").transform.localEulerAngles.y, 10f, 350f);
			game.Run("wait 2");
			Assert.Equal(1, game.Screen.Split("Ball(Clone)").Length - 1);
			// Thrown again while it still flies beside the next ball, a ball brings no second new one.
			game.Run("send ShootingRange/Ball(Clone) OnPress true", "send ShootingRange/Ball(Clone) OnDrag 0,100", "wait 0.1", "send ShootingRange/Ball(Clone) OnPress false", "wait 1.2");
			Assert.Equal(2, game.Screen.Split("Ball(Clone)").Length - 1);
			game.Run("send ShootingRange/Ball(Clone) OnPress true", "send ShootingRange/Ball(Clone) OnDrag 0,100", "wait 0.1", "send ShootingRange/Ball(Clone) OnPress false", "wait 4");
			Assert.Equal(1, game.Screen.Split("Ball(Clone)").Length - 1);
			// The ring dragged up the tilted plane and let go flies on.
			UnityEngine.Transform ring = UnityEngine.GameObject.Find("Rings/Ring").transform;
			game.Run("send Rings OnPress true", "send Rings OnDrag 0,100");
			Assert.Equal(10f, ring.localPosition.z, 3);
			game.Run("send Rings OnPress false", "wait 1");
			Assert.True(ring.localPosition.z > 15f);
		}
	}

	// The forge board's ore under the cell at x,y: the piece is pressed on the free first cell, dragged there (the ray picks the cell)
	// and let go.
	static string[] Put(int x, int y)
	{
		return new[] { "send Elements/element OnPress true", "send Elements/element OnDrag " + 100 * x + "," + -100 * y, "send Elements/element OnPress false", "wait 1" };
	}

	static string Cell(int x, int y)
	{
		UISprite sprite = UnityEngine.GameObject.Find("Play/Elements").GetComponentsInChildren<GameForgeElementHandler>().Single(e => e.x == x && e.y == y).sprite;
		return sprite == null ? "" : sprite.spriteName;
	}

	[Fact]
	public void ForgeOpensInTheTestEnvironmentAndItsOreGameMergesByTheRayUnderThePointer()
	{
		using (Session game = new Session())
		{
			game.NewHero();
			game.Run("send Bld_forge OnClick", "wait 2");
			Assert.True(DialogOpen(DialogID.forge_village));
			// A server in the test environment says so in its config.
			game.Server.State.Environment = "test";
			Account hero = game.Server.State.Accounts.Single();
			hero.Experience = 10;
			game.Restart();
			// With nothing worn the forger has nothing to upgrade: his Upgrade button takes no tap.
			game.Run("send Bld_forge OnClick", "wait 2", "send ButtonForger OnClick", "wait 2", "send ButtonUpgrade OnClick", "wait 1");
			Assert.Contains("ButtonUpgrade disabled", game.Screen);
			Assert.Empty(UnityEngine.Engine.Exceptions);
			// Wearing a sword, the hero has it upgraded.
			Session.Give(hero, game.Server.State, "weapon", 0)["in_use"] = true;
			game.Run("key Escape", "wait 2", "key Escape", "wait 2");
			game.Restart();
			// The forger upgrades the sword: his clip strikes five times, then the result shows it.
			game.Run("send Bld_forge OnClick", "wait 2", "send ButtonForger OnClick", "wait 2", "send ButtonUpgrade OnClick", "wait 2");
			Assert.Contains("label=\"2/5\"", game.Screen);
			game.Run("wait 5");
			Assert.Contains("label=\"5/5\"", game.Screen);
			Assert.Equal("w_001", UnityEngine.GameObject.Find("GUICraftResultDialog/Icon").GetComponent<UITexture>().TextureName);
			game.Run("send GUICraftResultDialog/ButtonOk OnClick", "wait 1", "send GUIHud/Hud/HudBack/ButtonBack OnClick", "wait 2");
			Assert.DoesNotContain("GUICraftResultDialog", game.Screen);
			game.Run("send ButtonForge OnClick", "wait 1", "send Rent2 OnClick", "wait 1");
			Assert.True(DialogOpen(2054));
			game.Run("send GUIDialog/Buttons/Button1 OnClick", "send Rent1 OnClick", "wait 2", "send ButtonStithy OnClick", "wait 2");
			Assert.Contains("GUIForgeVillageStithy", game.Screen);
			game.Run("send GUIHud/Hud/HudBack/ButtonBack OnClick", "wait 2", "send ButtonGame3x3 OnClick", "wait 2");
			game.Run("send ButtonStart OnClick", "wait 1");
			// Each ore 1 goes on row 1, each ore 2 on row 2, until three ore 1 merge into an ore 2 where the third was put.
			int ore1 = 0, ore2 = 0;
			while (ore1 < 3)
				game.Run(game.Screen.Contains("LabelFormula label=\"[i:forge_ore_1]") ? Put(ore1++, 1) : Put(ore2++ % 3, 2));
			Assert.Equal(new[] { "", "", "forge_ore_2" }, new[] { Cell(0, 1), Cell(1, 1), Cell(2, 1) });
			// A piece dragged onto a cell, then off the board (onto Undo) and let go lands nowhere.
			game.Run("send Elements/element OnPress true", "send Elements/element OnDrag 100,0", "send Elements/element OnDrag ButtonUndo", "send Elements/element OnPress false", "wait 1");
			Assert.Equal(new[] { "", "" }, new[] { Cell(0, 0), Cell(1, 0) });
			// A piece in the centre; Remove, then a tap on the board: the ray under the pointer (the board's centre) finds the piece to take away.
			game.Run(Put(1, 1));
			Assert.NotEqual("", Cell(1, 1));
			game.Run("send ButtonRemove OnClick", "send Lock OnClick", "wait 1");
			Assert.Equal("", Cell(1, 1));
			Assert.Equal("forge_ore_2", Cell(2, 1));
			// Res3 (one left, for 3 experience) puts an ore 3 in place of the next piece; then none is left.
			game.Run("send Res3 OnClick", "wait 1");
			Assert.Equal("forge_ore_3", GUIGameForgeHandler.instance.gameSlot.spriteName);
			Assert.Contains("Left label=\"Left: 0\"", game.Screen);
			Assert.Contains("Res3 disabled", game.Screen);
			Assert.Contains("Left label=\"Left: 3\"", game.Screen);
			// Time up: the result window.
			game.Run("wait 120");
			Assert.Contains("Result", game.Screen);
			Assert.DoesNotContain("LabelTimer", game.Screen);
		}
	}

	[Fact]
	public void TowerDefenceGunArmsOnItsSightAndFiresABombThatExplodes()
	{
		using (Session game = new Session())
		{
			game.NewHero();
			game.Run("send Bld_cave OnClick", "wait 3", "send TowerDefence OnClick");
			// A release with no press on the sight fires nothing; pressed on the sight, dragged down to aim, let go: the bomb flies until its time is up.
			game.Run("wait 2", "send Gun OnPress false", "wait 1");
			Assert.DoesNotContain("Bomb(Clone)", game.Screen);
			// Aimed past the 80 degree limit (dragged sideways) and let go: no bomb.
			game.Run("send Gun OnPress true", "send Gun OnDrag 300,0", "wait 0.1", "send Gun OnPress false", "wait 1");
			Assert.DoesNotContain("Bomb(Clone)", game.Screen);
			game.Run("send Gun OnPress true", "send Gun OnDrag 0,-40", "wait 0.1");
			Assert.Contains("CrossHair", game.Screen);
			game.Run("send Gun OnPress false", "wait 1");
			Assert.Contains("Bomb(Clone)", game.Screen);
			game.Run("wait 3");
			Assert.DoesNotContain("Bomb(Clone)", game.Screen);
		}
	}
}
