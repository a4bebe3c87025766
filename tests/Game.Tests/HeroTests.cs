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
			string o = game.Run("send RightArrows/Button2 OnClick", "wait 2");
			Assert.True(game.Screen.Contains("GUIMansion"), o + World.GetCurrentScreen() + UIDraggablePanel.mCurrentScreen);
			Assert.Equal(EScreenID.mansion, World.GetCurrentScreen());
			// The screen switch sent the idle ping from the new screen.
			Assert.Equal((int)EScreenID.mansion, hero.ScreenId);
			// The mansion's left page: its third left arrow leads to the village.
			GameObject.Find("GUIMansion/Panorama").GetComponent<UIDraggablePanel>().SetCurrentScreen(-1);
			game.Run("wait 1", "send LeftArrows/Button3 OnClick", "wait 2");
			Assert.Contains("GUIVillage", game.Screen);
			foreach (string building in new[] { "arena", "tavern", "merchant", "fair", "shrooms" })
			{
				game.Run("send Bld_" + building + " OnClick", "wait 2");
				Assert.Equal(building, World.GetCurrentScreen().ToString());
				Assert.Equal(building, ((EScreenID)hero.ScreenId).ToString());
				game.Run("send ButtonBack OnClick", "wait 2");
				Assert.Equal(EScreenID.village, World.GetCurrentScreen());
			}
			// A drag to the right page rebinds the arrows there: the right Button3 is the tavern.
			GameObject.Find("VillagePanorama").GetComponent<UIDraggablePanel>().SetCurrentScreen(1);
			game.Run("wait 1", "send RightArrows/Button3 OnClick", "wait 2");
			Assert.True(EScreenID.tavern == World.GetCurrentScreen(), game.Screen);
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
			game.Run("send ButtonClose OnClick", "wait 1", "send tower OnClick", "wait 2");
			Assert.Equal(EScreenID.tower, World.GetCurrentScreen());
			game.Run("send ButtonUpgrade OnClick", "wait 2");
			Assert.Equal(1, hero.Buildings["tower"]);
			hero.Gold = 1000;
			hero.Shrooms = 10;
			game.Run("send ButtonBack OnClick", "wait 2", "send tower OnClick", "wait 2");
			Assert.Equal(EScreenID.tower, World.GetCurrentScreen());
		}
	}
}
