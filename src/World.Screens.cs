/*
 * Screen navigation and app lifecycle for the World singleton. AssignScreen filters or redirects a
 * requested screen id, pushes the caller's ScreenState onto screenStack, destroys the current
 * screen, builds the new one through ScreenBase.GetScreenByID, runs Init, ReloadHolder and
 * PostInit, and raises ScreenReady. GoBackScreen pops that stack to reopen an earlier screen, and
 * falls back to ScreenRedirects when the stack is empty. Both hold the "AssignScreen" key in
 * LoadedAssetKeys while they work, and Update enables WorldCollider only while some key is held.
 * Awake sets Instance and reads saved preferences, and Start builds the managers, registers
 * redirects, opens the init screen and starts a one-second timer that ticks TimerServiceInstance.
 * Each frame, Update routes the Escape key through HandleBackButton and CanHandleBack.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Timers;
using UnityEngine;

public partial class World : MonoBehaviour
{
	/// <summary>
	/// Shortest overload; it forwards with useDialoglst true and destroyPrev false, so reassigning
	/// the screen that is already open leaves it in place.
	/// </summary>
	internal static void AssignScreen(EScreenID id, ScreenState dt, object tag)
	{
		AssignScreen(id, dt, tag, true);
	}

	internal static void AssignScreen(EScreenID id, ScreenState dt, object tag, bool useDialoglst)
	{
		AssignScreen(id, dt, tag, useDialoglst, false);
	}

	/// <summary>
	/// With no character loaded, every screen is allowed; otherwise the character decides.
	/// </summary>
	private static bool IsScreenAllowed(EScreenID id)
	{
		if (GetCharacter() == null)
			return true;
		return GetCharacter().CanOpenScreen(id);
	}

	/// <summary>
	/// Handler passed to the dragon dialog; it accepts a click on any button.
	/// </summary>
	internal static bool AllowButtonClick(object sender, EButton bt)
	{
		return true;
	}

	/// <summary>
	/// Full navigation path. Dialog-only ids and vetoed ids return before any state changes.
	/// Everything after the Instance check runs in order: push the state, record the outgoing
	/// screen, destroy it, create the new one, persist it, initialise it and notify.
	/// </summary>
	internal static void AssignScreen(EScreenID id, ScreenState dt, object tag, bool useDialoglst, bool destroyPrev)
	{
		if (UseDebugLog)
			Debug.Log("--------------------AssignCurrScreen = " + id);
		if (id == EScreenID.invalid)
			return;

		// Intro and hero creation are skipped once a non-temporary character exists, so they
		// redirect to the village.
		if (id == EScreenID.intro || 
		    id == EScreenID.craft_hero)
		{
			if (GetCharacter() != null && !GetCharacter().IsTemp)
				id = EScreenID.village;
		}

		// Outside the test environment, forge_village only shows a dialog and the current screen
		// stays.
		if (id == EScreenID.forge_village && !IsTestEnvironment)
		{
			Dlg.ShowDialogWindowNGUI(DialogID.forge_village);
			return;
		}

		// The dragon screen needs the feature to be available and the minimum health; without
		// health a dialog is shown instead.
		if (id == EScreenID.game_dragon)
		{
			if (!IsFeatureAvailable())
				return;

			if (!DragonMapHandler.HasMinimumHealth())
			{
				Dlg.ShowDialogWindowNGUI(DialogID.dragon_unavailable, new ButtonResultHandler(AllowButtonClick));
				return;
			}
		}

		// The guild id always shows a dialog and never opens a screen.
		if (id == EScreenID.guild)
		{
			Dlg.ShowDialogWindowNGUI(DialogID.guild_in_progress);
			return;
		}

		// Disallowed ids are redirected: golden_mine to mansion, any other to village. The
		// redirect target is not checked again.
		if (!IsScreenAllowed(id))
		{
			if (id == EScreenID.golden_mine)
				id = EScreenID.mansion;
			else
				id = EScreenID.village;
		}

		// Registers the lock key before touching screens; while LoadedAssetKeys holds any key,
		// Update lets WorldCollider follow IsInputEnabled.
		RegisterLoadedAssetKey("AssignScreen");
		if (Instance == null)
			return;

		Instance.SetExitRequested(false);
		// DefaultScreen captures the outgoing screen id. It is used below for the spinner, the
		// debriefing check and as the fallback when the new id yields no screen.
		DefaultScreen = GetCurrentScreen();
		RequestedScreen = DefaultScreen;

		if (DefaultScreen != EScreenID.invalid)
			Instance.m_SpinnerHandler.SetState(DefaultScreen.ToString(), false);

		// The pushed state is what GoBackScreen later pops and reopens. Leaving battle_debriefing
		// pushes nothing, so Back cannot return through it.
		if (dt != null && DefaultScreen != EScreenID.battle_debriefing)
			Instance.screenStack.Push(dt);

		if (DefaultScreen != EScreenID.invalid)
		{
			// Leaving the mansion or village records the scene panel's current point in the
			// SceneHandler's panelHandler.
			if ((DefaultScreen == EScreenID.mansion || DefaultScreen == EScreenID.village) && UiAnchorObject != null)
			{
				SceneHandler cs = UiAnchorObject.GetComponent<SceneHandler>();
				if (cs != null)
				{
					PointData sdi = new PointData();
					sdi.point = cs.ScenePanel.CurrentScreen;
					cs.panelHandler = sdi;
				}
			}
		}

		// CurrentScreen2 takes the new id before the old screen is destroyed.
		CurrentScreen2 = id;

		if (ScreenHandler.CurrentScreen != null)
		{
			// If the same id is already open and destroyPrev is false, the screen is kept, Init is
			// not rerun, and only the lock is released. Any state pushed above stays on the stack.
			if (ScreenHandler.CurrentScreen.ScreenID != id || destroyPrev)
			{
				ScreenHandler.CurrentScreen.Destroy();
				ScreenHandler.CurrentScreen = null;
			}
			else {
				RemoveLoadedAssetKey("AssignScreen");
				return;
			}
		}

		ScreenHandler.CurrentScreen = ScreenBase.GetScreenByID(id);
		
		// These four ids neither send a blank packet nor overwrite the saved LastScreen.
		if (id != EScreenID.init && id != EScreenID.invalid && id != EScreenID.craft_hero && id != EScreenID.battle_debriefing)
		{
			if (ScreenHandler.CurrentScreen != null && ScreenHandler.CurrentScreen.IsSendBlank())
			{
				Packet p = new BlankPacket();
				ServerHandler.QueuePacket(p);
			}
			
			if (ScreenHandler.CurrentScreen != null && ScreenHandler.CurrentScreen.CanSetScreen())
			{
				// LastScreen holds the enum's integer value.
				PlayerPrefs.SetInt("LastScreen", (int)ScreenHandler.CurrentScreen.ScreenID);
				PlayerPrefs.Save();
			}	
		}

		// If no screen exists for the new id, the outgoing screen is rebuilt instead.
		if (ScreenHandler.CurrentScreen == null)
			ScreenHandler.CurrentScreen = ScreenBase.GetScreenByID(DefaultScreen);		

		if (ScreenHandler.CurrentScreen.IsUseTransition)
			ToggleTransition(true);

		// Initialisation order: Init receives the caller's tag, then ReloadHolder, then PostInit.
		ScreenHandler.CurrentScreen.Init(tag);
		ScreenHandler.CurrentScreen.ReloadHolder();
		ScreenHandler.CurrentScreen.PostInit();

		// Entering the village starts the UnloadUnUsed coroutine by name.
		if (ScreenHandler.CurrentScreen.ScreenID == EScreenID.village)
			Instance.StartCoroutine("UnloadUnUsed");

		if (ScreenReady != null)
			ScreenReady(ScreenHandler.CurrentScreen, null);

		RemoveLoadedAssetKey("AssignScreen");
	}

	/// <summary>
	/// Convenience overload with no state and no tag.
	/// </summary>
	internal static void AssignScreen(EScreenID curr, bool useDialoglst)
	{
		AssignScreen(curr, null, null, useDialoglst);
	}

	internal static void AssignScreenSimple(EScreenID curr)
	{
		AssignScreen(curr, null, null, true);
	}

	/// <summary>
	/// Stack.Pop throws InvalidOperationException when the stack is empty.
	/// </summary>
	internal static void PopScreen()
	{
		Instance.screenStack.Pop();
	}

	/// <summary>
	/// Peek also throws on an empty stack, so callers need at least one entry.
	/// </summary>
	internal static void PopScreenIfTop(EScreenID id)
	{
		if (Instance.screenStack.Peek().screenId == id)
			Instance.screenStack.Pop();
	}

	/// <summary>
	/// Returns invalid when there is no Instance or the stack is empty.
	/// </summary>
	internal static EScreenID GetTopScreenId()
	{
		if (Instance != null && Instance.screenStack.Count > 0)
		{
			EScreenID id = Instance.screenStack.Peek().screenId;
			return id;
		}
		return EScreenID.invalid;
	}
	
	internal static void GoBackScreen()
	{
		// Every return below that follows the lock releases the same key.
		RegisterLoadedAssetKey("AssignScreen");
		
		// Clears the IMGUI hot control so no control keeps capturing input across the switch.
		GUIUtility.hotControl = 0;
		// A non-empty stack reopens the popped state; an empty stack follows ScreenRedirects from
		// the current screen.
		if (Instance.screenStack.Count != 0)
		{
			RequestedScreen = GetCurrentScreen();
			
			ScreenState dt = Instance.screenStack.Pop();
			// Invalid or init entries are consumed and dropped without changing screens.
			if ((dt.screenId == EScreenID.invalid)
				|| (dt.screenId == EScreenID.init))
			{
				RemoveLoadedAssetKey("AssignScreen");
				return;			
			}

			// Map sub-screens (road, stable, wall, tower, golden_mine) reopen as the mansion, but
			// the popped state payload is still passed to Init.
			if (dt.screenId == EScreenID.road || dt.screenId == EScreenID.stable || dt.screenId == EScreenID.wall || dt.screenId == EScreenID.tower || dt.screenId == EScreenID.golden_mine)
				dt.screenId = EScreenID.mansion;
			CurrentScreen2 = dt.screenId;
			// A popped craft_hero entry updates CurrentScreen2 but leaves the current screen
			// object in place.
			if (CurrentScreen2 == EScreenID.craft_hero)
			{
				Debug.Log("------------------>>>>>>>>>>>>>>>>>>>> ");
				RemoveLoadedAssetKey("AssignScreen");
				return;
			}
			
			// The outgoing screen's spinner state is cleared before the screen is destroyed.
			if (ScreenHandler.CurrentScreen != null)
			{
				if (ScreenHandler.CurrentScreen.ScreenID != EScreenID.invalid)
					Instance.m_SpinnerHandler.SetState(ScreenHandler.CurrentScreen.ScreenID.ToString(), false);
				
				ScreenHandler.CurrentScreen.Destroy();
				ScreenHandler.CurrentScreen = null;
			}
			
			ScreenHandler.CurrentScreen = ScreenBase.GetScreenByID(dt.screenId);
			if (ScreenHandler.CurrentScreen != null && ScreenHandler.CurrentScreen.IsSendBlank())
			{
				Packet p = new BlankPacket();
				ServerHandler.QueuePacket(p);
			}
			
			if (ScreenHandler.CurrentScreen != null && ScreenHandler.CurrentScreen.CanSetScreen())
			{
				PlayerPrefs.SetInt("LastScreen", (int)ScreenHandler.CurrentScreen.ScreenID);
				PlayerPrefs.Save();
			}
			
			// When no screen exists for the popped id, the application quits.
			if (ScreenHandler.CurrentScreen == null)
			{		
				RemoveLoadedAssetKey("AssignScreen");
				Application.Quit();
				
				return;
			}
			
			if (ScreenHandler.CurrentScreen.IsUseTransition)
				ToggleTransition(true);
			
			// The popped state's payload is the Init argument here, in place of AssignScreen's
			// tag.
			ScreenHandler.CurrentScreen.Init(dt.state);
			ScreenHandler.CurrentScreen.ReloadHolder();
			ScreenHandler.CurrentScreen.PostInit();
			
			if (ScreenHandler.CurrentScreen.ScreenID == EScreenID.village)
				Instance.StartCoroutine("UnloadUnUsed");
			
			if (ScreenReady != null)
				ScreenReady(ScreenHandler.CurrentScreen, null);
		}
		else
		{
			// The Dictionary indexer throws KeyNotFoundException if the current screen has no
			// redirect entry.
			if (ScreenHandler.CurrentScreen != null)
				AssignScreenSimple(Instance.ScreenRedirects[ScreenHandler.CurrentScreen.ScreenID]);
		}
		
		RemoveLoadedAssetKey("AssignScreen");
	}
	
	/// <summary>
	/// True for six map-style ids: village, mansion, stable, road, wall and landscape.
	/// </summary>
	private static bool IsMapScreen()
	{
		switch (ScreenHandler.CurrentScreen.ScreenID)
		{
		case EScreenID.village:
			return true;
		case EScreenID.mansion:
			return true;
			
		case EScreenID.stable:
			return true;
			
		case EScreenID.road:
			return true;
			
		case EScreenID.wall:
			return true;
			
		case EScreenID.landscape:
			return true;

		default:
			return false;
		}
	}

	/// <summary>
	/// Writes the array length, then one line per object with its name, type and instance id.
	/// </summary>
	void DumpObjects(StreamWriter sw, UnityEngine.Object[] arr) {
		sw.WriteLine("arr.Length = " + arr.Length);
		for (int i=0; i<arr.Length; ++i)
			sw.WriteLine("NAME:   " + arr[i].name + " tp = " + arr[i].GetType().ToString() + "  InstanceID = " + arr[i].GetInstanceID());
	}

	/// <summary>
	/// Creates or truncates a file at a fixed path and writes one separator line to it.
	/// </summary>
	void WriteStatFile() {
		FileStream fs = new FileStream("e:/stat.txt", FileMode.Create);
		StreamWriter sw = new StreamWriter(fs);
		sw.WriteLine("*********************************************************************|||||||||||||||||||||||||||||||||||||*******************************************");
		sw.Flush();
		sw.Close();
		fs.Close();
	}
	
	/// <summary>
	/// SendMessage calls ShowMessage on the tooltip GameObject's components with the text for this
	/// timer pair.
	/// </summary>
	internal static void ShowTimerTooltip(ETimer timer_from, ETimer timer_to)
	{
		Instance.Tooltip.gameObject.SetActiveRecursively(true);
		Instance.Tooltip.SendMessage("ShowMessage", GetTimerMessage(timer_from, timer_to));
	}

	/// <summary>
	/// Shows the localized text for localId in the same tooltip.
	/// </summary>
	internal static void ShowLocalizedTooltip(int localId, ETimer tmr)
	{
		Instance.Tooltip.gameObject.SetActiveRecursively(true);
		Instance.Tooltip.SendMessage("ShowMessage", Locale.GetText(localId));
	}

	/// <summary>
	/// Event-handler signature; it only sets IsSessionValid to false.
	/// </summary>
	internal static void ClearTransitionFlag(object sender, EventArgs e)
	{
		IsSessionValid = false;
	}
	
	/// <summary>
	/// Picks text for moving from one timer to another. For example, guard_timer to quest_timer
	/// gives text 888. Fight and dragon targets share the same text, and any unlisted pair returns
	/// an empty string.
	/// </summary>
	private static string GetTimerMessage(ETimer timer_from, ETimer timer_to)
	{
		switch(timer_from)
		{
		case (ETimer.guard_timer):
			switch(timer_to)
			{
			case ETimer.shrooms_cave_timer:
				return Locale.GetText(886);
			case ETimer.quest_timer:
				return Locale.GetText(888);
			case ETimer.fight_timer:
				return Locale.GetText(881);
			case ETimer.dragon_timer:
				return Locale.GetText(881);
			}
			break;
		case (ETimer.shrooms_cave_timer):
			switch(timer_to)
			{
			case ETimer.guard_timer:
				return Locale.GetText(884);
			case ETimer.quest_timer:
				return Locale.GetText(889);
			case ETimer.fight_timer:
				return Locale.GetText(882);
			case ETimer.dragon_timer:
				return Locale.GetText(882);
			}
			break;
		case (ETimer.quest_timer):
			switch(timer_to)
			{
			case ETimer.shrooms_cave_timer:
				return Locale.GetText(887);
			case ETimer.guard_timer:
				return Locale.GetText(885);
			case ETimer.fight_timer:
				return Locale.GetText(883);
			case ETimer.dragon_timer:
				return Locale.GetText(883);
			}
			break;
		}
		
		return string.Empty;
	}
	
	/// <summary>
	/// Dictionary.Add throws ArgumentException on a repeated m_ScreenCurr, so this must run once;
	/// Start calls it.
	/// </summary>
	private void RegisterScreenReturns()
	{
		for (int i = 0; i < m_ScreenCurrLastPair.Length; ++i)
			ScreenRedirects.Add(m_ScreenCurrLastPair[i].m_ScreenCurr, m_ScreenCurrLastPair[i].m_ScreenLast);
	}

	public static float GetScaleScreen(bool isWidth)
	{
		return Instance.ScaleSettings.GetScaleScreen(isWidth);
	}
	
	/// <summary>
	/// Reads saved flags before the singleton exists. UseDebugLog is first taken from "dbgmode" and
	/// then replaced by m_UseDebugLog, so only the password-change log below uses the saved value.
	/// </summary>
	void Awake() 
	{
		NotificationPlugin.ResetPluginStartWithInit();
		
		CloneManager = new AndroidJavaClass("net.jalrizo.angryheroes.plugin.GameActivity");

		UseDebugLog = PlayerPrefs.GetInt("dbgmode", 0) == 1;		
		SetIsPassChanged(PlayerPrefs.GetInt("PassChanged", 0) == 0 ? false : true);
		SetIsPassChangeSkipped(PlayerPrefs.GetInt("SkipPassChanged", 0) == 0 ? false : true);
		if (UseDebugLog)
			Debug.LogError("PASS CHANGED ---------------------  " + GetIsPassChanged() + " SKIP CHANGE PASS -------------------" + GetIsPassChangeSkipped());
		IsPaused = PlayerPrefs.GetInt("checkon", 0) == 1;

		// The first holiday whose start is before now and whose finish is after now becomes
		// active. ParseExact throws FormatException on a date that does not match MM.dd.yyyy.
		if (holidays != null && holidays.Count > 0)
		{
			foreach (Holiday h in holidays)
			{
				DateTime ds = DateTime.ParseExact(h.DateStartStr, "MM.dd.yyyy", null);
				DateTime df = DateTime.ParseExact(h.DateFinishStr, "MM.dd.yyyy", null);
				if (ds < DateTime.Now && df > DateTime.Now)
				{
					activeHoliday = h.holidayHandler;
					break;
				}
			}
		}

		WorldRootTransform = m_HeroFont;
		m_Transition.gameObject.SetActiveRecursively(true);

		// LoadedAssetKeys must exist before Update reads it and before Start releases "TEST_LOCK".
		LoadedAssetKeys = new Dictionary<string, int>();
		WorldCollider = gameObject.GetComponent<BoxCollider>();

		WorldCollider.isTrigger = true;
		Input.multiTouchEnabled = false;
		
		UsePathList = m_UsePathList;
		UseDebugLog = m_UseDebugLog;

		// UsePathList always ends up false, whatever m_UsePathList holds.
		UsePathList = false;
		Screen.sleepTimeout = (int)SleepTimeout.NeverSleep;

		LoadBuildingData();
		
		m_UsePause = IsScreenDirty = true;
		Camera.main.orthographic = true;

		// Until this point, AssignScreen returns early because Instance is null.
		Instance = this;
		
		BuildingControllers = new Dictionary<EKind, ScreenRequest>();
		
		BaseWindowRect = new Rect(0, 0, Screen.width, Screen.height);
		ScaleSettings = new ScreenScaler();
		ScaleSettings.Init();
		
		// On the smallest screen type, labels get a font delta of 2 and the hero font loses its
		// horizontal spacing.
		if (ScreenScaler.GetScreenType() == EScreenTypes.screen400x240)
		{
			UILabel.DeltaScaleFont = 2;
			if (m_HeroFont != null)
				m_HeroFont.GetComponent<UIFont>().horizontalSpacing = 0;
		}
		
		if (UseDebugLog)
			Debug.LogWarning(" ################ ScreenCoeff = " + GetScaleFactor()  +"  y = " + ScaleCoeff.y + "  x = " + ScaleCoeff.x + " " + BaseWindowRect);

		ClearLoadedAssetKeys();
	
		LocaleInit();

		// Start calls GetHudHandler().SetHudState, so the HUD must exist after Awake.
		if (GetHudHandler() == null)
			CreateDialog("GUIInterface/GUIHud", ScreenOptions.CreateDefault(), false);
	}
	
	/// <summary>
	/// Allows only the two landscape orientations, for both the screen and the on-screen keyboard.
	/// </summary>
	private void SetAutorotation()
	{
		TouchScreenKeyboard.autorotateToPortrait = false;
		TouchScreenKeyboard.autorotateToPortraitUpsideDown = false;
		TouchScreenKeyboard.autorotateToLandscapeLeft = true;
		TouchScreenKeyboard.autorotateToLandscapeRight = true;
		Screen.autorotateToLandscapeLeft = true;
		Screen.autorotateToLandscapeRight = true;
		Screen.autorotateToPortrait = false;
		Screen.autorotateToPortraitUpsideDown = false;
	}

	/// <summary>
	/// Other device orientations, such as face-up, are recorded but leave Screen.orientation
	/// unchanged. Update calls this again only when the device orientation changes.
	/// </summary>
	private void UpdateOrientation()
	{
		DeviceOrientation = UnityEngine.Input.deviceOrientation;
		
		if (DeviceOrientation == UnityEngine.DeviceOrientation.LandscapeLeft)
		{
			Screen.orientation = ScreenOrientation.LandscapeLeft;
		}
		else if (DeviceOrientation == UnityEngine.DeviceOrientation.LandscapeRight)
		{
			Screen.orientation = ScreenOrientation.LandscapeRight;
		}
	}
	
	void Start() 
	{
		// A 2x2 white texture without mipmaps, applied to the placeholder material.
		PlaceholderTexture = new Texture2D(2, 2, TextureFormat.RGBA32, false);

		Color[] colors = {Color.white,     Color.white,
						 Color.white,      Color.white};
		
		PlaceholderTexture.SetPixels(colors);
		PlaceholderTexture.Apply();

		PlaceholderMaterial = ResourceHandler.LoadMaterial();
		PlaceholderMaterial.mainTexture = PlaceholderTexture;
		
		if (!Directory.Exists(ResourcesProc.GetCachedDirectory()))
			Directory.CreateDirectory(ResourcesProc.GetCachedDirectory());
		
		UiRoot = m_UIRoot.GetComponent<UIRoot>();
		// Releases the "TEST_LOCK" key from LoadedAssetKeys.
		RemoveLoadedAssetKey("TEST_LOCK");
		
		SetAutorotation();
		UpdateOrientation();
		LoadAudioSettings();
		
		ScreenHandler.CurrentScreenId = EScreenID.init;
		Camera.main.gameObject.AddComponent<AnimationEventController>();
		m_Facebook = gameObject.AddComponent<FacebookController>();
		
		Connection = new FpsOverlay();
		Connection.Start();
		
		// Caps rendering at 30 frames per second.
		Application.targetFrameRate =  30;
		ResourceHandler.forceAssetBundle = true;
		
		TimerServiceInstance = new TimerManager();
		
		Character = new CharacterInfo(TargetKind.self);
		
		// Fills ScreenRedirects, which GoBackScreen and HandleBackButton read.
		RegisterScreenReturns();
		if (UseDebugLog)
			Debug.LogError("World Start");

		AudioSourceFx2 = gameObject.AddComponent<AudioSource>();
		AudioSourceFx2.priority = 126;
		
		// Opens the init screen before the timer and config request start.
		GoToScreenWithData(EScreenID.init, new ScreenState(EScreenID.init));
		// System.Timers.Timer raises Elapsed on a thread-pool thread, so OnServerTick runs off
		// Unity's main thread once per second.
		DragonTimer = new System.Timers.Timer(1000);
		DragonTimer.Elapsed += new System.Timers.ElapsedEventHandler(OnServerTick);
		DragonTimer.Start();
		
		IsRefreshing = true;
		GetHudHandler().SetHudState(HudMode.hide);
		// Requests config from the server; OnTowerCostsRequested handles the reply.
		ServerHandler.QueuePacketWithCallback(new ConfigPacket(), new EventHandler(OnTowerCostsRequested));
	}

	/// <summary>
	/// GetFloat returns 0 for a missing key. Once "isEnableTooltips" exists, tooltips stay on for a
	/// stored 0 or 1, while music and SFX need exactly 1. On first run, the defaults are volume 100
	/// with everything enabled.
	/// </summary>
	void LoadAudioSettings()
	{
		float val = PlayerPrefs.GetFloat("MusicVolume");
		SetMusicVolume(val);
		float fx_val = PlayerPrefs.GetFloat("FXVolume");
		SetFxVolume(fx_val);


		if (PlayerPrefs.HasKey("isEnableTooltips")) 
		{
			int message = PlayerPrefs.GetInt("isEnableTooltips");
			SetTooltipsEnabled (message == 1 || message == 0 ? true : false);
			
			message = PlayerPrefs.GetInt("isEnableMusic");
			SetMusicEnabled(message == 1 ? true : false);
			
			message = PlayerPrefs.GetInt("isEnableSFX");
			SetSfxEnabled(message == 1 ? true : false);

		} else {
			SetTooltipsEnabled (true);
			SetFxVolume (100);
			
			SetMusicVolume(100);
			SetMusicEnabled(true);
			
			SetSfxEnabled(true);
		}
		
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Raises FxVolumeChanged, then sets the volume on every object tagged "fx".
	/// </summary>
	void ApplyFxVolume (float val)
	{
		if (FxVolumeChanged != null)
			FxVolumeChanged(val);
		
		
		GameObject[] allfreefxs = GameObject.FindGameObjectsWithTag("fx");
		
		foreach (GameObject aFreeFx in allfreefxs)
		{
			aFreeFx.audio.volume = val;
		}
	}
	
	void ApplyMusicVolume(float val)
	{
		GameObject[] allMusic = GameObject.FindGameObjectsWithTag("audio");
		
		foreach (GameObject aMusic in allMusic)
		{
			aMusic.audio.volume = val;
		}
	}

	/// <summary>
	/// Disabling destroys every object tagged "fx"; enabling only raises the event.
	/// </summary>
	void SetFxEnabled(bool enable)
	{
		if (FxEnabledChanged != null)
			FxEnabledChanged(enable);
		
		if (!enable)
		{
		
			GameObject[] allTmpFxs = GameObject.FindGameObjectsWithTag("fx");
			
			foreach (GameObject aFx_1 in allTmpFxs)
			{
				Destroy(aFx_1);
			}
		}
	}

	/// <summary>
	/// Enabling clears CurrentMusicClip so InitMusic starts music again, but only when a current
	/// screen exists. Disabling destroys every object tagged "audio".
	/// </summary>
	static void SetMusicEnabled2(bool enable)
	{
		if(enable)
		{
			if (GetCurrentScreenBase() != null)
			{
				CurrentMusicClip = string.Empty;
				BaseScreenHandler.InitMusic();
			}
		}
		else
		{
			GameObject[] allMusic = GameObject.FindGameObjectsWithTag("audio");
			foreach (GameObject aMusic in allMusic) 
			{
				Destroy(aMusic);
			}    
		}
	}

	void OnServerTick(object sender, System.Timers.ElapsedEventArgs e)
	{
		if (TimerServiceInstance != null)
			TimerServiceInstance.Tick();
	}

	internal static bool IsAlchemyIdle()
	{
		if (AlchemyGameController.gameProcess)
			return false;
		return true;
	}

	void Update()
	{
		// One-shot flag: the time sync is sent once per time IsLocaleReady is set.
		if (IsLocaleReady)
		{
			IsLocaleReady = false;
			ServerHandler.QueuePacketWithCallback(new SyncTimePacket(), null);
		}

		// The blocking collider is on only while some asset key is held and input is enabled.
		WorldCollider.enabled = LoadedAssetKeys.Count > 0 ? IsInputEnabled : false;
		
		// At most one queued request is sent per frame.
		if (ActionQueue.Count > 0)
		{
			TimedRequest pc = ActionQueue.Dequeue();
			ServerHandler.QueuePacketWithCallback(pc.packet, pc.callback);
		}
		
		// After ShowExitHint sets ExitRequested, the next Escape quits. HandleBackButton ignores
		// Escape in that state.
		if (ExitRequested && Input.GetKeyUp(KeyCode.Escape))
		{
			NotificationPlugin.SetEnableNotification(notificationsEnabled, true);
			Application.Quit();
		}

		HandleBackButton();
		
		if (DeviceOrientation != Input.deviceOrientation)
			UpdateOrientation();
		
		if (Character != null)
		{
			FrameTimeAccumulator += Time.deltaTime;
			
			// Every time more than InventoryRefreshSeconds seconds of frame time have built up, the
			// counter resets and the inventory is refreshed.
			if (FrameTimeAccumulator > InventoryRefreshSeconds)
			{
				FrameTimeAccumulator = 0f;
				
				Character.RefreshInventory();
				if (InventoryRefreshed != null)
					InventoryRefreshed(null, null);
			}
		}
	}

	/// <summary>
	/// Asks the notification plugin's Java class whether external storage is in use.
	/// </summary>
	internal static bool IsExternalStorage()
	{
		using (var environment = new AndroidJavaClass(NotificationPlugin.NotificationPakadgeName))
		{
			var isVal = environment.CallStatic<bool>("isExternal");
			return isVal;
		}
	}

	/// <summary>
	/// Uses Java equals to compare the MEDIA_MOUNTED constant with the current external storage
	/// state.
	/// </summary>
	internal static bool IsStorageMounted()
	{
		using (var environment = new AndroidJavaClass("android.os.Environment"))
		{
			var MEDIA_MOUNTED = environment.GetStatic<AndroidJavaObject>("MEDIA_MOUNTED");
			var external_storage_state = environment.CallStatic<AndroidJavaObject>("getExternalStorageState");
			var isVal = MEDIA_MOUNTED.Call<bool>("equals", new object[]{ external_storage_state});
			return isVal;
		}
	}

	/// <summary>
	/// Needs free space strictly greater than twice the request. For example, 4096-byte blocks with
	/// 262144 free blocks give 1024 MB, so a 512 MB request fails because 1024 is not greater than
	/// 1024.
	/// </summary>
	internal static bool HasEnoughFreeSpace(int size_in_mb)
	{
		IsStorageMounted();
		using (var environment = new AndroidJavaClass("android.os.Environment"))
		{
			string sm = "getDataDirectory";
			if (IsExternalStorage())
				sm = "getExternalStorageDirectory";
			var path = environment.CallStatic<AndroidJavaObject>(sm);
			var dir = path.Call<AndroidJavaObject>("getPath");
			using (var fs = new AndroidJavaObject("android.os.StatFs", new object[] { dir }))  
			{      
				fs.Call("restat", new object[]{ dir });        
				// The int results are widened to long before multiplying, so the product cannot
				// overflow int.
				long block_size = fs.Call<int>("getBlockSize");			
				long free_blocks_count = fs.Call<int>("getFreeBlocks");	
				
				var free_mem = block_size * free_blocks_count;			
				long free_mb = free_mem / (1024 * 1024);
				if (UseDebugLog)
					Debug.LogError("<<<<<<<<<<<<<<<<<<<<<<<<<<<<<   FREE SPACE =  " + free_mb);
				if (free_mb > size_in_mb * 2)
					return true;

			}
		}
		return false;
	}

	/// <summary>
	/// Vetoes are checked in order. An open _menu dialog is closed and the screen goes back here,
	/// and false is returned so the caller does nothing more.
	/// </summary>
	bool CanHandleBack()
	{
		if (Instance.m_SpinnerHandler.IsEventLocked("REG_LOGIN_CLICK"))
		{
			Debug.Log("-------------------------------");
			return false;
		}
		
		if (IsTutorialShown)
		{
			return false;
		}
		
		if (Dlg.GetDialogWnd(DialogID.session_defense_store) != null)
		{
			return false;
		}
		
		if (Dlg.GetDialogWnd(DialogID.marauder_summon) != null)
		{
			return false;
		}
		
		if (Dlg.GetDialogWnd(DialogID.CTC_framework_previewer) != null)
		{
			return false;
		}
		
		if (Dlg.GetDialogWnd(DialogID.CTC_video_hero_hat) != null)
		{
			return false;
		}
		
		if (ScreenHandler.CurrentScreen == null)
		{
			return false;
		}
		
		if (!ScreenHandler.CurrentScreen.IsUseDeviceBackBtn())
		{
			return false;
		}
		
		if (Dlg.GetDialogWnd(DialogID._menu) != null)
		{
			Dlg.RemoveDialog(DialogID._menu);
			
			GoBackScreen();
			return false;
		}
		
		if (CaveDlgHandler.IsBusy)
		{
			return false;
		}
		
		if (Transaction.IsTransaction)
		{
			return false;
		}
		
		// Ignores a press within one second of the last handled one. For example, presses at 10.2
		// s and 10.9 s differ by 0.7, so the second is ignored.
		if (Time.time - ReconnectDelay < 1.0f)
		{
			return false;
		}
		
		// While the quest game selector is active, Back is blocked if any of the three minigame
		// tutorial flags is still clear.
		if (GUIQuestGameSelectorHandler.isActiveInstance)
		{
			bool ho = Progression.IsFlagClear(TutorialFlag.MINIGAME_HO.ToString()) ;
			bool pz = Progression.IsFlagClear(TutorialFlag.MINIGAME_PZ.ToString());
			bool b15 = Progression.IsFlagClear(TutorialFlag.MINIGAME_15.ToString());
			if (ho || pz || b15)
			{
				return false;
			}
		}
		return true;
	}
	
	void HandleBackButton()
	{
		// Back handling is switched off entirely while HeroCreateHandler.IsUseBackBtn is false.
		if (!HeroCreateHandler.IsUseBackBtn)
			return;
		
		bool emulBackBtn = Input.GetKeyUp(KeyCode.Escape);
		if (emulBackBtn && !ExitRequested)
		{
			if (!CanHandleBack())
				return;
			// The timestamp is taken before handling, so the one-second window in CanHandleBack
			// starts here.
			ReconnectDelay = Time.time;

			// Priority order for Back: global dialogs first, then alchemy's own handler, then
			// dialogs inside the screen, then the CanLeaveScreen veto, then closing the screen.
			if (Dlg.ContainsOpenedDialogs())
			{
				Dlg.OnEscape();
				return;
			}
			if (GetCurrentScreen() == EScreenID.alchemy)
			{
				ScreenHandler.CurrentScreen.OnBackClick(null, null);
				return;
			}

			bool isCtu = ScreenHandler.CurrentScreen.ContainsOpenedDialogs();
			if (isCtu)
			{
				ScreenHandler.CurrentScreen.OnEscapeClick();
				return;				
			}

			// A multicast delegate returns only its last handler's result, so that handler decides
			// the veto.
			if (CanLeaveScreen != null && CanLeaveScreen.GetInvocationList().Length > 0 && !CanLeaveScreen())
			{
				return;
			}
			
			if (ScreenHandler.CurrentScreen == null)
			{
				ShowExitHint();
				return;
			}

			// The screen may refuse to close, and then nothing else happens.
			if (!ScreenHandler.CurrentScreen.Close(null, true))
				return ;

			// Non-root screens go back through the stack; the village, mansion, init and hero
			// creation screens use ScreenRedirects instead.
			if (ScreenHandler.CurrentScreen.ScreenID !=  EScreenID.village && ScreenHandler.CurrentScreen.ScreenID !=  EScreenID.mansion && 
				ScreenHandler.CurrentScreen.ScreenID != EScreenID.init && ScreenHandler.CurrentScreen.ScreenID != EScreenID.craft_hero)
			{
				GoBackScreen();
				return;
			}

			// Root screens drop the whole back stack before redirecting.
			screenStack.Clear();

			if (!ScreenRedirects.ContainsKey(ScreenHandler.CurrentScreen.ScreenID))
			{
				ShowExitHint();
				return;
			}
			
			EScreenID bscr = ScreenRedirects[ScreenHandler.CurrentScreen.ScreenID];
			if (bscr == EScreenID.invalid)
			{
				ShowExitHint();
				return;
			}

			AssignScreen(bscr, null, null);
		}
	}	

	/// <summary>
	/// Falls back to built-in English text when the localized string is null or empty, then arms
	/// the next Escape to quit.
	/// </summary>
	void ShowExitHint()
	{
		Instance.Tooltip.gameObject.SetActiveRecursively(true);

		string temp = Locale.GetText(1162);
		if (temp == null || temp == string.Empty) {
			temp = "Tap 'Back' again to close the game.";
		}

		Instance.Tooltip.SendMessage("ShowMessage", temp);
		SetExitRequested(true);
	}

	/// <summary>
	/// Destroys the current screen and then goes back through the stack.
	/// </summary>
	internal static void Back(EScreenID m_curr)
	{
		if (UseDebugLog)
			Debug.Log ("TODO create---Back");
		ScreenHandler.CurrentScreen.Destroy();
		GoBackScreen();
	}

	/// <summary>
	/// Editors report the same names as their matching players.
	/// </summary>
	internal static string GetPlatformName() 
	{
		switch(Application.platform)
		{
		case RuntimePlatform.Android: 
			return "android";
		case RuntimePlatform.IPhonePlayer:
			return "iphone";
		case RuntimePlatform.OSXWebPlayer:
			return "osxw";
		case RuntimePlatform.WindowsWebPlayer:
			return "webplayer";
		case RuntimePlatform.OSXEditor: 
			return "iphone";
		case RuntimePlatform.WindowsEditor:
			return "webplayer";
		case RuntimePlatform.WindowsPlayer:
			return "webplayer";
		default: 
			return "unknown";
		}
	}

	/// <summary>
	/// Detaches the camera, stops and disposes the timer, and clears Instance.
	/// </summary>
	void OnApplicationQuit()
	{
		Camera.main.transform.parent = null;

		if (DragonTimer != null)
		{
			DragonTimer.Stop();
			DragonTimer.Close();
			DragonTimer.Enabled = false;
		}

		Instance = null;
	}
}
