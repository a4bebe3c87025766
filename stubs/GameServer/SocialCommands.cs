// Stands in for the game's server: chat, friends, gifts, info board, settings and the other social commands.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace GameServerStub
{
	public partial class Account
	{
		public List<int> Ignored = new List<int>();
		public int ResetMails, ConfirmMails;
		public List<Dictionary<string, object>> Feedback = new List<Dictionary<string, object>>();
	}

	public partial class ServerState
	{
		public const int ChatPerPage = 20, ChatMinLevel = 3;
		// Chat messages, oldest first: id, from_id, to_id, message, created_at, extra{name_from, name_to}.
		public List<Dictionary<string, object>> Chat = new List<Dictionary<string, object>>();
		public int NextMessageId = 1;
	}

	public partial class GameServer
	{
		partial void AddSocialCommands()
		{
			own.Add("chat/get_messages/", (u, f) => Vars("chat_messages", ChatPage(u, Math.Max(1, Int(f["page"])))));
			own.Add("chat/get_old_messages/", (u, f) => Vars("old_messages", Top("old_messages", Wrap("chat", PublicChat(u).Where(m => (int)m["id"] < Int(f["id"])).Reverse().Take(ServerState.ChatPerPage)))));
			own.Add("chat/post_message/", (u, f) => PostChat(u, f));
			own.Add("chat/get_ignored_list/", (u, f) => Vars("ignore_list", u.Ignored.Select(i => State.ById(i)).Where(a => a != null).Select(a => (object)new Dictionary<string, object> { { "id", a.Id }, { "name", a.Name } }).ToList()));
			own.Add("chat/add_to_ignore/", (u, f) => Ignore(u, Int(f["ignored_id"])));
			own.Add("chat/del_from_ignore/", (u, f) => { u.Ignored.Remove(Int(f["ignored_id"])); return Vars("current_user", UserTable(u)); });
			own.Add("feedback/post_message/", (u, f) => PostFeedback(u, f["message"] ?? ""));
			open.Add("player/reset_password/", (u, f) => ResetPassword(f["mail"]));
			own.Add("player/login_or_register_mail/", (u, f) => { if (!string.IsNullOrEmpty(f["password"])) u.Password = f["password"]; return Vars("current_user", UserTable(u)); });
			own.Add("player/set_locale/", (u, f) => { u.Locale = f["locale"] ?? u.Locale; return Vars("current_user", UserTable(u)); });
			own.Add("player/send_confirmation_mail/", (u, f) => { u.ConfirmMails++; return Vars("current_user", UserTable(u)); });
			own.Add("feedback/get_messages/", (u, f) => Vars("feedback", Wrap("support", u.Feedback)));
			AddSocialCommands2();
		}

		partial void AddSocialCommands2();

		static List<object> Wrap(string key, IEnumerable<Dictionary<string, object>> items)
		{
			return items.Select(i => (object)Top(key, i)).ToList();
		}

		// Messages everyone sees: all but those posted as private.
		IEnumerable<Dictionary<string, object>> PublicChat(Account u)
		{
			return State.Chat.Where(m => !(bool)m["private"]);
		}

		/// <summary>
		/// The "chat_messages" ChatHandler.ReloadMessages reads: a page of the chat (newest first),
		/// the player's own messages (from or to them), the page count and the time.
		/// </summary>
		Dictionary<string, object> ChatPage(Account u, int page)
		{
			List<Dictionary<string, object>> all = PublicChat(u).Reverse().ToList();
			List<Dictionary<string, object>> mine = State.Chat.Where(m => (int)m["to_id"] != 0 && ((int)m["from_id"] == u.Id || (int)m["to_id"] == u.Id)).Reverse().Take(ServerState.ChatPerPage).ToList();
			return new Dictionary<string, object>
			{
				{ "all_messages", Wrap("chat", all.Skip((page - 1) * ServerState.ChatPerPage).Take(ServerState.ChatPerPage)) },
				{ "my_messages", Wrap("chat", mine) },
				{ "total_pages", Math.Max(1, (all.Count + ServerState.ChatPerPage - 1) / ServerState.ChatPerPage) },
				{ "last_update", ServerState.Now },
			};
		}

		/// <summary>
		/// A message to the chat, to a player by id or by name; "private" keeps it between the two.
		/// </summary>
		Dictionary<string, object> PostChat(Account u, NameValueCollection f)
		{
			if (u.Level < ServerState.ChatMinLevel)
				return Error(ErrorCode.CHAT_NEWBIE_SHUT);
			Account to = null;
			if (Int(f["id_to"]) > 0)
				to = State.ById(Int(f["id_to"]));
			else if (!string.IsNullOrWhiteSpace(f["name_to"]))
				to = State.Accounts.FirstOrDefault(a => string.Equals(a.Name, f["name_to"].Trim(), StringComparison.OrdinalIgnoreCase));
			if (to == null && (Int(f["id_to"]) > 0 || !string.IsNullOrWhiteSpace(f["name_to"])))
				return Error(ErrorCode.GLOBAL_USER_NOT_FOUND);
			string text = (f["message"] ?? "").Trim();
			if (text != "")
				State.Chat.Add(new Dictionary<string, object>
				{
					{ "id", State.NextMessageId++ }, { "from_id", u.Id }, { "to_id", to == null ? 0 : to.Id }, { "message", text },
					{ "created_at", ServerState.Now }, { "private", to != null && f["private"] == "1" },
					{ "extra", new Dictionary<string, object> { { "name_from", u.Name }, { "name_to", to == null ? "" : to.Name } } },
				});
			return f["only_post"] == "1" ? Top("vars", new List<object>()) : Vars("chat_messages", ChatPage(u, Math.Max(1, Int(f["page"]))));
		}

		Dictionary<string, object> Ignore(Account u, int id)
		{
			if (State.ById(id) == null || id == u.Id)
				return Error(ErrorCode.CHAT_IGNORE_USER_NOT_EXISTS);
			if (u.Ignored.Contains(id))
				return Error(ErrorCode.CHAT_IGNORE_USER_ALREADY_IN_LIST);
			u.Ignored.Add(id);
			return Vars("current_user", UserTable(u));
		}

		// A mail with an account gets its reset letter (counted here); an unknown mail is refused.
		Dictionary<string, object> ResetPassword(string mail)
		{
			Account a = State.ByMail(mail);
			if (a == null)
				return Error(ErrorCode.PASSWORD_RESTORE_WRONG_MAIL);
			a.ResetMails++;
			return Vars("sent", true);
		}

		Dictionary<string, object> PostFeedback(Account u, string text)
		{
			if (text.Trim() != "")
				u.Feedback.Add(new Dictionary<string, object>
				{
					{ "id", State.NextMessageId++ }, { "from_id", u.Id }, { "to_id", 0 }, { "message", text.Trim() }, { "created_at", ServerState.Now },
					{ "extra", new Dictionary<string, object> { { "name_from", u.Name } } },
				});
			return Vars("current_user", UserTable(u));
		}
	}
}

