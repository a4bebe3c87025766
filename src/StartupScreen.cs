using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

partial class StartupScreen : ScreenBase
{
	const float MinLoadTime = 2f;

	bool isReady;

	GameObject loaderObject;

	UILabel loadLabel;

	internal static string CurrentServerUrl;

	EScreenID startScreen;

	ResourcesProc resources;

	static LinkListData linkData;

	float elapsed;

	UIProgressBarColored progressBar;

	GameObject loginObject;

	internal static ShopItemInfo Connection;

	Dictionary<SystemLanguage, string> serverUrls;

	RegisterOrLoginHandler registerOrLogin;

	FlagHolder startFlags;

	internal StartupScreen()
	{
		startScreen = EScreenID.village;
        serverUrls = new Dictionary<SystemLanguage, string>();
        serverUrls = new Dictionary<SystemLanguage, string>();

        // The test package knows only a Russian-keyed beta server. Other builds key their servers
        // by English and Russian.
        if (ServerHandler.GetPackageName() == "com.angryheroesgame.test")
        {
            serverUrls.Add(SystemLanguage.Russian, "http://beta.server.example:8080/api/");
        }
        else
        {
            serverUrls.Add(SystemLanguage.English, "http://en.game.example/api/");
            serverUrls.Add(SystemLanguage.Russian, "http://game.example/api/");
        }
	}

	static StartupScreen()
	{
		CurrentServerUrl = string.Empty;
		linkData = null;
		Connection = new ShopItemInfo();
	}

	public static string ServerUrl
	{
		set
		{
			Connection.Name = value;
			ServerHandler.serverUrl = value;
		}
	}

	internal override bool IsPossibleScreenForDragonIntro()
	{
		return false;
	}

	/// <summary>
	/// The format is url#auth#flag#description. Missing trailing parts leave the earlier values in
	/// Connection unchanged, so "u#web" sets only the URL and the channel.
	/// </summary>
	public static string ConnectionParametr
	{
		set
		{
			string[] a = value.Split(new char[]
			{
				'#'
			});
			if (a.Length > 0)
			{
				ServerUrl = a[0];
			}
			if (a.Length > 1)
			{
				AuthType = a[1];
			}
			if (a.Length > 2)
			{
				Connection.Flag = a[2];
			}
			if (a.Length > 3)
			{
				Connection.Description = a[3];
			}
		}
	}

	public static string AuthType
	{
		set
		{
			// The first of the six ShareChannel values whose name appears in value wins. With no
			// match, Data is unchanged.
			for (int a = 0; a < 6; a++)
			{
				if (value.Contains(((ShareChannel)a).ToString()))
				{
					Connection.Data = (ShareChannel)a;
					break;
				}
			}
		}
	}

	protected override bool IsContainsBackBtn()
	{
		return false;
	}

	protected override bool IsContainsHelpBtn()
	{
		return false;
	}

	internal override EScreenID ScreenID
	{
		get
		{
			return EScreenID.init;
		}
	}

	internal override int GetStartStepTutorial(int step)
	{
		return -1;
	}

	internal override bool IsUseTransition
	{
		get
		{
			return false;
		}
	}

	/// <summary>
	/// A missing loader does nothing. All modes bind the progress bar and label. init puts a random
	/// tip on the game label, and web puts it on the resource label.
	/// </summary>
	void ShowLoader(InitSource load)
	{
		if (this.loaderObject != null)
		{
			LoaderHandler a = this.loaderObject.GetComponent<LoaderHandler>();
			a.Init(load);
			switch (load)
			{
			case InitSource.load:
				this.progressBar = a.m_Progress;
				this.loadLabel = a.m_LabelLoadRes;
				break;
			case InitSource.init:
				this.progressBar = a.m_Progress;
				this.loadLabel = a.m_LabelLoadRes;
				int b = Locale.GetCountInRange(20000, 21000);
				// Random.Range excludes its upper bound, so with 5 texts in range the tip is text
				// 20000 to 20004.
				int c = UnityEngine.Random.Range(0, b);
				a.m_LabelLoadGame.text = Locale.GetText(20000 + c);
				break;
			case InitSource.web:
				this.progressBar = a.m_Progress;
				this.loadLabel = a.m_LabelLoadRes;
				int d = Locale.GetCountInRange(20000, 21000);
				int e = UnityEngine.Random.Range(0, d);
				this.loadLabel.text = Locale.GetText(20000 + e);
				break;
			}
		}
	}

