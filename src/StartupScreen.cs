using System;
using System.Collections.Generic;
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
		if (this.registerOrLogin != null)
		{
			UnityEngine.Object.Destroy(this.registerOrLogin.gameObject);
		}
	}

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
}
