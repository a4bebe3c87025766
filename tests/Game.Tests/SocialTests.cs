using System.Collections.Generic;
using System.Linq;
using GameServerStub;
using Xunit;

// Chat, friends, gifts, info board, settings and the other social jobs, through the host's scene.
public class SocialTests
{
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
	public void ChatShowsMessagesPostsOneAndFeedback()
	{
		using (Session game = new Session())
		{
			game.NewHero();
			Account hero = game.Server.State.Accounts.Single();
			Account bob = Other(game, "Bob");
			Say(game, bob, "Hi there");
			// Lines come in hidden (clones of the hidden blank); a tab shows its window's lines.
			game.Run("send GUIHud OnClickChat", "wait 2", "send TabChat OnClick", "wait 1");
			Assert.Contains("1_0000000001", game.Screen);
			// Feedback: posted, then the thread is read back; its reply also brings the player's level.
			hero.Level = 3;
			game.Run("send TabFeedback OnClick", "wait 1", "type InputFeedback The bridge is broken", "send GUIChat/Feedback/ButtonSend OnClick", "wait 2");
			Assert.Equal("The bridge is broken", hero.Feedback.Single()["message"]);
			Assert.Contains("2_0000000002", game.Screen);
			game.Run("send TabChat OnClick", "wait 1", "type InputChat Hello :)", "send GUIChat/Chat/ButtonSend OnClick", "wait 2", "send TabChat OnClick", "wait 1");
			Dictionary<string, object> last = game.Server.State.Chat.Last();
			Assert.Equal(hero.Id, last["from_id"]);
			Assert.Equal("Hello :)", last["message"]);
			Assert.Contains("1_0000000003", game.Screen);
		}
	}

	[Fact]
	public void ChatBelowLevelThreePostsNothing()
	{
		using (Session game = new Session())
		{
			game.NewHero();
			game.Run("send GUIHud OnClickChat", "wait 2", "type InputChat Hello", "send GUIChat/Chat/ButtonSend OnClick", "wait 2");
			Assert.Empty(game.Server.State.Chat);
			Assert.Contains("input=\"Hello\"", game.Screen);
		}
	}
}