	protected override void OnDestroy()
	{
		UnityEngine.Object.Destroy(this.loaderObject);
		this.loaderObject = null;
		this.loadLabel = null;
		// The login dialog is only created after a refused login, so it may not exist here.
		if (this.registerOrLogin != null)
		{
			UnityEngine.Object.Destroy(this.registerOrLogin.gameObject);
		}
	}

	/// <summary>
	/// A saved locale is reused, except that the ok channel always takes the config default. On a
	/// first start the system language is used if it is supported, otherwise 10; the ok channel
	/// forces 30. That first choice is saved.
	/// </summary>
	void InitLocale()
	{
		if (PlayerPrefs.HasKey("Locale"))
		{
			if (StartupScreen.Connection.Data == ShareChannel.ok)
			{
				Locale.m_Locale = (int)GameConfig2.default_language;
			}
			else
			{
				Locale.m_Locale = PlayerPrefs.GetInt("Locale");
			}
		}
		else
		{
			SystemLanguage a = (SystemLanguage)LanguageHandler.GetSupportedLanguage(Application.systemLanguage);
			Dictionary<int, string> b = Locale.GetSupportedLocale();
			if (b.ContainsKey((int)a))
			{
				Locale.m_Locale = (int)a;
			}
			else
			{
				Locale.m_Locale = 10;
			}
			if (StartupScreen.Connection.Data == ShareChannel.ok)
			{
				Locale.m_Locale = 30;
			}
			PlayerPrefs.SetInt("Locale", Locale.m_Locale);
			PlayerPrefs.Save();
		}
		Locale.InitLocale();
	}

	internal override void Init(object state)
	{
		World.ToggleTransition(false);
		// The flags are stored before StartLoading passes them on. After boot, TryResume skips
		// loading altogether.
		this.startFlags = (FlagHolder)state;
		World.Instance.CheckNewPass();
		if (!this.TryResume())
		{
			this.StartLoading();
		}
	}

	void RequestBundleVersion(FlagHolder st)
	{
		bool a = false;
		if (st != null)
		{
			a = st.enabled;
		}
		BundleVersionPacket b = new BundleVersionPacket();
		ServerHandler.QueuePacketWithCallback(b, new EventHandler(this.OnBundleVersion));
	}

	/// <summary>
	/// Once the resources have been loaded in this run, a new start screen goes straight to the
	/// login.
	/// </summary>
	bool TryResume()
	{
		if (!World.IsBootComplete)
		{
			return false;
		}
		this.loaderObject = World.CreateDialog("GUIInterface/GUILoader", ScreenOptions.Loader(), false);
		this.ShowLoader(InitSource.init);
		this.Login();
		return true;
	}

	/// <summary>
	/// The start: bundle list, then the resource check and download, then the login.
	/// </summary>
	void StartLoading()
	{
		this.loaderObject = World.CreateDialog("GUIInterface/GUILoader", ScreenOptions.Loader(), false);
		this.InitLocale();
		this.ShowLoader(InitSource.load);
		this.RequestBundleVersion(this.startFlags);
	}

	/// <summary>
	/// The reply is a list of "name;path" bundle entries. The cached resources are checked next; a
	/// cache with a bundle missing sends an empty update time, so every pack is offered again.
	/// </summary>
	void OnBundleVersion(object sender, EventArgs e)
	{
		ArrayList bundles = sender as ArrayList;
		if (bundles != null)
		{
			foreach (object entry in bundles)
			{
				ResourcesProc.RegisterBundlesFromText((string)entry);
			}
		}
		WrapAssignDelegate check = new WrapAssignDelegate(new AssignDelegate(this.OnResourcesChecked), new TextHolder2());
		World.Instance.StartCoroutineByName("CheckAllResources", check);
	}

	void OnResourcesChecked(UnityEngine.Object assigned, WrapAssignDelegate wd)
	{
		string lud = ((TextHolder2)wd.m_Params).Text;
		ServerHandler.QueuePacketWithCallback(new CheckResourcesPacket(lud), new EventHandler(this.OnResourceLinks));
	}