namespace GameServerStub
{
	public partial class Account
	{
		// Events not yet delivered (each {kind, created_at, ...}), and every event the info board lists.
		public List<Dictionary<string, object>> PendingEvents = new List<Dictionary<string, object>>();
		public List<Dictionary<string, object>> EventLog = new List<Dictionary<string, object>>();
		public int NewsSeen;
	}

	public partial class ServerState
	{
		// News items, oldest first: id, kind, title, short_description, long_description, icon, buttons, created_at.
		public List<Dictionary<string, object>> News = new List<Dictionary<string, object>>();

		/// <summary>
		/// An event for the account: delivered with its next reply (or login) and kept for the info board.
		/// </summary>
		public Dictionary<string, object> AddEvent(Account a, int kind, Dictionary<string, object> data = null)
		{
			Dictionary<string, object> ev = data == null ? new Dictionary<string, object>() : new Dictionary<string, object>(data);
			ev["kind"] = kind;
			ev["id"] = NextMessageId++;
			ev["created_at"] = Now;
			a.PendingEvents.Add(ev);
			a.EventLog.Add(ev);
			return ev;
		}
	}

	public partial class GameServer
	{
		// After each command of a session: the player was seen now, and the events waiting and the count of players
		// online (the HUD's) go with the reply.
		void AfterCommand(Account user, Dictionary<string, object> reply)
		{
			user.LastSeen = DateTime.UtcNow;
			TakeEvents(user, reply, "last_events");
			reply["users_online"] = State.Accounts.Count(a => !a.IsTemp && IsOnline(a));
		}

		// The events waiting for the account go with the reply under key, wrapped as {event: ...}.
		void TakeEvents(Account user, Dictionary<string, object> reply, string key)
		{
			if (user.PendingEvents.Count == 0 || reply.ContainsKey(key))
				return;
			reply[key] = Wrap("event", user.PendingEvents);
			user.PendingEvents.Clear();
		}

