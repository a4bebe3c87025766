/*
 * Checks the game's start from the player's side. A Session drives the client with scripted steps
 * ("key", "wait", "send", "type") while its stub server's State holds the accounts, so each test
 * checks both the rendered Screen text and the account the server stored. NewHero registers the
 * mail used below and lands in the village.
 */
using System.Linq;
using GameServerStub;
using Xunit;

public class StartTests
{
	[Fact]
	public void NewPlayerRegistersAndReachesTheVillage()
	{
		using (Session game = new Session())
		{
			game.NewHero();
			Account hero = game.Server.State.Accounts.Single();
			Assert.Equal("anna@mail.test", hero.Mail);
			// NewHero leaves a full registered account, not a temporary one.
			Assert.False(hero.IsTemp);
			Assert.Contains("GUIVillage", game.Screen);
			Assert.Contains("Label_gold label=\"" + hero.Gold + "\"", game.Screen);
			Assert.Contains("Label_level label=\"1\"", game.Screen);
			Assert.Contains("label=\"0/100\"", game.Screen);
		}
	}

	[Fact]
	public void WrongPasswordKeepsTheLoginView()
	{
		using (Session game = new Session())
		{
			game.NewHero();
			// A second device has no saved login, so Escape and ButtonLogin are needed to reach
			// the sign-in dialog.
			game.Start("OtherDevice");
			game.Run("key Escape", "wait 1", "send ButtonLogin OnClick", "wait 1", "type InputMail anna@mail.test", "type InputPass wrong999", "send ButtonSignIn OnClick", "wait 1");
			Assert.Contains("GUILoginDlg_new", game.Screen);
			Assert.DoesNotContain("GUIVillage", game.Screen);
			// The count of two shows the refused sign-in left the OtherDevice account apart from
			// the hero's.
			Assert.Equal(2, game.Server.State.Accounts.Count);
		}
	}

	[Fact]
	public void SavedAccountLogsInByItselfAndEscapeTwiceQuits()
	{
		using (Session game = new Session())
		{
			game.NewHero();
			game.Run("key Escape", "wait 1");
			// The first Escape in the village only shows a hint; quitting needs a second one.
			Assert.Contains("Label label=\"Tap Back again", game.Screen);
			game.Run("key Escape", "wait 1");
			Assert.True(UnityEngine.Engine.IsQuitting);
			Account hero = game.Server.State.Accounts.Single();
			// Quitting leaves the server with an empty token; the Start on the same device below
			// sets a new one without showing the login.
			Assert.Equal("", hero.Token);
			game.Start();
			Assert.Contains("GUIVillage", game.Screen);
			Assert.DoesNotContain("ButtonNext", game.Screen);
			Assert.NotEqual("", hero.Token);
			// The password changed elsewhere: the saved one is refused and the login view offers his mail.
			hero.Password = World.ComputeMd5Hash("changed9");
			game.Restart();
			Assert.Contains("GUILoginDlg_new", game.Screen);
			Assert.Contains("InputMail label=\"anna@mail.test\"", game.Screen);
			Assert.DoesNotContain("GUIVillage", game.Screen);
			// The mail is already filled in, so only the new password is typed.
			game.Run("type InputPass changed9", "send ButtonSignIn OnClick", "wait 5");
			Assert.Contains("GUIVillage", game.Screen);
			Assert.Empty(UnityEngine.Engine.Exceptions);
		}
	}
}