	/// <summary>
	/// LinkListAction hands over the update time as sender and the links as LinkListData; without
	/// links the cache is up to date. New packs are downloaded into the cache and unpacked there,
	/// and the update time is written to last_update.txt afterwards.
	/// </summary>
	void OnResourceLinks(object sender, EventArgs e)
	{
		// The reply may hold both models ("init;link"); only the first answer counts.
		if (this.isReady)
		{
			return;
		}
		this.isReady = true;
		LinkListData links = e as LinkListData;
		if (links == null || links.m_links == null || links.m_links.Count == 0)
		{
			this.OnResourcesReady(null, null);
			return;
		}
		StartupScreen.linkData = links;
		WrapData data = new WrapData();
		data.Links = links.m_links;
		data.PendingLinks = new ArrayList(links.m_links);
		data.Total = links.m_Size;
		data.BaseUrl = links.m_BaseUrl;
		data.Description = (string)sender;
		data.ProgressBar = this.progressBar;
		data.Completed = new EventHandler(this.OnResourcesReady);
		World.Instance.LoadResourceAsync(data);
	}

	/// <summary>
	/// The bundles in the cache are registered, then ResourcesProc (which removes itself after one
	/// load) waits for the cache to be ready.
	/// </summary>
	void OnResourcesReady(object sender, EventArgs e)
	{
		// A saved bundle list is loaded only if the cache holds that file.
		if (File.Exists(ResourcesProc.GetCachedDirectory() + "/" + ResourcesProc.GetBundleListFileName()))
		{
			ResourcesProc.LoadBundleListFromFile();
		}
		this.resources = new GameObject("ResourcesProc").AddComponent<ResourcesProc>();
		WrapData data = new WrapData();
		data.Completed = new EventHandler(this.OnBundlesLoaded);
		this.resources.InitBundles(data);
	}

	void OnBundlesLoaded(object sender, EventArgs e)
	{
		// This is set before login so that a later start screen takes TryResume and skips the
		// download.
		World.IsBootComplete = true;
		this.ShowLoader(InitSource.init);
		this.Login();
	}

	/// <summary>
	/// A saved mail and password log in at once; without them the mail login asks for a guest
	/// (temporary) character.
	/// </summary>
	void Login()
	{
		LoginCommand command;
		// Saved values that are only whitespace count as missing.
		if (World.GetSavedUserMail().Trim() != string.Empty && World.GetSavedPassword().Trim() != string.Empty)
		{
			command = new AutoLoginCommand(this);
		}
		else
		{
			command = new MailLoginCommand(this);
		}
		command.Process();
	}

	/// <summary>
	/// Logs in again with a password the device plugin hands over.
	/// </summary>
	internal void LoginWithPassword(string pass, EventHandler done)
	{
		// With no done callback, the normal login result handler is used.
		EventHandler callback = (done != null) ? done : new EventHandler(this.OnLoginResult);
		ServerHandler.QueuePacketWithCallback(new LoginPacket(World.GetSavedUserMail(), pass), callback);
	}

	/// <summary>
	/// A refused login leaves the player on the login view, with his mail; else the character opens
	/// the screen the server sends (a new guest's intro, or hero creation).
	/// </summary>
	internal void OnLoginResult(object sender, EventArgs e)
	{
		// Resource links sent along with the login reply are no login result.
		if (e is LinkListData)
		{
			return;
		}
		if (sender is ServerErrorResponse)
		{
			World.Instance.m_SpinnerHandler.SetState("REG_LOGIN_CLICK", false);
			if (this.registerOrLogin == null)
			{
				// The dialog is created once and reused on later refusals.
				this.registerOrLogin = World.CreateDialogSnapped("GUIInterface/GUILoginDlg_new", ScreenOptions.LoginDialogName(), false, false).GetComponent<RegisterOrLoginHandler>();
			}
			this.registerOrLogin.Init(null, new EventHandler(this.OnLoginResult), false);
			this.registerOrLogin.SetInteractable(true);
		}
		else
		{
			StartupScreen.OpenScreen(World.Instance.Character.CurrentScreen);
		}
	}

	/// <summary>
	/// Hero creation (and the intro) open at once. Any other screen is a saved character's: its
	/// items, buildings and gifts load first, then the last screen (pref "LastScreen") opens.
	/// </summary>
	internal static void OpenScreen(EScreenID id)
	{
		if (id == EScreenID.craft_hero || id == EScreenID.intro)
		{
			World.AssignScreenSimple(id);
		}
		else
		{
			World.Instance.GoToLastScreen(id);
		}
	}
}