		// At login: the waiting events (the client folds them into its summary) and the newest news not yet shown.
		void LoginNews(Account user, Dictionary<string, object> init)
		{
			if (user.IsTemp)
				return;
			user.LastSeen = DateTime.UtcNow;
			TakeEvents(user, init, "init_events");
			Dictionary<string, object> news = State.News.LastOrDefault();
			if (news != null && (int)news["id"] > user.NewsSeen)
			{
				user.NewsSeen = (int)news["id"];
				init["news"] = Top("news", news);
			}
		}
	}
}

namespace GameServerStub
{
	public partial class Account
	{
		public List<int> Friends = new List<int>();
		// Players who asked this one for friendship, not yet answered.
		public List<int> FriendRequests = new List<int>();
		public bool IsFriendly = true;
		public DateTime LastSeen = DateTime.UtcNow;
	}

	public partial class ServerState
	{
		public const int OnlinePerPage = 10, TopPerPage = 20;
		public const int FriendshipRequest = 26, FriendshipCanceled = 27, FriendshipConfirmed = 28;
		// Client error reports: version and data (ver#os#uid#name#device#screen#msg#trace).
		public List<string> ClientErrors = new List<string>();
	}

	public partial class GameServer
	{
		partial void AddSocialCommands2()
		{
			own.Add("info_board/users_online/", (u, f) => Vars("online", Online(u, Math.Max(1, Int(f["page"])))));
			own.Add("player/get_player/", (u, f) => Other(u, f, a => Vars("player", new Dictionary<string, object> { { "user", ProfileUser(a) }, { "user_items", Wrap(a.Items) } })));
			own.Add("player/send_friendship/", (u, f) => SendFriendship(u, f));
			own.Add("player/confirm_friendship/", (u, f) => ConfirmFriendship(u, State.ById(Int(f["from"]))));
			own.Add("player/delete_friendship/", (u, f) => DeleteFriendship(u, State.ById(Int(f["with"]))));
			own.Add("player/friends/", (u, f) => Vars("friends", FriendList(u)));
			own.Add("player/change_is_friendly/", (u, f) => { u.IsFriendly = f["opt"] == "1" || string.Equals(f["opt"], "true", StringComparison.OrdinalIgnoreCase); return Vars("user", ProfileUser(u)); });
			own.Add("info_board/friends_events/", (u, f) => Vars("friends_events", Wrap("event", u.Friends.Select(State.ById).Where(a => a != null).SelectMany(a => a.EventLog).OrderByDescending(e => (int)e["id"]))));
			own.Add("info_board/user_events/", (u, f) => Vars("events", Wrap("event", Enumerable.Reverse(u.EventLog))));
			own.Add("news/index/", (u, f) => Vars("news_list", Wrap("news", Enumerable.Reverse(State.News))));
			own.Add("news/get_news/", (u, f) => { Dictionary<string, object> n = State.News.FirstOrDefault(x => (int)x["id"] == Int(f["id"])); return Vars("inf_news", n == null ? new Dictionary<string, object>() : Top("news", n)); });
			own.Add("info_board/rating_by_level/", (u, f) => Vars("rating_by_level", Rating(u, f, a => a.Level)));
			own.Add("info_board/rating_by_money/", (u, f) => Vars("rating_by_money", Rating(u, f, a => a.Gold)));
			own.Add("info_board/rating_by_wins/", (u, f) => Vars("rating_by_wins", Rating(u, f, a => a.Wins)));
			open.Add("log_client_error/", (u, f) => { State.ClientErrors.Add(f["version"] + "|" + f["data"]); return Top("vars", new List<object>()); });
		}

		// The user table with what other players see of this one: online (a session seen in the last 10 minutes).
		Dictionary<string, object> ProfileUser(Account a)
		{
			Dictionary<string, object> user = a.ToUser();
			user["is_online"] = IsOnline(a);
			return user;
		}

		static bool IsOnline(Account a)
		{
			return a.Token != "" && (DateTime.UtcNow - a.LastSeen).TotalMinutes < 10;
		}

		Dictionary<string, object> Online(Account u, int page)
		{
			List<Account> online = State.Accounts.Where(a => !a.IsTemp && a != u && IsOnline(a)).OrderByDescending(a => a.Level).ToList();
			return new Dictionary<string, object>
			{
				{ "total_pages", Math.Max(1, (online.Count + ServerState.OnlinePerPage - 1) / ServerState.OnlinePerPage) },
				{ "list", online.Skip((page - 1) * ServerState.OnlinePerPage).Take(ServerState.OnlinePerPage)
					.Select(a => (object)Top("user", new Dictionary<string, object> { { "id", a.Id }, { "name", a.Name }, { "level", a.Level } })).ToList() },
			};
		}

