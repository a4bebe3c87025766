// Stands in for the game's server: answers the client's form posts under /api/ with the JSON its packets read.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Web;

namespace GameServerStub
{
	/// <summary>
	/// Codes of the client's ServerErrorCode that this server sends as "errorID".
	/// </summary>
	public enum ErrorCode
	{
		WRONG_SKILL_NAME = 5,
		GLOBAL_NOT_ENOUGH_MONEY1 = 10000,
		GLOBAL_NOT_ENOUGH_MONEY2 = 10001,
		GLOBAL_NOT_ENOUGH_MONEY4 = 10002,
		GLOBAL_USER_NOT_FOUND = 10013,
		AUTHORIZATION_NEED_TO_LOG_IN = 11002,
		AUTHORIZATION_LOGIN_IS_BUSY = 11004,
		AUTHORIZATION_MAIL_ALREADY_EXISTS = 11013,
		AUTHORIZATION_WRONG_MAIL_OR_PASSWORD = 11014,
		AUTHORIZATION_PLAYING_FROM_OTHER_DEVICE = 11015,
		AUTHORIZATION_USER_NOT_EXISTS = 11016,
		AUTHORIZATION_PASSWORD_REQUIRED = 11018,
		USER_ALREADY_HAVE_REFERER = 11100,
		NO_REFERER_WITH_THIS_INVITE_CODE = 11101,
		GUILD_ALREADY_IN_GUILD = 13400,
		GUILD_NAME_IS_BUSY = 13401,
		GUILD_NOT_EXISTS = 13404,
		GUILD_LOW_LEVEL_FOR_CREATION = 13405,
		GUILD_UPDATE_PERMISSION_NOT_ALLOW = 13410,
		GUILD_REQUEST_ALREADY_SENT = 13411,
		GUILD_USER_NOT_IN_GUILD = 13412,
		INVITE_CODE_CANT_BE_BLANK = 11102,
		MINI_GAME_WHEEL_WAIT_1_DAY = 13750,
		SHOP_THING_MAX_LEVEL_REACHED = 12000,
		GLOBAL_IN_ACTIVITY = 10012,
		GUARD_USE_TIME_MORE_THAN_AVAILABLE = 12500,
		ACTIVITY_SHROOMS_CAVE_LOW_LEVEL = 12510,
		ACTIVITY_QUEST_NOT_ENOUGH_ENERGY = 12520,
		ACTIVITY_QUEST_ALREADY_QUEST = 12521,
		ACTIVITY_QUEST_NOT_ENOUGH_HEALTH = 12522,
		ACTIVITY_BARTENDER_HAVE_MAX_ENERGY = 12525,
		ACTIVITY_IN_FIGHT_ACTIVITY = 12530,
		ACTIVITY_MATCH3_HAS_NO_ESSENCE = 12550,
		ACTIVITY_MATCH3_LOW_LEVEL = 12551,
		FIGHT_CANT_FIGHT = 13000,
		FIGHT_OPPONENT_IS_TOO_WEAK = 13005,
		FIGHT_OPPONENT_IS_TOO_STRONG = 13006,
		FIGHT_OPPONENT_IN_ACTIVITY = 13008,
		FIGHT_CANT_FIGHT_NO_FIGHTS = 13010,
		FRIENDSHIP_REQUEST_ALREADY_SENT = 13201,
		FRIENDSHIP_REQUEST_ALREADY_FRIENDS = 13202,
		PASSWORD_RESTORE_WRONG_MAIL = 13450,
		CHAT_NEWBIE_SHUT = 13470,
		CHAT_IGNORE_USER_NOT_EXISTS = 13471,
		CHAT_IGNORE_USER_ALREADY_IN_LIST = 13472,
	}

	public partial class GameServer
	{
		delegate Dictionary<string, object> Command(Account user, NameValueCollection form);

		HttpListener listener;
		Thread thread;
		Dictionary<string, Command> open, own;

		public ServerState State { get; private set; }
		public int Port { get; private set; }
		public string Host { get { return "http://127.0.0.1:" + Port + "/api/"; } }

