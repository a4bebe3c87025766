using System.Linq;
using GameServerStub;
using UnityEngine;
using Xunit;

// The hero's jobs: village navigation, the mansion, editing and deleting the hero, tutorial, hero screen, skills.
public class HeroTests
{
	[Fact]
	public void VillageArrowsBuildingsAndHudOpenTheirScreensAndBackReturns()
	{
		using (Session game = new Session())
		{
			game.NewHero();
			Account hero = game.Server.State.Accounts.Single();
			// The middle page's right arrows: merchant, mansion, market.
			game.Run("send RightArrows/Button2 OnClick", "wait 2");
			Assert.Contains("GUIMansion", game.Screen);
			Assert.Equal(EScreenID.mansion, World.GetCurrentScreen());
			// The screen switch sent the idle ping from the new screen.
			Assert.Equal((int)EScreenID.mansion, hero.ScreenId);
			// Escape on the mansion follows the scene's back table to the village.
			game.Run("key Escape", "wait 2");
			Assert.Equal(EScreenID.village, World.GetCurrentScreen());
			game.Run("send RightArrows/Button2 OnClick", "wait 2");
			// A drag to the right settles on the mansion's left page: its third left arrow leads to the village.
			game.Run("send tower OnPress true", "send tower OnDrag 100,0", "send tower OnPress false", "wait 1", "send LeftArrows/Button3 OnClick", "wait 2");
			Assert.Contains("GUIVillage", game.Screen);
			foreach (string building in new[] { "arena", "tavern", "merchant", "fair", "shrooms" })
			{
				game.Run("send Bld_" + building + " OnClick", "wait 2");
				Assert.Equal(building, World.GetCurrentScreen().ToString());
				Assert.Equal(building, ((EScreenID)hero.ScreenId).ToString());
				game.Run("send ButtonBack OnClick", "wait 2");
				Assert.Equal(EScreenID.village, World.GetCurrentScreen());
			}
			// The HUD: chat and online are screens Back leaves; settings is the menu over the village.
			foreach (string hud in new[] { "Chat", "Online" })
			{
				game.Run("send Button" + hud + " OnClick", "wait 2");
				Assert.Equal(hud.ToLower(), World.GetCurrentScreen().ToString());
				game.Run("send ButtonBack OnClick", "wait 2");
				Assert.Equal(EScreenID.village, World.GetCurrentScreen());
			}
			game.Run("send ButtonSettings OnClick", "wait 1");
			Assert.Contains("GUIMenu", game.Screen);
			game.Run("send ButtonClose OnClick", "wait 1");
			Assert.DoesNotContain("GUIMenu", game.Screen);
			// A long press on Back leaves the fair's games for the village at once; a click goes one screen back.
			game.Run("send Bld_fair OnClick", "wait 2", "send ButtonGames OnClick", "wait 2", "send GUIHud/Hud/HudBack/ButtonBack OnPress true", "wait 2");
			Assert.Equal(EScreenID.village, World.GetCurrentScreen());
			// The village came back on the left page, where the mansion's arrow led. A drag to the left settles on the next page to
			// the right: two reach the right page, which rebinds the arrows there: the right Button3 is the tavern.
			string[] dragLeft = { "send Bld_merchant OnPress true", "send Bld_merchant OnDrag -100,0", "send Bld_merchant OnPress false", "wait 1" };
			game.Run(dragLeft);
			game.Run(dragLeft);
			game.Run("send RightArrows/Button3 OnClick", "wait 2");
			Assert.Equal(EScreenID.tavern, World.GetCurrentScreen());
		}
	}

