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
	public void GoldForShroomsTwiceThenTooFewShrooms()
	{
		using (Session game = new Session())
		{
			game.NewHero();
			Account hero = game.Server.State.Accounts.Single();
			game.Run("send Bld_shrooms OnClick", "wait 2", "send ButtonBuyGold OnClick", "send ButtonAddGold OnClick", "wait 2");
			Assert.True(DialogOpen(98));
			game.Run("send GUIDialog/Buttons/Button1 OnClick", "send ButtonAddGold OnClick", "wait 2");
			Assert.Equal(110, hero.Gold);
			Assert.Equal(8, hero.Shrooms);
			Assert.Contains("Label_gold label=\"110\"", game.Screen);
			game.Run("send GUIDialog/Buttons/Button1 OnClick");
			hero.Shrooms = 0;
			game.Run("send GUIHud/Hud/HudBack/ButtonBack OnClick", "wait 2", "send Bld_shrooms OnClick", "wait 2", "send ButtonBuyGold OnClick", "send ButtonAddGold OnClick", "wait 2");
			Assert.True(DialogOpen(117));
			Assert.Equal(110, hero.Gold);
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
			Assert.Contains("LabelWin label=\" [e9b93d]20[-] [i:i_gold]\"", game.Screen);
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
			Assert.Contains("LabelWin label=\" [e9b93d]40[-] [i:i_gold]\"", game.Screen);
			Assert.Contains("LabelMultiplier label=\"x4\"", game.Screen);
			game.Run("send ButtonGamble OnClick", "wait 1");
			Assert.DoesNotContain("ButtonGamble", game.Screen);
			Assert.Contains("LabelWin label=\" [e9b93d]0[-] [i:i_gold]\"", game.Screen);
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
			// NGUI's camera sends the press and the drag; the engine's physics, the arrow entering the target.
			UnityEngine.GameObject bow = UnityEngine.GameObject.Find("GUIGameBow");
			UnityEngine.GameObject arrow = UnityEngine.GameObject.Find("GUIGameBow/Archer/Bow/Arrow");
			bow.SendMessage("OnPress", true);
			bow.SendMessage("OnDrag", UnityEngine.Vector2.zero);
			bow.SendMessage("OnPress", false);
			game.Run("wait 0.02");
			UnityEngine.GameObject.Find("GUIGameBow/Target").SendMessage("OnTriggerEnter", arrow.GetComponent<UnityEngine.BoxCollider>());
			game.Run("wait 2");
			// A hit off the centre ring: 50 points, and the arrow is used up.
			Assert.Equal(50, UnityEngine.GameObject.Find("Score").GetComponent<UIDigitLabelGroup>().CurrentNumber);
			bow.SendMessage("OnPress", true);
			bow.SendMessage("OnPress", false);
			game.Run("wait 5");
			Assert.Contains("LabelArrows label=\"18\"", game.Screen);
			game.Run("wait 120");
			Assert.Equal(10 - ServerState.ArcherPrice + 1, hero.Shrooms);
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
			// NGUI's camera sends the press and the drag; the engine's physics, the ball entering the target.
			UnityEngine.GameObject ball = UnityEngine.GameObject.Find("ShootingRange/Ball(Clone)");
			ball.SendMessage("OnPress", true);
			ball.SendMessage("OnDrag", new UnityEngine.Vector2(0f, 40f));
			ball.SendMessage("OnPress", false);
			game.Run("wait 2");
			Assert.False(ball.GetComponent<UnityEngine.Rigidbody>().isKinematic);
			Assert.Equal(2, game.Screen.Split("Ball(Clone)").Length - 1);
			UnityEngine.GameObject.Find("ShootingRange/Target").SendMessage("OnTriggerEnter", ball.GetComponent<UnityEngine.BoxCollider>());
			game.Run("wait 0.5");
			Assert.Equal(180f, UnityEngine.GameObject.Find("ShootingRange/Target/Board").transform.localEulerAngles.y, 0);
			UnityEngine.GameObject rings = UnityEngine.GameObject.Find("Rings");
			rings.SendMessage("OnPress", true);
			rings.SendMessage("OnDrag", new UnityEngine.Vector2(0f, 100f));
			Assert.Equal(10f, UnityEngine.GameObject.Find("Rings/Ring").transform.localPosition.z, 3);
			rings.SendMessage("OnPress", false);
			Assert.False(UnityEngine.GameObject.Find("Rings/Ring").GetComponent<UnityEngine.Rigidbody>().isKinematic);
		}
	}

	[Fact]
	public void ForgeInTheTestEnvironmentRentsAndOpensItsRooms()
	{
		using (Session game = new Session())
		{
			game.NewHero();
			// No building leads to the forge; the test environment lets the screen open.
			World.IsTestEnvironment = true;
			World.GoToScreenWithData(EScreenID.forge_village, new ScreenState());
			game.Run("wait 2", "send ButtonForge OnClick", "wait 1", "send Rent2 OnClick", "wait 1");
			Assert.True(DialogOpen(2054));
			game.Run("send GUIDialog/Buttons/Button1 OnClick", "send Rent1 OnClick", "wait 2");
			Assert.Contains("GUIForgeVillageRent", game.Screen);
			game.Run("send ButtonStithy OnClick", "wait 2");
			Assert.Contains("GUIForgeVillageStithy", game.Screen);
			game.Run("send GUIHud/Hud/HudBack/ButtonBack OnClick", "wait 2", "send GUIHud/Hud/HudBack/ButtonBack OnClick", "wait 2", "send ButtonForger OnClick", "wait 2");
			Assert.Contains("GUIForgeVillageForger", game.Screen);
			// The ore game: Start lays the 3x3 field; a press and release on a free cell puts the ore shown there.
			game.Run("send GUIHud/Hud/HudBack/ButtonBack OnClick", "wait 2", "send ButtonForge OnClick", "wait 1", "send Rent1 OnClick", "wait 2",
				"send ButtonGame3x3 OnClick", "wait 2", "send ButtonStart OnClick", "wait 1");
			Assert.Equal(9, game.Screen.Split("element\n").Length - 1);
			UnityEngine.GameObject cell = UnityEngine.GameObject.Find("Elements/element");
			cell.SendMessage("OnPress", true);
			cell.SendMessage("OnPress", false);
			game.Run("wait 2");
			Assert.Equal(2, game.Screen.Split("resource sprite=forge_ore_").Length - 1);
			Assert.Contains("LabelTimer label=\"01:5", game.Screen);
		}
	}

	[Fact]
	public void TowerDefenceAndMiningOpenWithTheirHandlers()
	{
		using (Session game = new Session())
		{
			game.NewHero();
			// Nothing in the game leads to these two screens.
			World.GoToScreenWithData(EScreenID.tower_defence, new ScreenState());
			game.Run("wait 2");
			Assert.NotNull(UnityEngine.GameObject.Find("GUITowerDefence").GetComponent<TowerDefHandler>());
			Assert.Contains("000_Item", game.Screen);
			World.GoToScreenWithData(EScreenID.minig_game, new ScreenState());
			game.Run("wait 2");
			Assert.Equal(50 * 10 + 1, game.Screen.Split("Block").Length - 1);
		}
	}

}
