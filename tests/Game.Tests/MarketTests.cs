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
		Account hero = game.Server.State.ByMail("anna@mail.test");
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
			game.Run("send TabBag OnClick");
			game.Run(DoubleClick("Bag1"));
			System.IO.File.WriteAllText("/tmp/screen.txt", game.Screen);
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

	// Another player's bag item put for sale at that price (as market/put_for_sale/ leaves it).
	static void Lot(Account seller, ServerState state, int entry, int gold, int shrooms)
	{
		Dictionary<string, object> item = Give(seller, state, "ingredient", entry);
		item["previous_money1"] = item["price_money1"];
		item["previous_money2"] = item["price_money2"];
		item["price_money1"] = gold;
		item["price_money2"] = shrooms;
		item["blocked"] = true;
		item["unblock_time"] = ServerState.Now + 600;
		item["block_end_time"] = ServerState.Now + 86400;
	}

	static string Dump(Session game, string name)
	{
		string screen = game.Screen;
		System.IO.File.WriteAllText("/tmp/mk/" + name + ".txt", screen);
		return screen;
	}

	[Fact]
	public void MarketListsLotsByCurrencyAndBuysOne()
	{
		using (Session game = new Session())
		{
			Account seller = game.Server.State.NewAccount("other");
			seller.Name = "Trader";
			Lot(seller, game.Server.State, 0, 30, 0);
			Lot(seller, game.Server.State, 0, 45, 0);
			Lot(seller, game.Server.State, 1, 0, 2);
			Lot(seller, game.Server.State, 2, 500, 0);
			Account hero = Enter(game, "market", h => h.Level = 3);
			game.Run("send AlchMerchant OnClick", "wait 1", "send TabBuy OnClick", "wait 2");
			Assert.Contains("LowestPrice label=\"\n [i:i_s_gold] [e9b93d]30[-]\"", Dump(game, "m1"));
			// The cheapest gold lot (30 of 30 and 45) is bought after the confirmation (311): it moves to the bag.
			game.Run("send ButtonBuy OnClick", "wait 1", "send GUIDialog/Buttons/Button1 OnClick", "wait 2");
			Assert.NotNull(Dlg.GetDialogWnd(DialogsType.market_item_bought));
			Assert.Equal(70, hero.Gold);
			Assert.Equal(30, seller.Gold);
			Assert.Contains("Label_gold label=\"70\"", Dump(game, "m2"));
			// The shrooms list: the second lot for 2 shrooms.
			game.Run("send GUIDialog/Buttons/Button1 OnClick", "send Shrooms OnClick", "send Lot2 OnClick", "wait 1");
			game.Run("send ButtonBuy OnClick", "wait 1", "send GUIDialog/Buttons/Button1 OnClick", "wait 2");
			Assert.Equal(8, hero.Shrooms);
			Assert.Contains("Label_shrooms label=\"8\"", Dump(game, "m3"));
			Assert.Equal(new[] { "i_001", "i_002" }, Keys(hero, false));
			Assert.Equal(new[] { "i_001", "i_003" }, Keys(seller, false));
			// A lot above the hero's gold shows dialog 46 and sends nothing.
			game.Run("send GUIDialog/Buttons/Button1 OnClick", "send Gold OnClick", "send Lot3 OnClick", "wait 1", "send ButtonBuy OnClick", "wait 1");
			Assert.NotNull(Dlg.GetDialogWnd(46));
			Assert.Equal(70, hero.Gold);
			// Refresh asks the server again once its timer has run out (120 s).
			game.Run("send GUIDialog/Buttons/Button1 OnClick", "wait 125", "send ButtonRefresh OnClick", "wait 2");
			Dump(game, "m4");
		}
	}

	[Fact]
	public void MarketSellsForGoldOrShroomsAndTakesBack()
	{
		using (Session game = new Session())
		{
			System.IO.StreamWriter log = new System.IO.StreamWriter("/tmp/mk/testerr.txt") { AutoFlush = true };
			System.Console.SetError(log);
			Dictionary<string, object> first = null, second = null;
			Account hero = Enter(game, "market", h =>
			{
				h.Level = 3;
				first = Give(h, game.Server.State, "ingredient", 0);
				second = Give(h, game.Server.State, "ingredient", 1);
			});
			game.Run("send AlchMerchant OnClick", "wait 1");
			Dump(game, "s1");
			game.Run("type Price 10", "send ButtonSale OnClick", "wait 1");
			Dump(game, "s2");
			game.Run("send GUIDialog/Buttons/Button1 OnClick", "type Price 40", "send ButtonSale OnClick", "wait 2");
			Dump(game, "s3");
			game.Run("send GUIMarket InitHeroItems", "send Sell OnPutForSaleItem");
			Dump(game, "s3b");
			System.IO.File.WriteAllText("/tmp/mk/sel.txt", (SlotHandler.selectedSlot == null ? "null" : SlotHandler.selectedSlot.name + " " + (SlotHandler.selectedSlot.SlotItem == null ? "noitem" : SlotHandler.selectedSlot.SlotItem.item.IsBlocked + " " + SlotHandler.selectedSlot.SlotItem.item.Uid))
				+ " inv=" + string.Join(",", World.GetCharacter().GetInventory().GetItems(ItemLocation.bag, ItemHolders.bag).Select(i => i.Uid + ":" + i.IsBlocked)));
			game.Run("send Stock2 OnClick", "send Shrooms OnClick", "type Price 3", "send ButtonSale OnClick", "wait 2");
			Dump(game, "s4");
			game.Run("send Stock1 OnClick", "wait 1", "send ButtonTakeOff OnClick", "wait 2");
			Dump(game, "s5");
			System.IO.File.WriteAllText("/tmp/mk/state.txt", System.Text.Json.JsonSerializer.Serialize(hero.Items));
		}
	}
}
