using System.Collections.Generic;
using System.Linq;
using GameServerStub;
using Xunit;

// Chat, friends, gifts, info board, settings and the other social jobs, through the host's scene.
public class SocialTests
{
	static string[] Names(string screen)
	{
		return screen.Split('\n').Where(l => l.Contains("LabelName label=")).Select(l => l.Split('"')[1]).ToArray();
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
		using (Session game = new Session())
		{
			game.NewHero();
			Account hero = game.Server.State.Accounts.Single();
			Account bob = game.Other("Bob");
			Say(game, bob, "Hi there");
			for (int i = 0; i < ServerState.ChatPerPage; i++)
				Say(game, bob, "Line " + i);
			hero.Level = 3;
			// Back to the village (its blank request brings the new level), then to the chat: its first page.
			game.Run("send ButtonChat OnClick", "wait 2", "send GUIHud/Hud/HudBack/ButtonBack OnClick", "wait 2", "send ButtonChat OnClick", "wait 2");
			Assert.DoesNotContain("Bob[-] Hi there", game.Screen);
			// A drag up the list to its end loads the older messages.
			game.Run("send 1_0000000003 OnPress true", "send 1_0000000003 OnDrag 0,30", "send 1_0000000003 OnPress false", "wait 2");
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
		using (Session game = new Session())
		{
			game.NewHero();
			game.Run("send ButtonChat OnClick", "wait 2", "send TabFeedback OnClick", "wait 1", "type InputFeedback The bridge is broken", "send GUIChat/Feedback/ButtonSend OnClick", "wait 2");
			Assert.Equal("The bridge is broken", game.Server.State.Accounts.Single().Feedback.Single()["message"]);
		}
	}

	[Fact]
	public void ChatBelowLevelThreePostsNothing()
	{
		using (Session game = new Session())
		{
			game.NewHero();
			game.Run("send ButtonChat OnClick", "wait 2", "type InputChat Hello", "send GUIChat/Chat/ButtonSend OnClick", "wait 2");
			Assert.Empty(game.Server.State.Chat);
			Assert.Contains("input=\"Hello\"", game.Screen);
		}
	}

	[Fact]
	public void ForgotPasswordSendsTheLetterOnlyForAKnownMail()
	{
		using (Session game = new Session())
		{
			game.NewHero();
			Account hero = game.Server.State.Accounts.Single();
			game.Start("OtherDevice");
			game.Run("key Escape", "wait 1", "send ButtonLogin OnClick", "wait 1", "type InputMail nobody@mail.test", "send ButtonForgot OnClick", "wait 1");
			Assert.Equal(0, hero.ResetMails);
			game.Run("type InputMail anna@mail.test", "send ButtonForgot OnClick", "wait 1");
			Assert.Equal(1, hero.ResetMails);
			Assert.Contains("GUIDialog", game.Screen);
		}
	}

	[Fact]
	public void OnlineListOpensAProfileAndAsksForFriendship()
	{

		using (Session game = new Session())
		{
			game.NewHero();
			Account hero = game.Server.State.Accounts.Single();
			Account bob = game.Other("Bob", 7);
			game.Other("Carl");
			game.Server.State.OpenSession(bob);
			game.Run("send ButtonOnline OnClick", "wait 2");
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
			// Back in the village the HUD counts the two players online.
			game.Run("send GUIHud/Hud/HudBack/ButtonBack OnClick", "wait 2");
			Assert.Contains("LabelOnline label=\"2\"", game.Screen);
			// A player named "Internal Server" makes the list's reply read as the server's error page: its dialog, and later replies are still handled.
			game.Server.State.OpenSession(game.Other("Internal Server"));
			game.Run("send ButtonOnline OnClick", "wait 2");
			Assert.Contains("The server sent a reply the game cannot read", game.Screen);
			Assert.Empty(UnityEngine.Engine.Exceptions);
			game.Run("send GUIDialog/Buttons/Button1 OnClick", "wait 1", "send GUIHud/Hud/HudBack/ButtonBack OnClick", "wait 2");
			Assert.Contains("LabelOnline label=\"3\"", game.Screen);
		}
	}

	[Fact]
	public void LoginSummaryLeadsToTheInfoBoard()
	{
		using (Session game = new Session())
		{
			game.NewHero();
			Account hero = game.Server.State.Accounts.Single();
			Account bob = game.Other("Bob");
			ServerState s = game.Server.State;
			s.News.Add(new Dictionary<string, object> { { "id", 3 }, { "kind", 1 }, { "title", "Fair opens" }, { "short_description", "The fair is open" }, { "long_description", "Come to the fair" }, { "icon", "" }, { "buttons", "Ok" }, { "created_at", ServerState.Now } });
			hero.FriendRequests.Add(bob.Id);
			// The wheel of fortune was played just now, so it is not offered at this login.
			hero.WheelPlayTime = ServerState.Now;
			game.Run("key Escape", "key Escape");
			s.AddEvent(hero, 13, new Dictionary<string, object> { { "level", 2 } });
			// A discount's end that names its key but no title.
			s.AddEvent(hero, (int)EKind.DISCOUNT_USED_EXPIRED, new Dictionary<string, object> { { "key", "d_001" } });
			game.Start();
			game.Run("wait 5");
			Assert.Contains("Fair opens", game.Screen);
			// Then the summary of the events; its INFBOARD button opens the info board on the events.
			game.Run("send GUIDialog/Buttons/Button1 OnClick", "wait 3", "send GUIDialog/Buttons/Button1 OnClick", "wait 3");
			Assert.Contains("Icon sprite=inf_lvl_up", game.Screen);
			Assert.Contains("has run out", game.Screen);
			// The news list (the server's own and the new one) and one news item.
			game.Run("send TabNews OnClick", "wait 2");
			Assert.Contains("LabelShort label=\"The fair is open\"", game.Screen);
			Assert.Contains("LabelShort label=\"The merchant, the tavern and the arena are open\"", game.Screen);
			game.Run("send n0000000001/ButtonLink OnClick", "wait 2");
			Assert.Contains("Welcome to the village!", game.Screen);
			game.Run("send GUIDialog/Buttons/Button1 OnClick", "wait 1");
			// Bob's request is accepted from the friends list, then the friendship is ended.
			game.Run("send TabFriends OnClick", "wait 2");
			Assert.Contains("ButtonMsg sprite=inf_add", game.Screen);
			game.Run("send f00000002_1/ButtonMsg OnClick", "wait 2");
			Assert.Equal(new[] { bob.Id }, hero.Friends);
			Assert.Equal(ServerState.FriendshipConfirmed, bob.PendingEvents.Last()["kind"]);
			game.Run("send ButtonDel OnClick", "wait 1", "send GUIDialog/Buttons/Button1 OnClick", "wait 2");
			Assert.Empty(hero.Friends);
			Assert.Empty(bob.Friends);
		}
	}

	[Fact]
	public void RatingsByLevelAndByWins()
	{
		using (Session game = new Session())
		{
			game.NewHero();
			Account bob = game.Other("Bob", 5);
			Account carl = game.Other("Carl", 7);
			// Bob won four fights three days ago, Carl one today.
			for (int i = 0; i < 4; i++)
				bob.Victories.Add(new[] { ServerState.Now - 3 * 86400, 5 });
			carl.Victories.Add(new[] { ServerState.Now, 5 });
			string hero = game.Server.State.Accounts.First().Name;
			game.Run("send Bld_inf_board OnClick", "wait 2", "send TabRating OnClick", "wait 2");
			Assert.Equal(new[] { "Carl", "Bob", hero }, Names(game.Screen));
			Assert.Contains("LabelPoints label=\"7\"", game.Screen);
			// The wins of the day, then of the week.
			game.Run("send TypeWins OnClick", "wait 2");
			Assert.Equal(new[] { "Carl", hero, "Bob" }, Names(game.Screen));
			game.Run("send PeriodWeek OnClick", "wait 2");
			Assert.Equal(new[] { "Bob", "Carl", hero }, Names(game.Screen));
			Assert.Contains("LabelPoints label=\"4\"", game.Screen);
			// Only the player's own level.
			game.Run("send FilterLevel OnClick", "wait 2");
			Assert.Equal(new[] { hero }, Names(game.Screen));
		}
	}

	[Fact]
	public void SettingsAndPasswordChange()
	{
		using (Session game = new Session())
		{
			game.NewHero();
			Account hero = game.Server.State.Accounts.Single();
			game.Run("send ButtonSettings OnClick", "wait 1");
			Assert.Contains("Label label=\"Deutsch\"", game.Screen);
			game.Run("send CheckBoxMusic OnClick", "send CheckBoxAddFriends OnClick", "wait 2");
			Assert.False(World.isEnableMusic);
			Assert.False(hero.IsFriendly);
			Assert.Contains("Version label=\"version: 1.0.0\"", game.Screen);
			// The languages the resource check cached: Deutsch re-localises the open help and tells the server; English goes back.
			game.Run("send ButtonHelp OnClick", "wait 1", "send 01MenuLocale/Box OnClick", "wait 2");
			Assert.Contains("Label label=\"Pilzhöhle\"", game.Screen);
			Assert.Equal("de", hero.Locale);
			game.Run("send 00MenuLocale/Box OnClick", "wait 2");
			Assert.Contains("Label label=\"Shroom cave\"", game.Screen);
			// The music slider, pressed at its middle and dragged a fifth of its length, sets the saved volume.
			game.Run("send SliderMusic OnPress true", "send SliderMusic OnDrag 40,0", "send SliderMusic OnPress false", "wait 1");
			Assert.Equal(70f, UnityEngine.PlayerPrefs.GetFloat("MusicVolume"), 3);
			// Reopened, and after a restart, the menu shows what was saved.
			game.Run("send ButtonClose OnClick", "wait 1", "send ButtonSettings OnClick", "wait 1");
			Assert.Contains("CheckBoxMusic unchecked", game.Screen);
			Assert.Contains("SliderMusic slider=0.7", game.Screen);
			game.Run("send ButtonClose OnClick", "wait 1");
			game.Restart();
			game.Run("send GUIDialog/Buttons/Button2 OnClick", "send ButtonSettings OnClick", "wait 1");
			Assert.Contains("CheckBoxMusic unchecked", game.Screen);
			Assert.Contains("CheckBoxAddFriends unchecked", game.Screen);
			Assert.Contains("SliderMusic slider=0.7", game.Screen);
			Assert.False(World.GetCharacter().IsFriendly);
			Assert.Equal("en", hero.Locale);
			// The password change dialog of the menu sets the new password.
			game.Run("send ButtonLogin OnClick", "wait 1", "type InputPass newpass99", "send GUIDlgPassChange/ButtonOk OnClick", "wait 2");
			Assert.Equal(World.ComputeMd5Hash("newpass99"), hero.Password);
			Assert.DoesNotContain("GUIDlgPassChange", game.Screen);
		}
	}

	[Fact]
	public void TimersPanelCountsDownAndAnExpiredTimerPings()
	{
		using (Session game = new Session())
		{
			game.NewHero();
			Account hero = game.Server.State.Accounts.Single();
			hero.FightTill = ServerState.Now + 4;
			// Back from the chat to the village: its blank request brings the fight timer.
			game.Run("send ButtonChat OnClick", "wait 2", "send GUIHud/Hud/HudBack/ButtonBack OnClick", "wait 2", "send ButtonTimers OnClick", "wait 1",
				"send TimeTimer OnClick", "wait 1", "send ButtonTimers OnClick", "wait 1");
			// Closed by a tap on a row and opened again, the panel lists the timer again.
			Assert.Contains("Icon sprite=notif_arena", game.Screen);
			Assert.Empty(UnityEngine.Engine.Exceptions);
			// The timers tick once a second of real time (the world's timer thread).
			string before = game.Screen.Split("notif_arena")[1].Split('\n')[1];
			System.Threading.Thread.Sleep(2100);
			game.Run("wait 1");
			Assert.NotEqual(before, game.Screen.Split("notif_arena")[1].Split('\n')[1]);
			System.Threading.Thread.Sleep(3000);
			System.DateTime expired = System.DateTime.UtcNow;
			game.Run("wait 2");
			Assert.DoesNotContain("notif_arena", game.Screen);
			Assert.True(hero.LastSeen >= expired);
		}
	}

	[Fact]
	public void AnExceptionInAReplyIsReportedOnceInItsWindow()
	{
		using (Session game = new Session())
		{
			game.NewHero();
			// A release build: reply handling catches what it throws and reports it.
			World.UseDebugLog = false;
			ServerState s = game.Server.State;
			// A news item whose kind the client cannot read as a number.
			s.News.Add(new Dictionary<string, object> { { "id", 3 }, { "kind", "one" }, { "title", "Fair" }, { "short_description", "Fair" }, { "created_at", ServerState.Now } });
			game.Run("send Bld_inf_board OnClick", "wait 2", "send TabNews OnClick", "wait 2", "send n0000000003/ButtonLink OnClick", "wait 2");
			Assert.Contains("news/get_news/", s.ClientErrors.Single());
			// The report carries the client's version from its config.
			Assert.StartsWith("1.0.0|", s.ClientErrors.Single());
			game.Run("send n0000000003/ButtonLink OnClick", "wait 2");
			Assert.Single(s.ClientErrors);
		}
	}

	[Fact]
	public void PrivateMessageAndIgnoreList()
	{
		using (Session game = new Session())
		{
			game.NewHero();
			Account hero = game.Server.State.Accounts.Single();
			Account bob = game.Other("Bob");
			Say(game, bob, "Hello " + hero.Name, hero);
			hero.Level = 3;
			game.Run("send ButtonChat OnClick", "wait 2", "send GUIHud/Hud/HudBack/ButtonBack OnClick", "wait 2", "send ButtonChat OnClick", "wait 2", "send TabMessages OnClick", "wait 2");
			Assert.Contains("Bob[-] >> ", game.Screen);
			// A new message to a player typed by name.
			game.Run("send ButtonNewMessage OnClick", "wait 1", "type InputTo Bob", "type InputText See you at the fair", "send GUIChatMessage/ButtonSend OnClick", "wait 2");
			Dictionary<string, object> last = game.Server.State.Chat.Last();
			Assert.Equal(bob.Id, last["to_id"]);
			Assert.Equal("See you at the fair", last["message"]);
			Assert.True((bool)last["private"]);
			// A send the server refuses (no such player) posts nothing and breaks nothing.
			game.Run("send ButtonNewMessage OnClick", "wait 1", "type InputTo Nobody", "type InputText Hello", "send GUIChatMessage/ButtonSend OnClick", "wait 2");
			Assert.Same(last, game.Server.State.Chat.Last());
			Assert.Empty(UnityEngine.Engine.Exceptions);
			// Bob's line opens a message to him, from which he is ignored; the ignore list takes him off again.
			game.Run("send 0_0000000001 OnClick", "wait 1", "send GUIChatMessage/ButtonIgnore OnClick", "wait 2");
			Assert.Equal(new[] { bob.Id }, hero.Ignored);
			game.Run("send ButtonIgnoreList OnClick", "wait 1");
			Assert.Contains("LabelName label=\"Bob\"", game.Screen);
			game.Run("send ButtonDelete OnClick", "wait 2");
			Assert.Empty(hero.Ignored);
		}
	}

	[Fact]
	public void MailConfirmationEventAtLoginResendsTheLetter()
	{
		using (Session game = new Session())
		{
			game.NewHero();
			Account hero = game.Server.State.Accounts.Single();
			hero.WheelPlayTime = ServerState.Now;
			game.Run("key Escape", "key Escape");
			game.Server.State.AddEvent(hero, 29, new Dictionary<string, object> { { "time_left", 86400 } });
			game.Start();
			game.Run("wait 5");
			game.Run("send GUIDialog/Buttons/Button1 OnClick", "wait 2");
			Assert.Equal(1, hero.ConfirmMails);
		}
	}

	[Fact]
	public void HelpOfTheArenaMoreAndBack()
	{
		using (Session game = new Session())
		{
			game.NewHero();
			// The village has no help; the arena's back bar has: its own page with More and Back, then More: the grid of
			// topics, a topic, Back twice to the arena's page, whose own Back closes the help.
			Assert.DoesNotContain("ButtonHelp", game.Screen);
			game.Run("send Bld_arena OnClick", "wait 3", "send GUIHud/Hud/HudBack/ButtonHelp OnClick", "wait 1");
			Assert.Contains("MoreBack", game.Screen);
			Assert.DoesNotContain("hlp00001", game.Screen);
			game.Run("send GUIHelp/Buttons/MoreBack/ButtonMore OnClick", "wait 1");
			Assert.Contains("hlp00001", game.Screen);
			game.Run("send hlp00001/Button OnClick", "wait 1");
			Assert.DoesNotContain("hlp00001", game.Screen);
			game.Run("send GUIHelp/Buttons/Back/ButtonBack OnClick", "wait 1");
			Assert.Contains("hlp00001", game.Screen);
			game.Run("send GUIHelp/Buttons/Back/ButtonBack OnClick", "wait 1");
			Assert.DoesNotContain("hlp00001", game.Screen);
			Assert.Contains("ButtonMore", game.Screen);
			game.Run("send GUIHelp/Buttons/MoreBack/ButtonBack OnClick", "wait 1");
			Assert.DoesNotContain("GUIHelp", game.Screen);
		}
	}
}
