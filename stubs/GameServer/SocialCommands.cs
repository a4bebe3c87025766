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
		public int ResetMails;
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
			own.Add("feedback/get_messages/", (u, f) => Vars("feedback", Wrap("support", u.Feedback)));
		}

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
		public void AddEvent(Account a, int kind, Dictionary<string, object> data = null)
		{
			Dictionary<string, object> ev = data == null ? new Dictionary<string, object>() : new Dictionary<string, object>(data);
			ev["kind"] = kind;
			ev["id"] = NextMessageId++;
			ev["created_at"] = Now;
			a.PendingEvents.Add(ev);
			a.EventLog.Add(ev);
		}
	}

	public partial class GameServer
	{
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
