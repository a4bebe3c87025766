using System.Collections.Generic;
using System.Linq;
using GameServerStub;
using Xunit;

// The merchant and the players' market through the host's scene.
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

	static List<string> Keys(Account hero, bool worn)
	{
		return hero.Items.Where(i => i.ContainsKey("in_use") && (bool)i["in_use"] == worn).Select(i => (string)i["key"]).OrderBy(k => k).ToList();
	}

	[Fact]
	public void MerchantBuysSellsAndConfirmsOnLeaving()
	{
		using (Session game = new Session())
		{
			Account hero = Enter(game, "merchant", h =>
			{
				Session.Give(h, game.Server.State, "ingredient", 0);
				// The sword comes with the market's average price.
				h.Stock = game.Server.State.NewStock(0);
				h.Stock["weapon"][0]["market_avg_price"] = new Dictionary<string, object> { { "money1", 35 } };
			});
			Assert.Contains("GUIMerchant", game.Screen);
			// A merchant's sword shows its price, 40.
			game.Run("send Weapons1 OnClick", "wait 1");
			Assert.Contains("Cost label=\"Price:[i:i_s_gold] [e9b93d]40[-]\"", game.Screen);
			// A press shows its name.
			game.Run("send Weapons1 OnPress true", "wait 1");
			Assert.Contains("Name label=\"[feb7b5]Short sword[-]\"", game.Screen);
			// Sword (40) and helmet (30) go on the hero, a potion (15) into the bag, the ingredient is sold (5).
			game.Run("send Weapons1 OnPress false", "wait 1");
			game.Run(Session.DoubleClick("Weapons1"));
			game.Run("send TabOutfit OnClick");
			game.Run(Session.DoubleClick("Outfit2"));
			game.Run("send TabMagics OnClick");
			game.Run(Session.DoubleClick("Magics1"));
			game.Run("send TabBag OnClick");
			game.Run(Session.DoubleClick("Bag1"));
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
		Dictionary<string, object> item = Session.Give(seller, state, "ingredient", entry);
		item["previous_money1"] = item["price_money1"];
		item["previous_money2"] = item["price_money2"];
		item["price_money1"] = gold;
		item["price_money2"] = shrooms;
		item["blocked"] = true;
		item["unblock_time"] = ServerState.Now + 600;
		item["block_end_time"] = ServerState.Now + 86400;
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
			Assert.Matches("LowestPrice label=\"Lowest price of \\[feb7b5\\].*\\[-\\]:\n \\[i:i_s_gold\\] \\[e9b93d\\]30\\[-\\]\"", game.Screen);
			// The cheapest gold lot (30 of 30 and 45) is bought after the confirmation (311): it moves to the bag.
			game.Run("send ButtonBuy OnClick", "wait 1", "send GUIDialog/Buttons/Button1 OnClick", "wait 2");
			Assert.NotNull(Dlg.GetDialogWnd(DialogsType.market_item_bought));
			Assert.Equal(70, hero.Gold);
			Assert.Equal(30, seller.Gold);
			Assert.Contains("Label_gold label=\"70\"", game.Screen);
			// The shrooms list: the second lot for 2 shrooms.
			game.Run("send GUIDialog/Buttons/Button1 OnClick", "send Shrooms OnClick", "send Lot2 OnClick", "wait 1");
			game.Run("send ButtonBuy OnClick", "wait 1", "send GUIDialog/Buttons/Button1 OnClick", "wait 2");
			Assert.Equal(8, hero.Shrooms);
			Assert.Contains("Label_shrooms label=\"8\"", game.Screen);
			Assert.Equal(new[] { "i_001", "i_002" }, Keys(hero, false));
			Assert.Equal(new[] { "i_001", "i_003" }, Keys(seller, false));
			// A lot above the hero's gold shows dialog 46 and sends nothing.
			game.Run("send GUIDialog/Buttons/Button1 OnClick", "send Gold OnClick", "send Lot3 OnClick", "wait 1", "send ButtonBuy OnClick", "wait 1");
			Assert.NotNull(Dlg.GetDialogWnd(46));
			Assert.Equal(70, hero.Gold);
			// Refresh asks the server again once its timer has run out (120 s).
			game.Run("send GUIDialog/Buttons/Button1 OnClick", "wait 125", "send ButtonRefresh OnClick", "wait 2");
			Assert.Contains("Progress slider=0.9", game.Screen);
		}
	}

	[Fact]
	public void MarketSellsForGoldOrShroomsAndTakesBack()
	{
		using (Session game = new Session())
		{
			Dictionary<string, object> first = null, second = null;
			Account hero = Enter(game, "market", h =>
			{
				h.Level = 3;
				first = Session.Give(h, game.Server.State, "ingredient", 0);
				second = Session.Give(h, game.Server.State, "ingredient", 1);
			});
			// The sell tab opens on the first ingredient; 10 gold is below the minimum of 25: dialog 221.
			game.Run("send AlchMerchant OnClick", "wait 1", "type Price 10", "send ButtonSale OnClick", "wait 1");
			Assert.NotNull(Dlg.GetDialogWnd(221));
			Assert.False(first.ContainsKey("blocked"));
			game.Run("send GUIDialog/Buttons/Button1 OnClick", "type Price 40", "send ButtonSale OnClick", "wait 2");
			Assert.Equal(40, first["price_money1"]);
			Assert.True((bool)first["blocked"]);
			Assert.Contains("ItemTimer", game.Screen);
			// The listed lot shows which item it is.
			Assert.Equal(first["key"], UnityEngine.GameObject.Find("FrameSell/Item/Image").GetComponent<UITexture>().TextureName);
			// The second for shrooms: 0 is below the minimum of 1 (dialog 222), 3 goes.
			game.Run("send Stock2 OnClick", "send Shrooms OnClick", "type Price 0", "send ButtonSale OnClick", "wait 1");
			Assert.NotNull(Dlg.GetDialogWnd(222));
			game.Run("send GUIDialog/Buttons/Button1 OnClick", "type Price 3", "send ButtonSale OnClick", "wait 2");
			Assert.Equal(3, second["price_money2"]);
			Assert.Equal(0, second["price_money1"]);
			// The first lot is taken back within its take-back time: it is a plain bag item at its old price again.
			game.Run("send Stock1 OnClick", "wait 1", "send ButtonTakeOff OnClick", "wait 2");
			Assert.False(first.ContainsKey("blocked"));
			Assert.Equal(10, first["price_money1"]);
			Assert.Contains("ButtonSale", game.Screen);
		}
	}

	[Fact]
	public void SoldAndReturnedLotsAreToldAtLogin()
	{
		using (Session game = new Session())
		{
			game.NewHero();
			Account hero = game.Server.State.ByMail("anna@mail.test");
			Lot(hero, game.Server.State, 0, 30, 0);
			Lot(hero, game.Server.State, 1, 0, 2);
			hero.Items[1]["block_end_time"] = ServerState.Now - 1;
			int sold = (int)hero.Items[0]["id"];
			// Another player buys the first lot; the second has run out unsold.
			Account buyer = game.Server.State.NewAccount("buyer");
			buyer.Name = "Buyer";
			buyer.Level = 3;
			buyer.Gold = 50;
			using (System.Net.Http.HttpClient http = new System.Net.Http.HttpClient())
				http.Send(new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Post, game.Server.Host + "market/buy/?hs=" + game.Server.State.OpenSession(buyer))
				{
					Content = new System.Net.Http.StringContent("id=" + sold, System.Text.Encoding.UTF8, "application/x-www-form-urlencoded"),
				});
			// At login the summary of events opens; its INFBOARD button leads to the sold lot's (MARKET_ITEM) and the
			// returned lot's (MARKET_ITEM_RETURNED) lines.
			game.Start();
			Assert.NotNull(Dlg.GetDialogWnd(124));
			game.Run("send GUIDialog/Buttons/Button1 OnClick", "wait 3");
			Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(game.Screen, "sprite=inf_alch_dealer").Count);
			Assert.Contains("label=\"[feb7b5]Buyer[-] bought your ", game.Screen);
		}
	}

	[Fact]
	public void MerchantEquipsTakesOffSellsAndBuysByDragAndSellsNewStock()
	{
		using (Session game = new Session())
		{
			Account hero = Enter(game, "merchant", h =>
			{
				Session.Give(h, game.Server.State, "weapon", 1);
				Session.Give(h, game.Server.State, "weapon", 3);
				Session.Give(h, game.Server.State, "outfit", 1)["in_use"] = true;
			});
			// By drags: the bag's sword goes on the hero, the worn helmet into the bag, the bag's shield is sold (30) on the
			// merchant's free slot and his sword bought (40) into the bag. Leaving confirms: sale, take off, equip, purchase.
			game.Run(Session.Drag("Bag1", "WearWeapon"));
			game.Run(Session.Drag("WearHelmet", "Bag1"));
			game.Run(Session.Drag("Bag2", "Weapons4"));
			game.Run(Session.Drag("Weapons1", "Bag3"));
			Assert.Contains("Sum label=\"[i:i_s_gold] [e9b93d]-10[-]\"", game.Screen);
			game.Run("send ButtonBack OnClick", "wait 2", "send ButtonYes OnClick", "wait 3");
			Assert.Contains("GUIVillage", game.Screen);
			Assert.Equal(new[] { "w_002" }, Keys(hero, true));
			Assert.Equal(new[] { "h_001", "w_001" }, Keys(hero, false));
			Assert.Equal(90, hero.Gold);
			// New stock costs 50 gold (dialog 70); the second time 40 are left: dialog 109.
			game.Run("send Bld_merchant OnClick", "wait 3", "send ButtonNewItems OnClick", "wait 1", "send GUIDialog/Buttons/Button1 OnClick", "wait 2");
			Assert.Equal(40, hero.Gold);
			Assert.Equal("w_002", hero.Stock["weapon"][0]["key"]);
			Assert.Contains("Label_gold label=\"40\"", game.Screen);
			game.Run("send ButtonNewItems OnClick", "wait 1", "send GUIDialog/Buttons/Button1 OnClick", "wait 1");
			Assert.NotNull(Dlg.GetDialogWnd(109));
			Assert.Equal(1, hero.StockRound);
		}
	}

	[Fact]
	public void MerchantRefusesAPurchaseForAFullBag()
	{
		using (Session game = new Session())
		{
			Account hero = Enter(game, "merchant", h =>
			{
				for (int i = 0; i < 6; i++)
					Session.Give(h, game.Server.State, "potion", 1);
			});
			game.Run("send TabMagics OnClick");
			game.Run(Session.DoubleClick("Magics1"));
			// The bag's potion half holds 6: the bag-full dialog offers the tower, and nothing is charged.
			Assert.NotNull(Dlg.GetDialogWnd(EWindowID.ExpandWindow));
			Assert.Contains("Label label=\"Back\"", game.Screen);
			game.Run("send GUIDialog/Buttons/Button2 OnClick", "send ButtonBack OnClick", "wait 3");
			Assert.Equal(100, hero.Gold);
			Assert.Equal(6, hero.Items.Count);
		}
	}

	// A healing ring double-clicked at the merchant while the hero's life is full is refused, and its slot keeps one item.
	[Fact]
	public void MerchantRingAtFullLifeIsRefusedAndLeavesNoCopy()
	{
		using (Session game = new Session())
		{
			Enter(game, "merchant", h =>
			{
				h.Stock = game.Server.State.NewStock(0);
				Dictionary<string, object> ring = game.Server.State.NewItem("potion", "p_005;7;15;0;1;reduce_health=20");
				ring.Remove("id");
				ring["shop_position"] = 0;
				h.Stock["potion"][0] = ring;
			});
			game.Run("send TabMagics OnClick");
			game.Run(Session.DoubleClick("Magics1"));
			string screen = game.Screen;
			Assert.Contains("Text label=\"Your health is full\"", screen);
			string slot = screen.Substring(screen.IndexOf("Magics1"), screen.IndexOf("Magics2") - screen.IndexOf("Magics1"));
			Assert.Equal(2, slot.Split("item\n").Length);
		}
	}
}