	[Fact]
	public void MansionBuildingsAreUpgradedForTheirPriceAndRefusedWithoutMoney()
	{
		using (Session game = new Session())
		{
			game.NewHero();
			Account hero = game.Server.State.Accounts.Single();
			game.Run("send Bld_mansion OnClick", "wait 2");
			// The first right arrow of the mansion is the wall: its upgrade window opens over the mansion.
			game.Run("send RightArrows/Button1 OnClick", "wait 1");
			Assert.Contains("Level label=\"0\"", game.Screen);
			game.Run("send ButtonUpgrade OnClick", "wait 2");
			Assert.Equal(1, hero.Buildings["wall"]);
			Assert.Contains("Level label=\"1\"", game.Screen);
			Assert.Contains("Cost label=\"300 [i:i_gold] 2 [i:i_shroo]\"", game.Screen);
			Assert.NotNull(Dlg.GetDialogWnd(55));
			// Level 2 costs 300 gold: the hero has 100, so the window refuses with its dialog and sends nothing.
			game.Run("send ButtonUpgrade OnClick", "wait 2");
			Assert.NotNull(Dlg.GetDialogWnd(54));
			Assert.Equal(1, hero.Buildings["wall"]);
			// The tower opens as its own screen and Back returns to the mansion.
			// The treasury shows its doors by their levels; the gold door opens the gold treasury's window.
			game.Run("send ButtonClose OnClick", "wait 1", "send treasury OnClick", "wait 2");
			Assert.Equal("tre_sgol_door_1", GameObject.Find("Treasury/Gold").GetComponent<UITexture>().TextureName);
			game.Run("send Treasury/Gold OnClick", "wait 2");
			Assert.Equal(EScreenID.gold_treasury, World.GetCurrentScreen());
			Assert.Contains("GUIUpWnd", game.Screen);
			// Back returns to the treasury, then to the mansion.
			game.Run("send GUIHud/Hud/HudBack/ButtonBack OnClick", "wait 2");
			Assert.Equal(EScreenID.treasury, World.GetCurrentScreen());
			game.Run("send GUIHud/Hud/HudBack/ButtonBack OnClick", "wait 2", "send tower OnClick", "wait 2");
			Assert.Equal(EScreenID.tower, World.GetCurrentScreen());
			game.Run("send ButtonUpgrade OnClick", "wait 2");
			Assert.Equal(1, hero.Buildings["tower"]);
			hero.Gold = 1000;
			hero.Shrooms = 10;
			game.Run("send ButtonBack OnClick", "wait 2", "send tower OnClick", "wait 2");
			Assert.Equal(EScreenID.tower, World.GetCurrentScreen());
			// A gold treasury whose week has run out closes at the next reply; the summary of events tells it, and
			// its INFBOARD button shows it among the events (once the upgrades' three dialogs are closed).
			game.Run("send GUIDialog/Buttons/Button1 OnClick", "wait 1", "send GUIDialog/Buttons/Button1 OnClick", "wait 1", "send GUIDialog/Buttons/Button1 OnClick", "wait 1");
			Assert.DoesNotContain("GUIDialog", game.Screen);
			hero.Buildings["gold_treasury"] = 1;
			hero.BuildingTill["gold_treasury"] = ServerState.Now - 1;
			game.Run("send ButtonBack OnClick", "wait 3");
			Assert.Equal(0, hero.Buildings["gold_treasury"]);
			Assert.Contains("Your [i:i_gold] treasury has run out", game.Screen);
			game.Run("send GUIDialog/Buttons/Button1 OnClick", "wait 3");
			Assert.Contains("Your gold treasury has run out", game.Screen);
		}
	}

	[Fact]
	public void EditHeroFromTheDealerChangesTheLookForGoldAndRefusesWithoutIt()
	{
		using (Session game = new Session())
		{
			game.NewHero();
			Account hero = game.Server.State.Accounts.Single();
			game.Run("send Bld_shrooms OnClick", "wait 2", "send ButtonEditHero OnClick", "wait 2");
			Assert.Equal(EScreenID.hero_edit, World.GetCurrentScreen());
			game.Run("send Orc OnClick", "send Male OnClick", "wait 2", "type InputName Grumak", "send ButtonDone OnClick", "wait 3");
			Assert.Equal("Grumak", hero.Name);
			Assert.Equal(2, hero.Race);
			Assert.Equal("m", hero.Gender);
			Assert.Equal(100 - game.Server.State.ChangeSkinPrice, hero.Gold);
			Assert.Contains("Label_gold label=\"" + hero.Gold + "\"", game.Screen);
			Assert.NotNull(Dlg.GetDialogWnd(73));
			// Ok goes back to the dealer, and the hero keeps the new name.
			game.Run("send Button1 OnClick", "wait 2");
			Assert.Equal(EScreenID.shrooms, World.GetCurrentScreen());
			Assert.Equal("Grumak", World.Instance.Character.GetPlayerName());
			// With less gold than the price the client shows dialog 57 and sends nothing.
			hero.Gold = game.Server.State.ChangeSkinPrice - 1;
			game.Run("send ButtonEditHero OnClick", "wait 2", "send Female OnClick", "wait 2", "send ButtonDone OnClick", "wait 2");
			Assert.NotNull(Dlg.GetDialogWnd(57));
			Assert.Equal("m", hero.Gender);
			Assert.Equal(game.Server.State.ChangeSkinPrice - 1, hero.Gold);
		}
	}