		public static void Main(string[] args)
		{
			GameServer server = new GameServer();
			server.Start(args.Length > 0 ? int.Parse(args[0]) : 8080);
			// A second argument "dragon": the dragon is in the sky from the start.
			if (args.Length > 1 && args[1] == "dragon")
				server.State.SummonDragon();
			// A second argument "test": the config names the test environment (the forge opens in it).
			if (args.Length > 1 && args[1] == "test")
				server.State.Environment = "test";
			Console.WriteLine("game server stand-in at " + server.Host);
			Thread.Sleep(Timeout.Infinite);
		}

		public GameServer()
		{
			State = new ServerState();
			// Commands answered without a session, then those for the session's (?hs=) account.
			open = new Dictionary<string, Command>
			{
				{ "config/", (u, f) => Top("config", State.ConfigTable()) },
				{ "get_last_bundle_version/", (u, f) => Vars("list_bundles", new List<object>()) },
				{ "check_resources/", (u, f) => CheckResources(f) },
				{ "init/", (u, f) => Login(f) },
				{ "player/register/", (u, f) => Register(u, f) },
				{ "player/generate_name/", (u, f) => Vars("generated_names", State.GenerateNames(f["gender"], Math.Clamp(Int(f["cnt"]), 1, 10))) },
				{ "sync_time/", (u, f) => Top("time", ServerState.Now) },
			};
			own = new Dictionary<string, Command>
			{
				{ "player/set_skin/", (u, f) => SetSkin(u, f) },
				{ "player/change_skin/", (u, f) => ChangeSkin(u, f) },
				{ "player/items/", (u, f) => Items(u) },
				{ "player/mansion/", (u, f) => Other(u, f, a => Top("userbuildings", a.ToBuildings())) },
				{ "player/gifts/", (u, f) => Other(u, f, a => Vars("gifts", Wrap(a.Gifts))) },
				{ "player/blank/", (u, f) => Vars("current_user", UserTable(u)) },
				{ "player/logout/", (u, f) => Logout(u) },
				// Each area puts its entries into State.Prices (key -> the table its PriceBase reads).
				{ "player/prices/", (u, f) => Vars("prices", State.Prices) },
			};
			// Each area of the game adds its commands in a file of its own.
			AddHeroCommands();
			AddMarketCommands();
			AddTavernCommands();
			AddArenaCommands();
			AddFairCommands();
			AddDragonCommands();
			AddSocialCommands();
			AddSocial2Commands();
		}

		partial void AddHeroCommands();
		partial void AddMarketCommands();
		partial void AddTavernCommands();
		partial void AddArenaCommands();
		partial void AddFairCommands();
		partial void AddDragonCommands();
		partial void AddSocialCommands();
		partial void AddSocial2Commands();

		/// <summary>
		/// Listens on 127.0.0.1:port (a free port when port is 0) and returns the port.
		/// </summary>
		public int Start(int port)
		{
			if (port == 0)
			{
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			Port = port;
			listener = new HttpListener();
			listener.Prefixes.Add(Host);
			listener.Start();
			thread = new Thread(Serve) { IsBackground = true, Name = "GameServer" };
			thread.Start();
			return Port;
		}

		public void Stop()
		{
			listener.Close();
			thread.Join(2000);
		}

		void Serve()
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = listener.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				try
				{
					Handle(context);
				}
				catch (Exception e)
				{
					Console.Error.WriteLine("error: " + e.Message);
					context.Response.StatusCode = 500;
					context.Response.Close();
				}
			}
		}