		Dictionary<string, object> SendFriendship(Account u, NameValueCollection f)
		{
			Account to = !string.IsNullOrEmpty(f["to"]) ? State.ById(Int(f["to"]))
				: State.Accounts.FirstOrDefault(a => !a.IsTemp && string.Equals(a.Name, (f["to_name"] ?? "").Trim(), StringComparison.OrdinalIgnoreCase));
			if (to == null || to == u || !to.IsFriendly)
				return Error(ErrorCode.GLOBAL_USER_NOT_FOUND);
			if (u.Friends.Contains(to.Id))
				return Error(ErrorCode.FRIENDSHIP_REQUEST_ALREADY_FRIENDS);
			if (to.FriendRequests.Contains(u.Id))
				return Error(ErrorCode.FRIENDSHIP_REQUEST_ALREADY_SENT);
			// A request to one who asked first is an answer.
			if (u.FriendRequests.Contains(to.Id))
				return ConfirmFriendship(u, to);
			to.FriendRequests.Add(u.Id);
			State.AddEvent(to, ServerState.FriendshipRequest, new Dictionary<string, object> { { "user_id", u.Id }, { "user_name", u.Name } });
			return Vars("current_user", UserTable(u));
		}

		Dictionary<string, object> ConfirmFriendship(Account u, Account from)
		{
			if (from == null || !u.FriendRequests.Remove(from.Id))
				return Error(ErrorCode.GLOBAL_USER_NOT_FOUND);
			u.Friends.Add(from.Id);
			from.Friends.Add(u.Id);
			State.AddEvent(from, ServerState.FriendshipConfirmed, new Dictionary<string, object> { { "user_id", u.Id }, { "user_name", u.Name } });
			return Vars("current_user", UserTable(u));
		}

		// Ends a friendship, or turns down (or takes back) a request.
		Dictionary<string, object> DeleteFriendship(Account u, Account other)
		{
			if (other == null || !(u.Friends.Remove(other.Id) | other.Friends.Remove(u.Id) | u.FriendRequests.Remove(other.Id) | other.FriendRequests.Remove(u.Id)))
				return Error(ErrorCode.GLOBAL_USER_NOT_FOUND);
			State.AddEvent(other, ServerState.FriendshipCanceled, new Dictionary<string, object> { { "user_id", u.Id }, { "user_name", u.Name } });
			return Vars("current_user", UserTable(u));
		}

		// Friendships ({user: user_id, user_id1 and the friend's look}), requests to the player unconfirmed.
		List<object> FriendList(Account u)
		{
			IEnumerable<(Account a, bool confirmed)> all = u.Friends.Select(i => (State.ById(i), true)).Concat(u.FriendRequests.Select(i => (State.ById(i), false)));
			return all.Where(x => x.a != null).Select(x => (object)Top("user", new Dictionary<string, object>
			{
				{ "user_id", x.confirmed ? u.Id : x.a.Id }, { "user_id1", x.confirmed ? x.a.Id : u.Id }, { "confirmed", x.confirmed ? 1 : 0 },
				{ "name", x.a.Name }, { "level", x.a.Level }, { "gender", x.a.Gender }, { "race", x.a.Race }, { "body", x.a.Body }, { "head", x.a.Head },
			})).ToList();
		}

		/// <summary>
		/// A page of players by points (optionally only the player's level), with where the player stands.
		/// </summary>
		Dictionary<string, object> Rating(Account u, NameValueCollection f, Func<Account, int> points)
		{
			List<Account> all = State.Accounts.Where(a => !a.IsTemp && (f["by_level"] != "1" || a.Level == u.Level)).OrderByDescending(points).ThenByDescending(a => a.Experience).ThenBy(a => a.Id).ToList();
			int pages = Math.Max(1, (all.Count + ServerState.TopPerPage - 1) / ServerState.TopPerPage);
			int page = Math.Clamp(Int(f["page"]), 1, pages);
			Dictionary<string, object> rating = new Dictionary<string, object>
			{
				{ "total_pages", pages },
				{ "rating", all.Skip((page - 1) * ServerState.TopPerPage).Take(ServerState.TopPerPage).Select((a, i) => (object)new Dictionary<string, object>
					{ { "position", (page - 1) * ServerState.TopPerPage + i + 1 }, { "user_id", a.Id }, { "user_name", a.Name }, { "points", points(a) } }).ToList() },
			};
			int place = all.IndexOf(u);
			if (place >= 0)
				rating["user_place"] = new Dictionary<string, object> { { "position", place + 1 }, { "page", place / ServerState.TopPerPage + 1 } };
			return rating;
		}
	}
}