	[Fact]
	public void HeroScreenShowsTheBagAndEquipsByDoubleClickWithinTheLevel()
	{
		using (Session game = new Session())
		{
			game.NewHero();
			Account hero = game.Server.State.Accounts.Single();
			hero.Items.Add(game.Server.State.NewItem("weapon", ServerState.Catalogue["weapon"][2]));
			hero.Items.Add(game.Server.State.NewItem("weapon", ServerState.Catalogue["weapon"][0]));
			// The items come with the next login.
			game.Restart();
			game.Run("send ButtonHero OnClick", "wait 2");
			Assert.Equal(EScreenID.hero, World.GetCurrentScreen());
			Assert.DoesNotContain("WearWeapon\n              Status\n              item", game.Screen);
			// The first sword needs level 3: dialog 16, and it stays in the bag.
			game.Run("send Bag1 OnClick", "send Bag1 OnClick", "wait 1");
			Assert.NotNull(Dlg.GetDialogWnd(16));
			Assert.Contains("Text label=\"This item needs a higher level: [feb7b5]3 [feb7b5]level\"", game.Screen);
			// A double click on the second puts it on the hero.
			game.Run("send Bag2 OnClick", "send Bag2 OnClick", "wait 1");
			Assert.Contains("WearWeapon\n              Status\n              item", game.Screen);
			Assert.Contains("Skills label=\"[i:i_level]1 [i:i_attack]+2 \"", game.Screen);
			// The bag's expansion button leads to the tower, whose level gives the bag's size.
			game.Run("send ButtonExpand OnClick", "wait 2");
			Assert.Equal(EScreenID.tower, World.GetCurrentScreen());
			// Leaving for the tower sent the equip first (shop/use/).
			Assert.True((bool)hero.Items[1]["in_use"]);
			Assert.False((bool)hero.Items[0]["in_use"]);
		}
	}

	[Fact]
	public void SkillRaisesAreSavedForTheirGoldAndNothingIsSentWithoutGold()
	{
		using (Session game = new Session())
		{
			game.NewHero();
			Account hero = game.Server.State.Accounts.Single();
			// Gold for three raises of any race's attack, with the next login.
			hero.Gold = 1000;
			game.Restart();
			int attack = hero.Skills[0], gold = hero.Gold;
			game.Run("send ButtonHero OnClick", "wait 2", "send TabSkills OnClick", "wait 1");
			Assert.Contains("Attack label=\"" + attack + "\"", game.Screen);
			game.Run("send Plus1 OnClick", "send Plus1 OnClick", "wait 1");
			Assert.Contains("Attack label=\"" + (attack + 2) + "\"", game.Screen);
			Assert.Equal(attack, hero.Skills[0]);
			game.Run("send ButtonSave OnClick", "wait 2");
			Assert.Equal(attack + 2, hero.Skills[0]);
			// The server takes the gold the client's table shows for the two levels.
			int cost = World.GetCharacter().GetSkillWithLevel(SkillID.attack, attack + 1) + World.GetCharacter().GetSkillWithLevel(SkillID.attack, attack + 2);
			Assert.Equal(gold - cost, hero.Gold);
			Assert.Contains("Label_gold label=\"" + hero.Gold + "\"", game.Screen);
			Assert.Contains("Attack label=\"" + (attack + 2) + "\"", game.Screen);
			// A raise left unsaved is asked about on leaving (dialog 20): Yes saves it and leaves.
			game.Run("send Plus1 OnClick", "wait 1", "send ButtonBack OnClick", "wait 1", "send GUIDialog/Buttons/Button1 OnClick", "wait 3");
			Assert.Equal(attack + 3, hero.Skills[0]);
			Assert.Contains("GUIVillage", game.Screen);
			// Without gold the plus raises nothing and Save sends nothing.
			hero.Gold = 0;
			game.Run("send ButtonHero OnClick", "wait 2", "send TabSkills OnClick", "wait 1");
			game.Run("send Plus2 OnClick", "send ButtonSave OnClick", "wait 2");
			Assert.Contains("Defence label=\"" + hero.Skills[1] + "\"", game.Screen);
			Assert.Equal(0, hero.Gold);
		}
	}