		void Handle(HttpListenerContext context)
		{
			string path = context.Request.Url.AbsolutePath.Substring("/api/".Length);
			// A file the resource check links: bundles/<version>/<name>.
			if (path.StartsWith("bundles/" + ServerState.ResourcesVersion + "/"))
			{
				string file = ServerState.LocaleFiles().FirstOrDefault(f => Path.GetFileName(f) == Path.GetFileName(path));
				context.Response.StatusCode = file == null ? 404 : 200;
				if (file != null)
					context.Response.OutputStream.Write(File.ReadAllBytes(file));
				context.Response.Close();
				return;
			}
			if (!path.EndsWith("/"))
				path += "/";
			// check_resources/ and init/ take no "?hs=", so a session token lands on the path itself.
			foreach (string bare in new[] { "check_resources/", "init/" })
				if (path.StartsWith(bare))
					path = bare;
			string body;
			using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
				body = reader.ReadToEnd();
			NameValueCollection form = HttpUtility.ParseQueryString(body);
			string hs = context.Request.QueryString["hs"] ?? "";
			Dictionary<string, object> reply;
			lock (State)
				reply = Answer(path, form, hs);
			object vars = reply.ContainsKey("vars") ? reply["vars"] : null;
			Console.WriteLine(path + " -> " + string.Join(",", vars is Dictionary<string, object> ? ((Dictionary<string, object>)vars).Keys : reply.Keys));
			byte[] bytes = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(reply));
			context.Response.ContentType = "application/json; charset=utf-8";
			context.Response.ContentLength64 = bytes.Length;
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}

		Dictionary<string, object> Answer(string path, NameValueCollection form, string hs)
		{
			Account user = State.BySession(hs);
			// The last screen the player was on comes with every request as sc_id.
			int screen = Int(form["sc_id"]);
			if (user != null && screen != 0 && screen != 5)
				user.ScreenId = screen;
			if (open.ContainsKey(path))
				return open[path](user, form);
			if (!own.ContainsKey(path))
			{
				Console.Error.WriteLine("unknown command: " + path);
				// Nothing to act on; a plain {} is shorter than the 4 characters the client accepts.
				return new Dictionary<string, object> { { "vars", new Dictionary<string, object>() } };
			}
			if (user == null)
				return Error(State.Sessions.ContainsKey(hs) ? ErrorCode.AUTHORIZATION_PLAYING_FROM_OTHER_DEVICE : ErrorCode.AUTHORIZATION_NEED_TO_LOG_IN);
			Due(user);
			Dictionary<string, object> reply = own[path](user, form);
			AfterCommand(user, reply);
			return reply;
		}

		// A top-level key gets its table applied as a whole; keys inside "vars" are updates (and the
		// only place where lists and errorID are read).
		static Dictionary<string, object> Top(string key, object value)
		{
			return new Dictionary<string, object> { { key, value } };
		}

		static Dictionary<string, object> Vars(string key, object value)
		{
			return Top("vars", Top(key, value));
		}

		static Dictionary<string, object> Error(ErrorCode code)
		{
			return Vars("errorID", (int)code);
		}

		static Dictionary<string, object> UserTable(Account a)
		{
			return Top("user", a.ToUser());
		}

		static List<object> Wrap(List<Dictionary<string, object>> items)
		{
			return items.Select(i => (object)Top("user_item", i)).ToList();
		}

		static int Int(string s)
		{
			int v;
			int.TryParse(s, out v);
			return v;
		}

		/// <summary>
		/// A client whose last update is older than the resources gets the links of the language files
		/// ("&lt;version&gt;/&lt;lang&gt;.txt" under base_url), which it caches for Locale.
		/// </summary>
		Dictionary<string, object> CheckResources(NameValueCollection form)
		{
			string lud = State.ResourcesTime.ToString();
			List<string> files = form["lud"] == lud ? new List<string>() : ServerState.LocaleFiles().ToList();
			return Top("link", new Dictionary<string, object>
			{
				{ "lud", lud }, { "base_url", Host + "bundles/" },
				{ "links", files.Select(f => (object)(ServerState.ResourcesVersion + "/" + Path.GetFileName(f))).ToList() },
				{ "size", files.Sum(f => (int)new FileInfo(f).Length) },
			});
		}

		/// <summary>
		/// With a password (channels ok and web) the mail's account logs in; without one the
		/// device's (or channel id's) own account does, made on first use as a temporary user.
		/// </summary>
		Dictionary<string, object> Login(NameValueCollection form)
		{
			string password = form["password"];
			string type = form["type"] ?? "";
			Account user = null;
			if (password != null)
			{
				Account byMail = State.ByMail(form["mail"]);
				if (password != "")
				{
					if (byMail == null)
						return Error(ErrorCode.AUTHORIZATION_USER_NOT_EXISTS);
					if (byMail.Password != password)
						return Error(ErrorCode.AUTHORIZATION_WRONG_MAIL_OR_PASSWORD);
					user = byMail;
				}
				else if (byMail != null && byMail.Password != "")
				{
					return Error(ErrorCode.AUTHORIZATION_PASSWORD_REQUIRED);
				}
			}
			if (user == null)
			{
				string id = password == null && type != "" ? form[type] : null;
				user = State.Guest(string.IsNullOrEmpty(id) ? "device:" + form["device_ID"] : type + ":" + id, form["device_ID"]);
			}
			Dictionary<string, object> init = new Dictionary<string, object>
			{
				{ "current_user", UserTable(user) }, { "hs", State.OpenSession(user) }, { "time", ServerState.Now },
			};
			if (user.IsTemp)
				init["races"] = State.RacesTable();
			LoginNews(user, init);
			// The prices come with the login, so the screen the player comes back to finds them.
			Dictionary<string, object> reply = Top("init", init);
			reply["prices"] = State.Prices;
			return reply;
		}

		/// <summary>
		/// Gives the session's account without a mail this mail and password, else makes a new account.
		/// </summary>
		Dictionary<string, object> Register(Account user, NameValueCollection form)
		{
			if (State.ByMail(form["mail"]) != null)
				return Error(ErrorCode.AUTHORIZATION_MAIL_ALREADY_EXISTS);
			if (user == null || user.Mail != "")
				user = State.NewAccount(form["device_ID"]);
			user.Mail = form["mail"] ?? "";
			user.Password = form["password"] ?? "";
			user.Locale = form["locale"];
			return Top("current_user", UserTable(user));
		}

		static void SetLook(Account a, NameValueCollection form)
		{
			a.Name = form["name"] ?? "";
			a.Gender = form["gender"] == "f" ? "f" : "m";
			a.Race = Int(form["race"]);
			a.Head = Int(form["head"]);
			a.Body = Int(form["body"]);
			a.Nose = Int(form["nose"]);
			a.Eyes = Int(form["eyes"]);
			a.Mouth = Int(form["mouth"]);
		}

		Dictionary<string, object> SetSkin(Account user, NameValueCollection form)
		{
			if (State.NameTaken(form["name"], user))
				return Error(ErrorCode.AUTHORIZATION_LOGIN_IS_BUSY);
			string invite = form["invite"];
			if (!string.IsNullOrEmpty(invite))
			{
				Account referer = State.Accounts.FirstOrDefault(a => a != user && string.Equals(a.InviteCode, invite, StringComparison.OrdinalIgnoreCase));
				if (referer == null)
					return Error(ErrorCode.NO_REFERER_WITH_THIS_INVITE_CODE);
				user.RefererId = referer.Id;
			}
			SetLook(user, form);
			if (user.IsTemp)
				State.MakeHero(user);
			return Top("current_user", UserTable(user));
		}

		Dictionary<string, object> ChangeSkin(Account user, NameValueCollection form)
		{
			if (State.NameTaken(form["name"], user))
				return Error(ErrorCode.AUTHORIZATION_LOGIN_IS_BUSY);
			if (user.Gold < State.ChangeSkinPrice)
				return Error(ErrorCode.GLOBAL_NOT_ENOUGH_MONEY1);
			user.Gold -= State.ChangeSkinPrice;
			SetLook(user, form);
			return Top("current_user", UserTable(user));
		}

		static Dictionary<string, object> Items(Account user)
		{
			return Top("vars", new Dictionary<string, object> { { "current_user", UserTable(user) }, { "user_items", Wrap(user.Items) } });
		}

		/// <summary>
		/// Answers for the account the form's "id" names, or the session's own.
		/// </summary>
		Dictionary<string, object> Other(Account user, NameValueCollection form, Func<Account, Dictionary<string, object>> answer)
		{
			Account target = string.IsNullOrEmpty(form["id"]) ? user : State.ById(Int(form["id"]));
			return target == null ? Error(ErrorCode.GLOBAL_USER_NOT_FOUND) : answer(target);
		}

		Dictionary<string, object> Logout(Account user)
		{
			State.Sessions.Remove(user.Token);
			user.Token = "";
			// An empty "vars" list ends the request with no data.
			return Top("vars", new List<object>());
		}
	}
}
