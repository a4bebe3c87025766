using System.Collections.Generic;
using System.Linq;
using GameServerStub;
using Xunit;

// Chat, friends, gifts, info board, settings and the other social jobs, through the host's scene.
public class SocialTests
{
	// A new game process: the chat opens on its chat window (the static last window is left by an earlier session).
	static Session Game()
	{
		ChatHandler.currWndID = 1;
		System.Console.SetOut(new System.IO.StreamWriter("/tmp/social/testlog.txt", true) { AutoFlush = true });
		return new Session();
	}

	// Another player on the server.
	static Account Other(Session game, string name, int level = 5)
	{
		Account a = game.Server.State.NewAccount("other");
		a.Name = name;
		game.Server.State.MakeHero(a);
		a.Level = level;
		return a;
	}

	static void Say(Session game, Account from, string text, Account to = null)
	{
		ServerState s = game.Server.State;
		s.Chat.Add(new Dictionary<string, object>
		{
			{ "id", s.NextMessageId++ }, { "from_id", from.Id }, { "to_id", to == null ? 0 : to.Id }, { "message", text }, { "created_at", ServerState.Now },
			{ "private", false }, { "extra", new Dictionary<string, object> { { "name_from", from.Name }, { "name_to", to == null ? "" : to.Name } } },
		});
	}

	[Fact]
	public void ChatPostsAMessageAndFeedback()
	{
		using (Session game = Game())
		{
			game.NewHero();
			Account hero = game.Server.State.Accounts.Single();
			Say(game, Other(game, "Bob"), "Hi there");
			hero.Level = 3;
			// Back to the village (its blank request brings the new level), then to the chat.
			game.Run("send GUIHud OnClickChat", "wait 2", "send GUIHud OnClickBack", "wait 2", "send GUIHud OnClickChat", "wait 2");
			Assert.Contains("Bob[-] Hi there", game.Screen);
			game.Run("type InputChat Hello :)", "send GUIChat/Chat/ButtonSend OnClick", "wait 2");
			Dictionary<string, object> last = game.Server.State.Chat.Last();
			Assert.Equal(hero.Id, last["from_id"]);
			Assert.Equal("Hello :)", last["message"]);
			Assert.Contains(hero.Name + "[-] Hello [i:sm_smiling]", game.Screen);
		}
	}

	[Fact]
	public void FeedbackIsPosted()
	{
		using (Session game = Game())
		{
			game.NewHero();
			game.Run("send GUIHud OnClickChat", "wait 2", "send TabFeedback OnClick", "wait 1", "type InputFeedback The bridge is broken", "send GUIChat/Feedback/ButtonSend OnClick", "wait 2");
			Assert.Equal("The bridge is broken", game.Server.State.Accounts.Single().Feedback.Single()["message"]);
		}
	}

	[Fact]
	public void ChatBelowLevelThreePostsNothing()
	{
		using (Session game = Game())
		{
			game.NewHero();
			game.Run("send GUIHud OnClickChat", "wait 2", "type InputChat Hello", "send GUIChat/Chat/ButtonSend OnClick", "wait 2");
			Assert.Empty(game.Server.State.Chat);
			Assert.Contains("input=\"Hello\"", game.Screen);
		}
	}

	[Fact]
	public void ForgotPasswordSendsTheLetterOnlyForAKnownMail()
	{
		using (Session game = Game())
		{
			game.NewHero();
			Account hero = game.Server.State.Accounts.Single();
			game.Start("OtherDevice");
			game.Run("send ButtonLogin OnClick", "wait 1", "type InputMail nobody@mail.test", "send ButtonForgot OnClick", "wait 1");
			Assert.Equal(0, hero.ResetMails);
			game.Run("type InputMail anna@mail.test", "send ButtonForgot OnClick", "wait 1");
			Assert.Equal(1, hero.ResetMails);
			Assert.Contains("GUIDialog", game.Screen);
		}
	}

	[Fact]
	public void OnlineListOpensAProfileAndAsksForFriendship()
	{

		using (Session game = Game())
		{
			game.NewHero();
			Account hero = game.Server.State.Accounts.Single();
			Account bob = Other(game, "Bob", 7);
			Other(game, "Carl");
			game.Server.State.OpenSession(bob);
			game.Run("send GUIHud OnClickOnline", "wait 2");
			Assert.Contains("LabelName label=\"Bob\"", game.Screen);
			Assert.DoesNotContain("Carl", game.Screen);
			game.Run("send 00000000002/ButtonInfo OnClick", "wait 2");
			Assert.Contains("LabelName label=\"Bob\"", game.Screen.Substring(game.Screen.IndexOf("GUIPlayerProfile")));
			// From the list the profile has no friends button; the line's own button asks.
			Assert.DoesNotContain("ButtonFriends", game.Screen);
			game.Run("send GUIPlayerProfile/Buttons/ButtonBack OnClick", "send 00000000002/ButtonAdd OnClick", "wait 1", "send GUIAddFriends/ButtonAdd OnClick", "wait 2");
			Assert.Equal(new[] { hero.Id }, bob.FriendRequests);
			Assert.Equal(ServerState.FriendshipRequest, bob.PendingEvents.Single()["kind"]);
			// Asked twice: the server refuses and nothing more is asked.
			game.Run("send 00000000002/ButtonAdd OnClick", "wait 1", "send GUIAddFriends/ButtonAdd OnClick", "wait 2");
			Assert.Single(bob.PendingEvents);
		}
	}

	[Fact]
	public void LoginSummaryLeadsToTheInfoBoard()
	{
		using (Session game = Game())
		{
			game.NewHero();
			Account hero = game.Server.State.Accounts.Single();
			Account bob = Other(game, "Bob");
			ServerState s = game.Server.State;
			s.News.Add(new Dictionary<string, object> { { "id", 1 }, { "kind", 1 }, { "title", "Fair opens" }, { "short_description", "The fair is open" }, { "long_description", "Come to the fair" }, { "icon", "" }, { "buttons", "Ok" }, { "created_at", ServerState.Now } });
			s.AddEvent(hero, 13, new Dictionary<string, object> { { "level", 2 } });
			bob.Friends.Add(hero.Id);
			hero.FriendRequests.Add(bob.Id);
			game.Run("key Escape", "key Escape");
			game.Start();
			game.Run("wait 5");
			Assert.Contains("Fair opens", game.Screen);
			game.Run("send GUIDialog/Buttons/Button1 OnClick", "wait 3");
			System.IO.File.WriteAllText("/tmp/social/s6.txt", game.Screen);
			game.Run("send GUIDialog/Buttons/Button1 OnClick", "wait 3");
			System.IO.File.WriteAllText("/tmp/social/s7.txt", game.Screen);
		}
	}
}