	[Fact]
	public void DeleteHeroNeedsTheSavedPasswordThenWipesTheAccountAndQuits()
	{
		using (Session game = new Session())
		{
			game.NewHero();
			Account hero = game.Server.State.Accounts.Single();
			game.Run("send Bld_shrooms OnClick", "wait 2", "send ButtonEditHero OnClick", "wait 2", "send ButtonDelete OnClick", "wait 1");
			game.Run("type InputPassword wrong999", "send ButtonOk OnClick", "wait 1");
			Assert.Contains("GUIDlgDeleteConfirm", game.Screen);
			Assert.Equal("anna@mail.test", hero.Mail);
			game.Run("type InputPassword secret12", "send ButtonOk OnClick", "wait 2");
			Assert.True(Engine.IsQuitting);
			Assert.True(hero.Deleted);
			Assert.Equal("", hero.Mail);
			// The next start finds no saved account: the intro, then hero creation, as for a new player.
			game.Start();
			game.Run("key Escape", "wait 1");
			Assert.Contains("ButtonNext", game.Screen);
			Assert.DoesNotContain("GUIVillage", game.Screen);
		}
	}

	[Fact]
	public void NewHeroFollowsTheTutorialStepsToTheEnd()
	{
		using (Session game = new Session())
		{
			game.NewHero(tutorial: true);
			Account hero = game.Server.State.Accounts.Single();
			// Step 0: the pane with the swipe hand; a tap on the screen goes on. Each step is posted as the one after it.
			Assert.NotNull(GameObject.Find("Swipe"));
			Assert.Contains("Welcome to the village", game.Screen);
			game.Run("send tutorial OnClick", "wait 1");
			Assert.Equal("2147483650", hero.TutorialStep);
			// Step 1 waits for the village's IntoScreenHero: the HUD's portrait opens the hero, where step 2 waits for a tap.
			Assert.Contains("Tap your portrait", game.Screen);
			game.Run("send ButtonHero OnClick", "wait 3");
			Assert.Equal(EScreenID.hero, World.GetCurrentScreen());
			Assert.Contains("This is your hero", game.Screen);
			// Step 3 shows its arrow on the merchant once the village is back; his screen ends it.
			game.Run("send tutorial OnClick", "wait 1");
			Assert.Null(GameObject.Find("tutor_merch/Arrow"));
			game.Run("send ButtonBack OnClick", "wait 3");
			Assert.NotNull(GameObject.Find("tutor_merch/Arrow"));
			game.Run("send Bld_merchant OnClick", "wait 3");
			Assert.Equal(EScreenID.merchant, World.GetCurrentScreen());
			// Step 4: the arrow on the outfit tab, a tap; step 5 names the outfit's first item and ends when it is put on.
			Assert.NotNull(GameObject.Find("tutor_target3/Arrow"));
			game.Run("send tutorial OnClick", "wait 1");
			Assert.Contains("Drag the [0000ff]Leather armour[-] onto your hero", game.Screen);
			game.Run("send TabOutfit OnClick", "wait 1", "send Outfit1 OnPress true", "wait 1", "send Outfit1 OnDrag WearArmor", "wait 0.1", "send Outfit1 OnPress false", "wait 1");
			// Step 6: the arrow on the HUD's back; leaving (the purchase confirmed) ends it, and step 7 waits for a tap in the village.
			Assert.NotNull(GameObject.Find("ButtonBack/Arrow"));
			game.Run("send ButtonBack OnClick", "wait 3", "send GUIConfirmTransaction/ButtonYes OnClick", "wait 3");
			Assert.Equal(EScreenID.village, World.GetCurrentScreen());
			Assert.Contains("Heroes prove their strength", game.Screen);
			// Step 8: the swipe hand; a drag of the panorama to the left turns it to the arena's page and goes on.
			game.Run("send tutorial OnClick", "wait 1");
			Assert.Contains("Swipe to the arena", game.Screen);
			Assert.Null(GameObject.Find("tutor_arena/Arrow"));
			game.Run("send Bld_merchant OnPress true", "send Bld_merchant OnDrag -100,0", "send Bld_merchant OnPress false", "wait 1");
			// Step 9, on the page whose arrows lead to the arena: the arrow on the arena; the fight's end goes on. Step 10, the next fight (a shroom pays the rest), ends the tutorial.
			Assert.Contains("label=\"Arena\"", game.Screen);
			Assert.NotNull(GameObject.Find("tutor_arena/Arrow"));
			game.Run("send Bld_arena OnClick", "wait 3", "send ButtonAttack OnClick", "wait 25");
			Assert.Contains("Fight once more", game.Screen);
			Assert.True(hero.InTutorial);
			game.Run("send ButtonVillage OnClick", "wait 3", "send Bld_arena OnClick", "wait 3", "send ButtonAttack OnClick", "wait 2",
				"send GUIDialog/Buttons/Button1 OnClick", "wait 25");
			Assert.Equal(2, hero.Wins + hero.Losses);
			Assert.False(hero.InTutorial);
			Assert.Null(GameObject.Find("GUITutorPane"));
			Assert.False(World.GetCharacter().InTutorial);
		}
	}

