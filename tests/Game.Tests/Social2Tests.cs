using System.Collections.Generic;
using System.Linq;
using GameServerStub;
using Xunit;

// Gifts, tasks, holidays, rating, Facebook, clone removal, forced password change and event popups, through the host's scene.
public class Social2Tests
{
	[Fact]
	public void GiftIsBoughtInTheShopAndSentWithAMessage()
	{
		using (Session game = new Session())
		{
			game.NewHero();
			Account hero = game.Server.State.Accounts.Single();
			Account bob = game.Other("Bob", 7);
			game.Server.State.OpenSession(bob);
			hero.Gold = 100;
			game.Run("send ButtonOnline OnClick", "wait 2", "send 00000000002/ButtonInfo OnClick", "wait 2",
				"send GUIPlayerProfile/GiftBox OnClick", "wait 2", "send GUIWindow/ButtonGifts OnClick", "wait 1");
			game.Run("send GUIGiftShop/Table/003Item OnClick", "wait 1", "type InputMessage For you", "send GUIGiftBuy/CheckBoxPrivate OnClick",
				"send GUIGiftBuy/ButtonSend OnClick", "wait 2", "send GUIGiftShop/Table/005Item OnClick", "wait 1");
			// The gift of level 10 opens no send dialog, only its notice.
			Assert.DoesNotContain("GUIGiftBuy", game.Screen);
			Assert.Contains("This gift can be sent from level [feb7b5]10[-]", game.Screen);
			Dictionary<string, object> gift = bob.Gifts.Single();
			Assert.Equal(("g_001", "For you", true, hero.Name), ((string)gift["key"], (string)gift["message"], (bool)gift["private"], (string)gift["from_user"]));
			Assert.Equal(70, hero.Gold);
			Assert.Equal(hero.Id, bob.PendingEvents.Single(e => (int)e["kind"] == 10)["from_id"]);
		}
		}

	[Fact]
	public void OwnGiftBoxSendsAGiftThatArrivesWithItsEventAndBecomesTheFavourite()
	{
		using (Session game = new Session())
		{
			game.NewHero();
			Account hero = game.Server.State.Accounts.Single();
			// Events are shown once a login has completed: the saved account logs in again (the wheel was played).
			hero.WheelPlayTime = ServerState.Now;
			game.Restart();
			game.Run("send ButtonHero OnClick", "wait 2", "send GUIWindow/PageEquip/GiftBox OnClick", "wait 2", "send GUIWindow/ButtonGifts OnClick", "wait 1",
				"send GUIGiftShop/Table/004Item OnClick", "wait 1", "send GUIGiftBuy/ButtonSend OnClick", "wait 2");
			Assert.Equal(8, hero.Shrooms);
			Assert.Equal("", hero.Gifts.Single()["message"]);
			// The GIFT event comes with the reply and joins the events' summary (INFBOARD, Ok).
			Assert.Contains("Label label=\"Ok\"", game.Screen.Substring(game.Screen.IndexOf("GUIDialog")));
			game.Run("send GUIGiftShop/ButtonBack OnClick");
			game.Run("send GUIDialog/Buttons/Button2 OnClick", "send GUIWindow/PageEquip/GiftBox OnClick", "wait 2");
			Assert.Contains("LabelDesc label=\"[feb7b5]" + hero.Name, game.Screen);
			game.Run("send GUIWindow/Gifts/Table/003Item/CheckBoxFavorite OnClick", "send GUIWindow/ButtonBack OnClick", "wait 2");
			Assert.True((bool)hero.Gifts.Single()["in_use"]);
			Assert.Contains("boxTexture sprite=frame_g_gift", game.Screen);
		}
	}

	// An arena fight is replayed from the info board.
	[Fact]
	public void ArenaFightReplaysFromTheInfoBoard()
	{
		using (Session game = new Session())
		{
			game.NewHero();
			Account hero = game.Server.State.Accounts.Single();
			game.Run("send Bld_arena OnClick", "wait 3", "send ButtonAttack OnClick", "wait 25", "send ButtonVillage OnClick", "wait 3");
			Account opponent = game.Server.State.ById(hero.FoundId);
			Dictionary<string, object> fight = hero.EventLog.Last();
			game.Run("send Bld_inf_board OnClick", "wait 3", "send " + fight["id"].ToString().PadLeft(10, '0') + "/ButtonLink OnClick", "wait 2");
			Assert.Contains("GUIArenaBattle", game.Screen);
			Assert.Contains("LabelName label=\"" + opponent.Name + "\"", game.Screen);
		}
	}

