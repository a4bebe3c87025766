using System.Collections.Generic;
using System.Linq;
using GameServerStub;
using Xunit;

// The merchant (job 17) and the players' market (jobs 18, 19) through the host's scene.
public class MarketTests
{
	// A saved hero logs in again (the login loads the bag and the merchant's stock), dismisses the login's offers
	// and taps a village building.
	static Account Enter(Session game, string building, System.Action<Account> prepare = null)
	{
		game.NewHero();
		Account hero = game.Server.State.Accounts.Single();
		if (prepare != null)
			prepare(hero);
		game.Start();
		game.Run("send GUIDialog/Buttons/Button2 OnClick", "send Bld_" + building + " OnClick", "wait 3");
		return hero;
	}

	static Dictionary<string, object> Give(Account hero, ServerState state, string category, int entry)
	{
		Dictionary<string, object> item = state.NewItem(category, ServerState.Catalogue[category][entry]);
		hero.Items.Add(item);
		return item;
	}

	static string[] DoubleClick(string slot)
	{
		return new[] { "send " + slot + " OnClick", "send " + slot + " OnClick", "wait 1" };
	}

	static List<string> Keys(Account hero, bool worn)
	{
		return hero.Items.Where(i => i.ContainsKey("in_use") && (bool)i["in_use"] == worn).Select(i => (string)i["key"]).OrderBy(k => k).ToList();
	}

	[Fact]
	public void MerchantBuysSellsAndConfirmsOnLeaving()
	{
		using (Session game = new Session())
		{
			Account hero = Enter(game, "merchant", h => Give(h, game.Server.State, "ingredient", 0));
			Assert.Contains("GUIMerchant", game.Screen);
			// Sword (40) and helmet (30) go on the hero, a potion (15) into the bag, the ingredient is sold (5).
			game.Run(DoubleClick("Weapons1"));
			game.Run("send TabOutfit OnClick");
			game.Run(DoubleClick("Outfit2"));
			game.Run("send TabMagics OnClick");
			game.Run(DoubleClick("Magics1"));
			game.Run(DoubleClick("Bag1"));
			Assert.Contains("Sum label=\"[i:i_s_gold] [e9b93d]-80[-]\"", game.Screen);
			Assert.Equal(100, hero.Gold);
			game.Run("send ButtonBack OnClick", "wait 2");
			Assert.Contains("GUIConfirmTransaction", game.Screen);
			game.Run("send ButtonYes OnClick", "wait 3");
			Assert.Equal(100 - 40 - 30 - 15 + 5, hero.Gold);
			Assert.Equal(new[] { "h_001", "w_001" }, Keys(hero, true));
			Assert.Equal(new[] { "p_001" }, Keys(hero, false));
			Assert.Contains("GUIVillage", game.Screen);
			Assert.Contains("Label_gold label=\"20\"", game.Screen);
		}
	}
}
