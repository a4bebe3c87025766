using System.Collections.Generic;
using System.Linq;
using GameServerStub;
using Xunit;

// The hero screen: what the bag and the slots send to the server (shop/use/, shop/take_off/) and its dialogs.
public class HeroScreenTests
{
	// A saved hero with the given items logs in again, dismisses the login's offer and opens the hero from the HUD.
	static Account Enter(Session game, System.Action<Account> prepare)
	{
		game.NewHero();
		Account hero = game.Server.State.Accounts.Single();
		prepare(hero);
		game.Restart();
		game.Run("send GUIDialog/Buttons/Button2 OnClick", "send ButtonHero OnClick", "wait 2");
		return hero;
	}

	[Fact]
	public void EquipAndTakeOffByDragAndTheEquipButtonAreSentOnLeaving()
	{
		using (Session game = new Session())
		{
			Dictionary<string, object> sword = null, helmet = null, shield = null;
			Account hero = Enter(game, h =>
			{
				sword = Session.Give(h, game.Server.State, "weapon", 0);
				shield = Session.Give(h, game.Server.State, "weapon", 3);
				helmet = Session.Give(h, game.Server.State, "outfit", 1);
				helmet["in_use"] = true;
			});
			// A press held past the drag time lifts the shield; released over nothing it goes back to its slot.
			game.Run("send Bag2 OnPress true", "wait 0.5", "send Bag2 OnPress false", "wait 1");
			game.Run("send Bag1 OnClick", "send ButtonEquip OnClick", "wait 1");
			Assert.Contains("WearWeapon\n              Status\n              item", game.Screen);
			// The shield dropped on the helmet's slot goes to its own; the worn helmet is dragged into the bag.
			game.Run(Session.Drag("Bag2", "WearHelmet"));
			Assert.Contains("WearShield\n              Status\n              item", game.Screen);
			game.Run(Session.Drag("WearHelmet", "Bag3"));
			Assert.Contains("Bag3\n          Status\n          item", game.Screen);
			Assert.DoesNotContain("WearHelmet\n              Status\n              item", game.Screen);
			Assert.False((bool)sword["in_use"]);
			// Leaving sends the take-off and the equips.
			game.Run("send ButtonBack OnClick", "wait 3");
			Assert.Contains("GUIVillage", game.Screen);
			Assert.True((bool)sword["in_use"]);
			Assert.True((bool)shield["in_use"]);
			Assert.False((bool)helmet["in_use"]);
		}
	}

	[Fact]
	public void APotionIsDrunkAndABoostAppliedFromTheMagicTab()
	{
		using (Session game = new Session())
		{
			Dictionary<string, object> boost = null;
			Account hero = Enter(game, h =>
			{
				Session.Give(h, game.Server.State, "potion", 0);
				boost = Session.Give(h, game.Server.State, "boost", 0);
				h.Life = 30;
			});
			game.Run("send TabMagic OnClick", "wait 1");
			// The potion is drunk on the hero; the server hears of it with the boost.
			game.Run(Session.DoubleClick("Magic1"));
			Assert.Contains("Skills label=\"[i:i_health] +20\"", game.Screen);
			Assert.Equal(30, hero.Life);
			// The boost asks first (dialog 1489); Ok sends the potion, then the boost.
			game.Run(Session.DoubleClick("Magic2"));
			Assert.NotNull(Dlg.GetDialogWnd(1489));
			game.Run("send GUIDialog/Buttons/Button1 OnClick", "wait 3");
			Assert.Equal(50, hero.Life);
			Assert.DoesNotContain(hero.Items, i => (string)i["key"] == "p_001");
			Assert.True((bool)boost["in_use"]);
			Assert.InRange((int)boost["active_till"], ServerState.Now + 24 * 3600 - 60, ServerState.Now + 24 * 3600);
			// The skills list tab shows the hero's skills; the hero opened again shows the boost on his boost panel.
			game.Run("send TabSkillsList OnClick", "wait 1");
			Assert.Contains("PageSkillsList\n        Attack label=\"" + hero.Skills[0] + " \"", game.Screen);
			game.Run("send GUIHud/Hud/HudBack/ButtonBack OnClick", "wait 2", "send ButtonHero OnClick", "wait 2");
			Assert.Contains("BoostPanel\n        Boost1\n          Icon sprite=i_boost_root_of_power", game.Screen);
		}
	}

	[Fact]
	public void ADiscountIsAppliedFromTheMagicTab()
	{
		using (Session game = new Session())
		{
			Dictionary<string, object> discount = null;
			Account hero = Enter(game, h => discount = Session.Give(h, game.Server.State, "discounts", 0));
			// The discount asks first (dialog 322); Ok applies it on the hero (shop/use/).
			game.Run("send TabMagic OnClick", "wait 1");
			game.Run(Session.DoubleClick("Magic1"));
			Assert.NotNull(Dlg.GetDialogWnd(322));
			Assert.Contains("Use the discount", game.Screen);
			Assert.False((bool)discount["in_use"]);
			game.Run("send GUIDialog/Buttons/Button1 OnClick", "wait 3");
			Assert.True((bool)discount["in_use"]);
			Assert.Equal("d_001", World.GetCharacter().GetInventory().AppliedDiscount.Key);
		}
	}

	[Fact]
	public void AFullHealthRefusesThePotionAndAFullBagTheTakeOffWithTheTowerDialog()
	{
		using (Session game = new Session())
		{
			Dictionary<string, object> helmet = null;
			Account hero = Enter(game, h =>
			{
				// Six bag slots at tower level 0: six ingredients fill them.
				for (int k = 0; k < 6; k++)
					Session.Give(h, game.Server.State, "ingredient", k % 4);
				Session.Give(h, game.Server.State, "potion", 0);
				helmet = Session.Give(h, game.Server.State, "outfit", 1);
				helmet["in_use"] = true;
				h.Life = h.MaxLife;
			});
			game.Run("send TabMagic OnClick", "wait 1");
			game.Run(Session.DoubleClick("Magic1"));
			Assert.NotNull(Dlg.GetDialogWnd(19));
			Assert.Contains("Text label=\"Your health is full\"", game.Screen);
			Assert.Contains("Magic1\n          Status\n          item", game.Screen);
			game.Run("send GUIDialog/Buttons/Button1 OnClick", "wait 1");
			// No free bag slot and no helmet in the bag to swap with: dialog 48 offers the tower.
			game.Run(Session.DoubleClick("WearHelmet"));
			Assert.NotNull(Dlg.GetDialogWnd(48));
			Assert.Contains("WearHelmet\n              Status\n              item", game.Screen);
			game.Run("send GUIDialog/Buttons/Button1 OnClick", "wait 3");
			Assert.Equal(EScreenID.tower, World.GetCurrentScreen());
			Assert.True((bool)helmet["in_use"]);
			Assert.Equal(8, hero.Items.Count);
		}
	}
}