	// From a player's profile: a press on an item shows it; Attack while the hero rests after a fight only closes the profile; a message reaches him from there.
	[Fact]
	public void ProfileAttackWaitsForTheRestAndSendsAMessage()
	{
		using (Session game = new Session())
		{
			game.NewHero();
			Account hero = game.Server.State.Accounts.Single();
			Account bob = game.Other("Bob");
			Session.Give(bob, game.Server.State, "weapon", 0)["in_use"] = true;
			game.Server.State.OpenSession(bob);
			hero.FightTill = ServerState.Now + 600;
			hero.Level = 3;
			game.Restart();
			string[] profile = { "send ButtonOnline OnClick", "wait 2", "send 00000000002/ButtonInfo OnClick", "wait 2" };
			game.Run(profile);
			// A press on his sword shows it in the balloon.
			Assert.DoesNotContain("Baloon", game.Screen);
			game.Run("send Items/Weapon OnPress true", "wait 1");
			Assert.Contains("Skills label=\"[i:i_level]1 [i:i_attack]+2 \"", game.Screen.Substring(game.Screen.IndexOf("Baloon")));
			game.Run("send GUIPlayerProfile/Buttons/ButtonAttack OnClick", "wait 2");
			Assert.DoesNotContain("GUIPlayerProfile", game.Screen);
			Assert.Contains("GUIOnline", game.Screen);
			game.Run(profile);
			game.Run("send GUIPlayerProfile/Buttons/ButtonSend OnClick", "wait 1", "type GUIChatMessage/InputText Hello Bob", "send GUIChatMessage/ButtonSend OnClick", "wait 2");
			Assert.Equal(("Hello Bob", bob.Id), ((string)game.Server.State.Chat.Single()["message"], (int)game.Server.State.Chat.Single()["to_id"]));
		}
	}

	// Inside the New Year window of the scene's holidays the village shows Santa.
	[Fact]
	public void HolidayDecoratesTheVillageWithSantaWhoHurriesOnATap()
	{
		using (Session game = new Session())
		{
			game.NewHero();
			Assert.DoesNotContain("HolidaySanta", game.Screen);
			game.Run("key Escape", "key Escape", "wait 1");
			System.Func<int, string> day = d => System.DateTime.Now.AddDays(d).ToString("MM.dd.yyyy", System.Globalization.CultureInfo.InvariantCulture);
			game.Start("PlayerData", day(-1), day(1));
			Assert.Contains("HolidaySanta", game.Screen.Substring(game.Screen.IndexOf("VillagePanorama")));
			UnityEngine.Transform sleigh = UnityEngine.GameObject.Find("HolidaySanta/Sleigh").transform;
			game.Run("wait 1");
			float x = sleigh.localPosition.x;
			game.Run("send HolidaySanta OnClick", "wait 1");
			// Hurried: the rest of the way in 2 seconds instead of 20.
			Assert.True(sleigh.localPosition.x - x > 200);
		}
	}

	// The forced password change is for players launched on the mail channel (channel 0: the login posts no password,
	// the device's own account logs in), which the host is given as its third argument.
	[Fact]
	public void MailChannelPlayerPassingFourteenExperienceMustSetAPassword()
	{
		using (Session game = new Session())
		{
			game.Start("MailDevice", channel: "mail");
			game.Run("key Escape", "wait 1", "send Elf OnClick", "send BTN_Random OnClick", "wait 2", "send ButtonDone OnClick", "wait 2", "send ButtonNameOk OnClick", "wait 5",
				"send GUITutorPane/ButtonClose OnClick", "wait 1", "send GUIDialog/Buttons/Button1 OnClick", "wait 2");
			Account hero = game.Server.State.Accounts.Single();
			Assert.Contains("GUIVillage", game.Screen);
			string password = hero.Password;
			hero.Experience = 10;
			game.Run("send ButtonChat OnClick", "wait 2", "send GUIHud/Hud/HudBack/ButtonBack OnClick", "wait 3");
			Assert.DoesNotContain("GUIDlgForcePassChange", game.Screen);
			hero.Experience = 20;
			game.Run("send ButtonChat OnClick", "wait 2", "send GUIHud/Hud/HudBack/ButtonBack OnClick", "wait 3");
			Assert.Contains("GUIDlgForcePassChange", game.Screen);
			// Letters and digits only: another sign is refused with a notice.
			game.Run("type GUIDlgForcePassChange/InputPass new-pass", "send GUIDlgForcePassChange/ButtonOk OnClick", "wait 1");
			Assert.Contains("GUIDialog", game.Screen);
			Assert.Equal(password, hero.Password);
			game.Run("send GUIDialog/Buttons/Button1 OnClick", "type GUIDlgForcePassChange/InputPass newpass7", "send GUIDlgForcePassChange/ButtonOk OnClick", "wait 2");
			Assert.Equal(World.ComputeMd5Hash("newpass7"), hero.Password);
			Assert.Equal(1, UnityEngine.PlayerPrefs.GetInt("PassChanged", 0));
		}
	}

	// After a login the plugin is asked for a clone (the stand-in has none: no dialog); a brag waits in the session for a
	// Facebook sign-in (the stand-in never signs in).
	[Fact]
	public void NoCloneDialogAndABragWaitsForTheFacebookSignIn()
	{
		using (Session game = new Session())
		{
			game.NewHero();
			game.Restart();
			Assert.Null(Dlg.GetDialogWnd(-500));
			World.ShareBrag("I reached level 3");
			Assert.Equal("I reached level 3", typeof(World).GetField("SessionToken", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(World.Instance));
		}
	}
}