	[Fact]
	public void SkippingTheTutorialAsksAndEndsIt()
	{
		using (Session game = new Session())
		{
			game.NewHero(tutorial: true);
			Account hero = game.Server.State.Accounts.Single();
			game.Run("send tutorial OnClick", "wait 1");
			// No on the question leaves the tutorial on its step; Yes ends it and takes its pane away.
			game.Run("send GUITutorPane/ButtonClose OnClick", "wait 1", "send GUIDialog/Buttons/Button2 OnClick", "wait 1");
			Assert.Contains("Tap your portrait", game.Screen);
			Assert.True(hero.InTutorial);
			game.Run("send GUITutorPane/ButtonClose OnClick", "wait 1", "send GUIDialog/Buttons/Button1 OnClick", "wait 2");
			Assert.False(hero.InTutorial);
			Assert.Equal("1", hero.TutorialStep);
			Assert.Null(GameObject.Find("GUITutorPane"));
			Assert.Null(GameObject.Find("tutorial"));
		}
	}

	[Fact]
	public void HeroNameCommandsOfTheEditScreenDoWhatTheCodeSays()
	{
		using (Session game = new Session())
		{
			game.NewHero();
			Account hero = game.Server.State.Accounts.Single();
			game.Run("send Bld_shrooms OnClick", "wait 2", "send ButtonEditHero OnClick", "wait 2");
			game.Run("type InputName dbglogon", "send ButtonDone OnClick");
			Assert.True(World.UseDebugLog);
			Assert.Equal(1, PlayerPrefs.GetInt("dbgmode"));
			game.Run("type InputName dbglogoff", "send ButtonDone OnClick");
			Assert.False(World.UseDebugLog);
			Assert.Equal(0, PlayerPrefs.GetInt("dbgmode"));
			game.Run("type InputName checkon", "send ButtonDone OnClick");
			Assert.True(World.IsPaused);
			Assert.Equal(1, PlayerPrefs.GetInt("checkon"));
			game.Run("type InputName checkoff", "send ButtonDone OnClick");
			Assert.False(World.IsPaused);
			Assert.Equal(0, PlayerPrefs.GetInt("checkon"));
			// tuprN sets the tutorial step (the packet posts the step after N) and goes to the village.
			game.Run("type InputName tupr5", "send ButtonDone OnClick", "wait 2");
			Assert.Equal("6", hero.TutorialStep);
			Assert.Equal(EScreenID.village, World.GetCurrentScreen());
			// cleancache wipes the saved prefs (the account with them).
			Assert.True(PlayerPrefs.HasKey("user_mail"));
			game.Run("send Bld_shrooms OnClick", "wait 2", "send ButtonEditHero OnClick", "wait 2", "type InputName cleancache", "send ButtonDone OnClick");
			Assert.False(PlayerPrefs.HasKey("user_mail"));
		}
	}
}
