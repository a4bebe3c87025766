/*
 * Part of the central scene object: a large set of mostly static fields holds game-wide state
 * (flags, screen IDs, caches, event lists), and static helpers read it, often through the Instance
 * field. Listeners for the static events are added and removed under a type-wide lock. Server time
 * is kept as an offset over the local clock; the dragon timer and the update window build on it.
 * Other helpers lazily create and cache atlases, the HUD handler, the screen manager and a
 * placeholder texture. The remaining helpers wrap PlayerPrefs, MD5 hashing, dialog set-up and
 * small lookup tables.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

public partial class World : MonoBehaviour
{
	/// <summary>
	/// Seconds below which IsDragonTimerBelowThreshold reports true.
	/// </summary>
	internal const int DragonTimerThresholdSeconds = 30;

	[SerializeField]
	private TextAsset m_Packagedata;

	[SerializeField]
	private Transform m_Environment;

	/// <summary>
	/// Static flags like this are shared by every caller and reset only when code assigns them, not
	/// when a new World object appears.
	/// </summary>
	internal static bool IsBootComplete;

	internal EventHandler GiftsLoaded;

	internal static AuthMode CurrentState = AuthMode.invalid;

	private static Dictionary<string, int> LoadedAssetKeys;

	internal static bool IsInputEnabled = true;

	internal static bool IsPaused;

	internal static bool IsPassChanged;

	internal static bool IsPassChangeSkipped;

	internal static bool IsMusicMuted;

	internal static WheelOfFortuneData WheelData;

	internal static Texture2D PlaceholderTexture;

	internal static Material PlaceholderMaterial;

	/// <summary>
	/// Absolute server time in seconds stored by SetDragonIntroTimer; 0 means no dragon is pending,
	/// and the setter's branches depend on the old value being 0 or not.
	/// </summary>
	internal static int DragonIntroTimer;

	internal static TutorialProgress Progression;

	internal static bool IsTestEnvironment;

	private List<EBuildings> BuildingList = new List<EBuildings>();

	[SerializeField]
	internal GameObject m_UIAnchor;

	[SerializeField]
	internal GameObject m_UIRoot;

	[SerializeField]
	internal SpinnerHandler m_SpinnerHandler;

	internal bool IsHudVisible;

	internal static bool IsDialogOpen;

	internal static bool IsTutorialShown;

	internal static bool IsNetworkBusy;

	internal static bool IsSessionValid;

	internal static string CurrentUserName = string.Empty;

	internal static ETimer MainTimer = ETimer.count;

	internal static Texture2D CachedPlaceholderTexture;

	internal static Texture2D CachedIconTexture;

	/// <summary>
	/// Most static helpers read per-scene data through this reference and return null or defaults
	/// while it is null.
	/// </summary>
	internal static World Instance;

	private static ScreenManager Screens;

	internal static QuestInfo CurrentQuest;

	private Dictionary<EKind, ScreenRequest> BuildingControllers;

	internal bool IsLoggedIn;

	private ScreenHandler ScreenHandler;

	internal static bool IsAppReady;

	private bool IsRefreshing;

	public static FacebookController m_Facebook;

	private float InventoryRefreshSeconds = 60f;

	private float FrameTimeAccumulator;

	public static bool m_UsePause = true;

	internal bool IsUpdateCheckEnabled = true;

	internal static bool IsSecondaryFlag;

	internal static bool IsOfflineMode;

	internal static bool FriendsChanged = true;

	internal static bool IsSlotSpinning;

	internal static int PendingBonusCount;

	internal static int PendingRewardCount;

	/// <summary>
	/// Last server time passed to SetServerTimeOffset; ServerTimeOffset is derived from it at that
	/// same moment.
	/// </summary>
	internal static double ServerTimeBase;

	/// <summary>
	/// Seconds added to the local clock by GetServerTime so that it tracks the server's clock.
	/// </summary>
	internal static double ServerTimeOffset;

	private float ElapsedTime;

	public static bool ShowDrawCalls = true;

	/// <summary>
	/// Filled lazily by GetHudHandler; SetHudValue reads this field directly and so does nothing
	/// until some call to GetHudHandler has found the HUD.
	/// </summary>
	private HudHandler HudHandler;

	private BoxCollider WorldCollider;

	[SerializeField]
	private Transform m_HeroFont;

	[SerializeField]
	private Transform m_Transition;

	private static Transform WorldRootTransform;

	/// <summary>
	/// Cache for GetWindowsAtlas, kept on the instance so it goes away with the scene object.
	/// </summary>
	private UIAtlas WindowsAtlasCache;

	[SerializeField]
	public Transform Tooltip;

	public List<Holiday> holidays;

	public HolidayScreenHandler activeHoliday;

	public HolidayScreenHandler activeDragon;

	internal static UIAtlas IconAtlas;

	internal static UIRoot UiRoot;

	internal static FightRecord OwnGuild;

	private static int HudValue;

	internal static Material FallbackMaterial;

	internal bool IsScreenLocked;

	internal bool IsTransitionActive;

	internal bool IsScaleEnabled;

	internal ScreenScaler ScaleSettings;

	private static Dictionary<EScreenID, EBuildings> ScreenBuildingMap = new Dictionary<EScreenID, EBuildings>();

	private static Dictionary<EBuildings, BuildingData> BuildingDataMap = new Dictionary<EBuildings, BuildingData>();

	internal static Dictionary<string, List<ResourceEntry>> DataRecordMap = new Dictionary<string, List<ResourceEntry>>();

	internal Dictionary<string, UnityEngine.Object> LoadedObjects = new Dictionary<string, UnityEngine.Object>();

	internal static GameObject UiAnchorObject;

	internal static bool IsScreenDirty;

	internal static EScreenID PreviousScreen = EScreenID.invalid;

	internal static EScreenID CurrentScreen = EScreenID.invalid;

	internal static EScreenID RequestedScreen = EScreenID.invalid;

	private DeviceOrientation DeviceOrientation = DeviceOrientation.LandscapeLeft;

	internal static AndroidJavaClass CloneManager;

	[SerializeField]
	private bool m_UsePathList;

	[SerializeField]
	private bool m_UseDebugLog = true;

	private string PendingText = string.Empty;

	/// <summary>
	/// Set by ShowUpdateWnd and read by OpenDownloadAndQuit when the Download button is pressed.
	/// </summary>
	private static string UpdateUrl = string.Empty;

	private Queue<RewardEntry> PendingPacks = new Queue<RewardEntry>();

	private Queue<RewardEntry> DeferredRequestQueue = new Queue<RewardEntry>();

	public static bool UseResources = true;

	public static bool UsePathList;

	public static bool UseDebugLog;

	private FpsOverlay Connection;

	private bool ExitRequested;

	private float ReconnectDelay;

	private float ReconnectElapsed;

	private System.Timers.Timer DragonTimer;

	internal static string HighlightColor = "#dc66c2ff";

	internal static string AccentColor = "#e9b93dff";

	internal CharacterInfo Character;

	internal static EScreenID CurrentScreen2;

	private EScreenID LastScreen;

	public static AudioSource AudioSourceFx2;

	private static float FxVolume = 100f;

	private static float MusicVolume = 100f;

	public static bool isEnableMusic = true;

	public static bool isEnableSFX = true;

	public ScreenCurrLastPair[] m_ScreenCurrLastPair;

	private Dictionary<EScreenID, EScreenID> ScreenRedirects = new Dictionary<EScreenID, EScreenID>();

	private Stack<ScreenState> screenStack = new Stack<ScreenState>();

	internal TimerManager TimerServiceInstance;

	internal static Queue<TimedRequest> ActionQueue = new Queue<TimedRequest>();

	private static bool IsActionProcessing;

	public static Rect BaseWindowRect = new Rect(0f, 0f, 800f, 480f);

	private static EScreenID DefaultScreen;

	private static bool notificationsEnabled;

	private static bool IsFirstLaunch = true;

	private static bool IsMaintenanceMode;

	private string SessionToken = string.Empty;

	private Texture2D AvatarTexture;

	public static bool m_isInitEvents;

	public static string rezultfromplugin = string.Empty;

	private Dictionary<string, object> PendingQuestData;

	internal static bool IsDebugOverlayOn;

	internal static Dictionary<string, float> ClipPositions = new Dictionary<string, float>();

	internal static string CurrentMusicClip = string.Empty;

	internal static GameObject LoadingObject;

	private static float FadeAlpha;

	private static bool IsFading;

	internal static bool IsPurchaseActive;

	internal static bool IsRewardPending;

	internal static int RetryCount;

	private bool IsLocaleReady;

	private static EventHandler InventoryRefreshed;

	private static EventHandler LoginCompleted;

	private static EventHandler FriendsDataChanged;

	private static FloatCallback FxVolumeChanged;

	private static BoolCallback FxEnabledChanged;

	private static ConditionCheck CanLeaveScreen;

	private static EventHandler ScreenReady;

	/// <summary>
	/// Built on first use by GetIngredientByKey to turn a key into a switch index.
	/// </summary>
	private static Dictionary<string, int> IngredientIndex;

	private static Dictionary<string, int> EffectIndex;

	private static Dictionary<string, int> ItemIndex;

	private static Dictionary<string, int> CommandTable;

	private static Dictionary<string, int> PotionIndex;

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal static void AddInventoryRefreshedListener(EventHandler value)
	{
		InventoryRefreshed += value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal static void RemoveInventoryRefreshedListener(EventHandler value)
	{
		InventoryRefreshed -= value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal static void AddLoginListener(EventHandler value)
	{
		LoginCompleted += value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal static void RemoveLoginListener(EventHandler value)
	{
		LoginCompleted -= value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal static void AddFriendsDataChangedListener(EventHandler value)
	{
		FriendsDataChanged += value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal static void RemoveFriendsDataChangedListener(EventHandler value)
	{
		FriendsDataChanged -= value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal static void AddFxVolumeChangedListener(FloatCallback value)
	{
		FxVolumeChanged += value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal static void RemoveFxVolumeChangedListener(FloatCallback value)
	{
		FxVolumeChanged -= value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal static void AddFxEnabledChangedListener(BoolCallback value)
	{
		FxEnabledChanged += value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal static void RemoveFxEnabledChangedListener(BoolCallback value)
	{
		FxEnabledChanged -= value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal static void AddCanLeaveScreenListener(ConditionCheck value)
	{
		CanLeaveScreen += value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal static void RemoveCanLeaveScreenListener(ConditionCheck value)
	{
		CanLeaveScreen -= value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal static void AddScreenReadyListener(EventHandler value)
	{
		ScreenReady += value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal static void RemoveScreenReadyListener(EventHandler value)
	{
		ScreenReady -= value;
	}

	internal static bool GetIsPassChanged()
	{
		return IsPassChanged;
	}

	internal static void SetIsPassChanged(bool value)
	{
		IsPassChanged = value;
	}

	internal static bool GetIsPassChangeSkipped()
	{
		return IsPassChangeSkipped;
	}

	internal static void SetIsPassChangeSkipped(bool value)
	{
		IsPassChangeSkipped = value;
	}

	internal void ApplyEnvironmentLabel(string x)
	{
		// An empty string leaves the label hidden and IsTestEnvironment untouched; any other value
		// shows it, and only the exact text "test" sets the flag.
		if (!(x == string.Empty))
		{
			IsTestEnvironment = x == "test";
			m_Environment.gameObject.SetActiveRecursively(true);
			m_Environment.GetComponentInChildren<UILabel>().text = x;
		}
	}

	internal static int GetDragonIntroTimer()
	{
		return DragonIntroTimer;
	}

	internal static void SetDragonIntroTimer(int value)
	{
		// value is an absolute server time; num becomes the seconds left. Example: value 5000 at
		// server time 4880 gives num 120. A value of 0 keeps num at 0.
		int num = 0;
		if (value != 0)
		{
			num = value - (int)GetServerTime();
		}
		Instance.TimerServiceInstance.SetTimer(ETimer.dragon_timer, num, num, new EventHandler(DragonMapHandler.RequestExit));
		// A zero countdown, from value 0 or from a value equal to the current time, starts the
		// assigned dragon handler at once.
		if (num == 0 && Instance.activeDragon != null)
		{
			Instance.activeDragon.StartDragon();
		}
		// The intro is shown only on the step from no dragon (0) to a dragon time, outside the
		// tutorial, and only on screens that accept it; otherwise DragonIntroTimer keeps its old
		// value.
		if (DragonIntroTimer == 0 && value != 0 && !GetCharacter().InTutorial && ScreenHandler.CurrentScreen != null && ScreenHandler.CurrentScreen.IsPossibleScreenForDragonIntro())
		{
			DragonIntroTimer = value;
			// The dragon has come: on the village it shows its intro, once per visit.
			bool showed = false;
			Instance.TryShowDragonIntro(ref showed);
		}
		// Going from a stored time back to 0 clears the timer without a callback and turns the
		// character's dragon state off.
		if (DragonIntroTimer != 0 && value == 0)
		{
			Instance.TimerServiceInstance.SetTimer(ETimer.dragon_timer, 0f, 0f, null);
			DragonIntroTimer = value;
			GetCharacter().SetDragonActive(false);
		}
	}

	internal static bool IsDragonTimerBelowThreshold()
	{
		// A timer that was set to 0 or has run out counts as below the threshold.
		float timerValue = Instance.TimerServiceInstance.GetRemainingTime(ETimer.dragon_timer);
		return timerValue < DragonTimerThresholdSeconds;
	}

	internal static bool IsFeatureAvailable()
	{
		return true;
	}

	internal static void ShowInfoDialog(string message, string title, string active_till, string m_TextureName, string desc)
	{
		// The dialog has one OK button, no result handler, and hides itself.
		WrapWndParams wrapWndParams = new WrapWndParams();
		string captionText;
		ArrayList arrayList = new ArrayList();
		arrayList.Add(EButton.Ok);
		wrapWndParams.Buttons = arrayList;
		wrapWndParams.ResultHandler = null;
		// desc is wrapped in an NGUI colour tag ("[...]" opens, "[-]" closes); blank lines
		// separate it from the message and the active_till text. The title goes into Message and
		// this text into Caption.
		captionText = "[feb7b5]" + desc + "[-]\n \n" + message + "\n \n" + active_till;
		wrapWndParams.Message = title;
		wrapWndParams.Caption = captionText;
		wrapWndParams.IconName = m_TextureName;
		wrapWndParams.sound = EDialogSound.ui_pop_up;
		wrapWndParams.AutoHide = true;
		wrapWndParams.TextScale = 1.2f;
		Dlg.ShowDialogWindowNGUI(wrapWndParams);
	}

	internal static string GetSavedUserMail()
	{
		return PlayerPrefs.GetString("user_mail", string.Empty);
	}

	public static string GetIngredientByKey(string key)
	{
		if (key != null)
		{
			// The table is built once; later calls reuse it.
			if (IngredientIndex == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(9);
				dictionary.Add("i_001", 0);
				dictionary.Add("i_002", 1);
				dictionary.Add("i_003", 2);
				dictionary.Add("i_004", 3);
				dictionary.Add("i_005", 4);
				dictionary.Add("i_006", 5);
				dictionary.Add("i_007", 6);
				dictionary.Add("i_008", 7);
				dictionary.Add("e_001", 8);
				IngredientIndex = dictionary;
			}
			int value;
			if (IngredientIndex.TryGetValue(key, out value))
			{
				switch (value)
				{
				case 0:
					return "alch_sl_fang";
				case 1:
					return "alch_sl_bat";
				case 2:
					return "alch_sl_tooth";
				case 3:
					return "alch_sl_cola";
				case 4:
					return "alch_sl_hair";
				case 5:
					return "alch_sl_glasses";
				case 6:
					return "alch_sl_tail";
				case 7:
					return "alch_sl_horn";
				case 8:
					return "i_essence";
				}
			}
		}
		// A null key, or one missing from the table, falls back to the first sprite name.
		return "alch_sl_fang";
	}

	internal static bool CanAffordItem(Item it, string ico_)
	{
		// Cost[0] is checked against gold first, then Cost[1] against experience, so at most one
		// dialog appears. Example: gold 50 and Cost[0] 60 give -10, which shows the fang dialog
		// and returns false without checking experience.
		if (Instance.Character.GetGold() - it.Cost[0] < 0)
		{
			ShowMissingFangDialog(it.TitleText, ico_);
			return false;
		}
		if (Instance.Character.GetExperience() - it.Cost[1] < 0)
		{
			ShowMissingBatDialog(it.TitleText, ico_);
			return false;
		}
		return true;
	}

	internal void AssignDragonHoliday()
	{
		if (holidays != null && holidays.Count > 0)
		{
			// The first holiday whose name contains "dragon", in any letter case, wins; with no
			// match activeDragon keeps its previous value.
			foreach (Holiday holiday in holidays)
			{
				if (holiday.Name.ToLower().Contains("dragon"))
				{
					activeDragon = holiday.holidayHandler;
					break;
				}
			}
		}
	}

	internal static void ShowMissingFangDialog(string _desc, string ico)
	{
		string item_name = "[feb7b5]" + _desc + "[-]";
		// The window ID is passed to GetWndParams and also set on the result; the item name goes
		// into Values under "item_name", wrapped in the same colour tag as ShowInfoDialog.
		WrapWndParams wrapWndParams = Dlg.GetWndParams(46, null);
		wrapWndParams.WindowId = 46;
		wrapWndParams.IconName = ico;
		wrapWndParams.Values = new Dictionary<string, object>();
		wrapWndParams.Values.Add("item_name", item_name);
		Dlg.ShowDialogWindowNGUI(wrapWndParams);
	}

	internal static void ShowMissingBatDialog(string _desc, string ico)
	{
		string item_name = "[feb7b5]" + _desc + "[-]";
		WrapWndParams wrapWndParams = Dlg.GetWndParams(47, null);
		wrapWndParams.IconName = ico;
		wrapWndParams.WindowId = 47;
		wrapWndParams.Values = new Dictionary<string, object>();
		wrapWndParams.Values.Add("item_name", item_name);
		Dlg.ShowDialogWindowNGUI(wrapWndParams);
	}

	internal static string GetSavedPassword()
	{
		// Returns what SaveHashedPassword stored: an MD5 hex string, not the typed text, or empty
		// if none was saved.
		string @string = PlayerPrefs.GetString("password", string.Empty);
		return @string;
	}

	internal static void ClearLoadedAssetKeys()
	{
		// LoadedAssetKeys is used as a set of names; every stored value is 0.
		LoadedAssetKeys.Clear();
	}

	internal static void RemoveLoadedAssetKey(string name)
	{
		// Removing a name that is not present leaves the dictionary unchanged.
		LoadedAssetKeys.Remove(name);
	}

	internal static void SetRunInBackground(bool backg)
	{
		Application.runInBackground = backg;
	}

	internal static void RegisterLoadedAssetKey(string name)
	{
		// Registering the same name again is ignored, so Add never throws for a duplicate.
		if (!LoadedAssetKeys.ContainsKey(name))
		{
			LoadedAssetKeys.Add(name, 0);
		}
	}

	private void OnDestroy()
	{
		// Stops only coroutines started on this behaviour.
		StopAllCoroutines();
	}

	internal static double GetServerTime()
	{
		DateTime dateTime = new DateTime(1970, 1, 1, 0, 0, 0, 0);
		// Local seconds since the epoch built above, taken from DateTime.Now (local, not UTC
		// time), plus the offset.
		TimeSpan timeSpan = DateTime.Now - dateTime;
		return timeSpan.TotalSeconds + ServerTimeOffset;
	}

	internal static void SetServerTimeOffset(double value)
	{
		DateTime dateTime = new DateTime(1970, 1, 1, 0, 0, 0, 0);
		TimeSpan timeSpan = DateTime.Now - dateTime;
		ServerTimeBase = value;
		// The local seconds are truncated to an int before subtracting. Example: server value 1000
		// at local 990.7 gives offset 10, so GetServerTime right away returns 1000.7.
		ServerTimeOffset = ServerTimeBase - (int)timeSpan.TotalSeconds;
	}

	internal static UIAtlas GetWindowsAtlas()
	{
		// With an Instance the atlas is loaded once and cached; without one every call loads it
		// again.
		if (Instance != null)
		{
			if (Instance.WindowsAtlasCache == null)
			{
				Instance.WindowsAtlasCache = ((GameObject)Resources.Load("GUIData/Atlas/WindowsAtlas", typeof(GameObject))).GetComponent<UIAtlas>();
			}
			return Instance.WindowsAtlasCache;
		}
		return ((GameObject)Resources.Load("GUIData/Atlas/WindowsAtlas", typeof(GameObject))).GetComponent<UIAtlas>();
	}

	internal static UIAtlas GetIconAtlas()
	{
		if (IconAtlas == null)
		{
			// Cached in a static field, so it stays loaded across scene instances.
			IconAtlas = ((GameObject)Resources.Load("GUIData/Atlas/GUIAtlasIco", typeof(GameObject))).GetComponent<UIAtlas>();
		}
		return IconAtlas;
	}

	internal static UIFont GetFontComponent()
	{
		// Checks Instance, but the component is read from WorldRootTransform.
		if (Instance == null)
		{
			return null;
		}
		return WorldRootTransform.GetComponent<UIFont>();
	}

	internal static GameObject GetUiRootObject()
	{
		if (Instance == null)
		{
			return null;
		}
		return Instance.m_UIRoot;
	}

	internal static CharacterInfo UserFortuneInfo()
	{
		// Same result as GetCharacter, null when there is no Instance.
		return GetCharacter();
	}

	internal static CharacterInfo GetCharacter()
	{
		if (Instance != null)
		{
			return Instance.Character;
		}
		return null;
	}

	internal static void SendHudState(HudMode state)
	{
		if (GetHudHandler() != null)
		{
			GetHudHandler().SetHudState(state);
		}
	}

	internal static HudHandler GetHudHandler()
	{
		if (Instance != null)
		{
			if (Instance.HudHandler == null)
			{
				// When no object has that name, the field stays null and the next call searches
				// again.
				GameObject gameObject = GameObject.Find(ScreenOptions.GetHudObjectName());
				if (gameObject != null)
				{
					Instance.HudHandler = gameObject.GetComponent<HudHandler>();
				}
			}
			return Instance.HudHandler;
		}
		return null;
	}

	internal static int GetHudValue()
	{
		return HudValue;
	}

	internal static void SetHudValue(int value)
	{
		// Only a changed value is stored and pushed to the HUD.
		if (HudValue != value)
		{
			HudValue = value;
			if (Instance != null && Instance.HudHandler != null)
			{
				Instance.HudHandler.SetOnline(HudValue);
			}
		}
	}

	internal static EScaleScreenType GetScaleMode()
	{
		if (Instance == null)
		{
			return EScaleScreenType.none;
		}
		if (Instance.ScaleSettings == null)
		{
			return EScaleScreenType.none;
		}
		return Instance.ScaleSettings.ScaleMode;
	}

	internal static float GetScaleFactor()
	{
		// Without an instance or scale settings the scale is 1, so callers that multiply by it get
		// unscaled sizes.
		if (Instance == null || Instance.ScaleSettings == null)
		{
			return 1f;
		}
		return Instance.ScaleSettings.ScaleValue;
	}

	internal string GetPendingText()
	{
		return PendingText;
	}

	internal void SetPendingText(string value)
	{
		PendingText = value;
	}

	internal bool HasCharacterName()
	{
		// True when Mail is anything but empty, so a null Mail also counts as set.
		return Character.Mail != string.Empty;
	}

	internal static void SaveHashedPassword(string pass)
	{
		// The password is stored as a 32-character lowercase MD5 hex string and flushed to disk at
		// once.
		string value = ComputeMd5Hash(pass);
		PlayerPrefs.SetString("password", value);
		PlayerPrefs.Save();
	}

	internal static bool CheckCoinsAndWarn()
	{
		// Level 3 or higher passes; below that dialog 218 is shown and false is returned.
		if (GetCharacter().GetLevel() >= 3)
		{
			return true;
		}
		Dlg.ShowDialogWindowNGUI(218);
		return false;
	}

	internal static void SaveUserMail(string mail)
	{
		PlayerPrefs.SetString("user_mail", mail);
		PlayerPrefs.Save();
	}

	internal void SetColliderTrigger(bool set)
	{
		// The argument is inverted: passing true makes the collider solid (not a trigger).
		WorldCollider.isTrigger = !set;
	}

	internal static void RedirectToUrl(string str)
	{
		// Calls a JavaScript function named "redirect" on the hosting web page with the string as
		// its only argument.
		Application.ExternalCall("redirect", new object[1] { str });
	}

	internal static int GetScreenDirection(EScreenID id)
	{
		// Each screen falls into one of three groups, 1, 0 or -1; any screen not listed returns 0.
		switch (id)
		{
		case EScreenID.cave:
		case EScreenID.forge_village:
		case EScreenID.shrooms:
		case EScreenID.tasks:
			return 1;
		case EScreenID.arena:
		case EScreenID.bartender:
		case EScreenID.cage:
		case EScreenID.chat:
		case EScreenID.details:
		case EScreenID.golden_mine:
		case EScreenID.guard:
		case EScreenID.guarding:
		case EScreenID.inf_board:
		case EScreenID.mansion:
		case EScreenID.tavern:
		case EScreenID.tower:
		case EScreenID.treasury:
		default:
			return 0;
		case EScreenID.guild:
		case EScreenID.landscape:
		case EScreenID.market:
		case EScreenID.merchant:
		case EScreenID.road:
		case EScreenID.stable:
		case EScreenID.village:
		case EScreenID.wall:
			return -1;
		}
	}

	internal void CallScreenMethod(GameObject go, string func_name)
	{
		ScreenBase screenBase = GetCurrentScreenBase();
		if (screenBase != null)
		{
			// GetMethod finds only public methods by name; the target must take two parameters,
			// since it is called with the object and null.
			System.Reflection.MethodInfo method = screenBase.GetType().GetMethod(func_name);
			if (method != null)
			{
				method.Invoke(screenBase, new object[2] { go, null });
			}
		}
	}

	internal static string ComputeMd5Hash(string data)
	{
		// Hashes the UTF-8 bytes and writes each byte as two lowercase hex digits, so the result
		// is always 32 characters.
		MD5 mD = MD5.Create();
		byte[] bytes = Encoding.UTF8.GetBytes(data);
		byte[] array = mD.ComputeHash(bytes);
		StringBuilder stringBuilder = new StringBuilder();
		for (int i = 0; i < array.Length; i++)
		{
			stringBuilder.Append(array[i].ToString("x2"));
		}
		return stringBuilder.ToString();
	}

	internal static string ComputeFileMd5(string full_file_name)
	{
		MD5 mD = MD5.Create();
		// FileMode.Open requires the file to exist; the stream is disposed when the block ends.
		using (FileStream fileStream = new FileStream(full_file_name, FileMode.Open))
		{
			StreamReader streamReader = new StreamReader(fileStream);
			// The file is read as text and re-encoded as UTF-8, so the hash covers that text, not
			// the raw file bytes.
			string s = streamReader.ReadToEnd();
			byte[] bytes = Encoding.UTF8.GetBytes(s);
			byte[] array = mD.ComputeHash(bytes);
			StringBuilder stringBuilder = new StringBuilder();
			for (int i = 0; i < array.Length; i++)
			{
				stringBuilder.Append(array[i].ToString("x2"));
			}
			return stringBuilder.ToString();
		}
	}

	internal static Texture2D GetPlaceholderTexture()
	{
		// Created on first use, then the cached texture is returned.
		if (CachedPlaceholderTexture == null)
		{
			return CreatePlaceholderTexture();
		}
		return CachedPlaceholderTexture;
	}

	private static Texture2D CreatePlaceholderTexture()
	{
		CachedPlaceholderTexture = null;
		// A 1x1 RGBA32 texture without mipmaps with one fully transparent pixel; Apply uploads it
		// so it can be drawn.
		CachedPlaceholderTexture = new Texture2D(1, 1, TextureFormat.RGBA32, false);
		CachedPlaceholderTexture.SetPixel(0, 0, new Color(0f, 0f, 0f, 0f));
		CachedPlaceholderTexture.Apply();
		CachedPlaceholderTexture.name = string.Empty;
		return CachedPlaceholderTexture;
	}

	internal static void ToggleTransition(bool bShow)
	{
		if (bShow)
		{
			// Showing activates the object, sends OnStart(true) and enables its collider; hiding
			// only sends OnStart(false) and leaves the active state and the collider to the
			// receiver.
			Instance.m_Transition.gameObject.active = true;
			Instance.m_Transition.gameObject.SendMessage("OnStart", true);
			Instance.m_Transition.gameObject.collider.enabled = true;
		}
		else
		{
			Instance.m_Transition.gameObject.SendMessage("OnStart", false);
		}
	}

	internal static bool IsValidEmail(string email)
	{
		// The local part allows letters, digits, dot, hyphen and underscore; one domain label
		// follows the @, then one or more parts of a dot and two to four letters or digits. A
		// final part of six letters fails.
		return new Regex("^([a-zA-Z0-9\\.\\-_]+)@([a-zA-Z0-9\\-_]+)((\\.([a-zA-Z0-9]){2,4})+)$", RegexOptions.IgnoreCase).IsMatch(email);
	}

	internal static void ShowUpdateWnd(string url, ServerErrorCode err)
	{
		string empty = string.Empty;
		string empty2 = string.Empty;
		// Only these two error codes choose localized texts; any other code keeps both strings
		// empty and uses the English defaults below.
		if (err == ServerErrorCode.AUTHORIZATION_WRONG_CLIENT_VERSION_FOR_CLONE)
		{
			empty = Locale.GetText(1999);
			empty2 = Locale.GetText(2000);
		}
		if (err == ServerErrorCode.AUTHORIZATION_WRONG_CLIENT_VERSION)
		{
			empty = Locale.GetText(678);
			empty2 = Locale.GetText(677);
		}
		// Turns off further update checks once the window has been shown.
		Instance.IsUpdateCheckEnabled = false;
		WrapWndParams wrapWndParams = new WrapWndParams();
		wrapWndParams.Message = ((empty == string.Empty) ? "New version available" : empty);
		wrapWndParams.sound = EDialogSound.ui_message;
		wrapWndParams.Caption = ((empty2 == string.Empty) ? "There is a new version of the game available. Please download and install the new version. It's free." : empty2);
		WrapWndParams wrapWndParams2 = wrapWndParams;
		ArrayList arrayList = new ArrayList();
		arrayList.Add(EButton.Download);
		wrapWndParams2.Buttons = arrayList;
		wrapWndParams.IconName = "ib_notice";
		// The handler reads UpdateUrl only when the button is pressed, so setting it after the
		// dialog is shown is enough.
		wrapWndParams.ResultHandler = new ButtonResultHandler(OpenDownloadAndQuit);
		Dlg.ShowDialogWindowNGUI(wrapWndParams);
		UpdateUrl = url;
	}

	internal static bool OpenDownloadAndQuit(object sender, EButton btn)
	{
		Application.OpenURL(UpdateUrl);
		Application.Quit();
		// ExitGUI throws an exception that ends the current GUI event, so the return below is not
		// reached.
		GUIUtility.ExitGUI();
		return true;
	}

	internal static bool IsTutorialStepInRange()
	{
		// The step is shifted down by one before the checks. Example: step 3 gives 2, inside 0..3,
		// so true; step 5 gives 4, which is false.
		int num = (int)Progression.GetStep() - 1;
		if (UseDebugLog)
		{
			Debug.Log("--------------------- step=  " + num);
		}
		if (num > -1 && num < 4)
		{
			return true;
		}
		if (num == -2)
		{
			return true;
		}
		// Besides 0..3, -2 and -1, only these shifted steps (steps 13, 22, 23 and 27) return true.
		if (num == 12 || num == 21 || num == 22 || num == 26)
		{
			return true;
		}
		if (num == -1)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Loads the texts of the language saved in the "Locale" pref (or the default one) before the
	/// first views are created; StartupScreen.InitLocale settles the language later.
	/// </summary>
	private void LocaleInit()
	{
		// Reads the saved int; without a saved value the current Locale.m_Locale is kept.
		Locale.m_Locale = PlayerPrefs.GetInt("Locale", Locale.m_Locale);
	}

	internal static ScreenManager GetScreenManager()
	{
		// Created on first request and shared by every caller afterwards.
		if (Screens == null)
		{
			Screens = new ScreenManager();
		}
		return Screens;
	}

	/// <summary>
	/// The store the game was installed from, as the Android plugin reports it; empty without the
	/// plugin.
	/// </summary>
	internal static string GetMarket()
	{
		string rlt = null;
		// CloneManager stays null unless set elsewhere, so without it this returns empty.
		if (CloneManager != null)
		{
			rlt = CloneManager.CallStatic<string>("GetMarket");
		}
		// A null answer from the plugin also becomes an empty string.
		return rlt ?? string.Empty;
	}
}
