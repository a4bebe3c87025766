/*
 * Lookup and glue helpers for the game's main MonoBehaviour. They map enums and string keys to
 * localized text through Locale.GetText, build image keys and compact number labels, and place
 * dialogs under the UI anchor. They also decide when the dragon intro appears and drive tutorial
 * steps by queuing server packets. Many private IEnumerator wrappers exist so coroutines can be
 * started by string name. For resource packs, files are written to disk and existing files are
 * ticked off their owner WrapData; once the owner is empty, UnPack starts, and failure dialogs can
 * restart ResourceLoadCoroutineEx. State is shared through static fields such as Instance,
 * DragonIntroTimer, EffectIndex, ItemIndex and IsActionProcessing, and several helpers dereference
 * World.Instance, so it must be set first.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Timers;
using UnityEngine;
using System.Globalization;

public partial class World : MonoBehaviour
{
	/// <summary>
	/// Registers the request under its kind. The first registration for a kind wins, and later ones
	/// are ignored instead of replacing it or making Dictionary.Add throw on the duplicate key.
	/// </summary>
	internal void AddEntry(ScreenRequest dt)
	{
		if (!this.BuildingControllers.ContainsKey(dt.kind))
		{
			this.BuildingControllers.Add(dt.kind, dt);
		}
	}

	/// <summary>
	/// Removes every occurrence of the platform name followed by an underscore, not only a leading
	/// one; with a platform name "X", "X_icon" becomes "icon".
	/// </summary>
	public static string GetNameWithoutTarget(string name)
	{
		return name.Replace(World.GetPlatformName() + "_", string.Empty);
	}

	/// <summary>
	/// Reports a temporary user whenever there is no World instance or no character yet, so callers
	/// get true before any login data exists.
	/// </summary>
	public static bool IsTempUser()
	{
		return !(World.Instance != null) || World.Instance.Character == null || World.Instance.Character.IsTemp;
	}

	/// <summary>
	/// Like the other one-line IEnumerator wrappers in this class, this exists so the coroutine can
	/// be started by string name through StartCoroutine; it only returns the enumerator of the
	/// method it forwards to.
	/// </summary>
	private IEnumerator DragonResultHandle(DragonResult prm)
	{
		return this.DragonBattleFinished(prm);
	}

	internal void ShowDragonReward(Dictionary<string, object> tbl)
	{
		// Unity's overloaded == makes a destroyed MonoBehaviour compare equal to null, so this
		// stops a dialog from being built after World has been destroyed.
		if (this == null)
		{
			return;
		}
		GameObject gameObject = World.CreateDialog("GUIInterface/GUIPopupDragonReward", ScreenOptions.DragonRewardPanel(), true);
		gameObject.GetComponent<DialogDragonReward>().Init(tbl);
	}

	internal void StartCoroutineByName(string name, object ob)
	{
		// The string overload finds only IEnumerator methods on this component by name, which is
		// why the private wrappers exist; a misspelled name fails at runtime, not at compile time.
		base.StartCoroutine(name, ob);
	}

	/// <summary>
	/// Returns true only the first time a nonzero DragonIntroTimer value is seen on this device.
	/// The value is stored under LAST_DRAGON_TIME, so the same timer value later returns false.
	/// Saving at once keeps the claim even if the app is closed right after.
	/// </summary>
	private bool TryClaimDragonTime()
	{
		if (World.DragonIntroTimer != 0)
		{
			int @int = PlayerPrefs.GetInt("LAST_DRAGON_TIME", 0);
			if (@int == World.DragonIntroTimer)
			{
				return false;
			}
			PlayerPrefs.SetInt("LAST_DRAGON_TIME", World.DragonIntroTimer);
			PlayerPrefs.Save();
			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Acts only outside the tutorial, with a current screen that is the village or the mansion;
	/// otherwise it returns false and leaves showed unchanged. While the timer is ahead of server
	/// time, the dragon is marked active and true is returned. When it is not, the timer is reset
	/// to 0 and the dragon deactivated.
	/// </summary>
	internal bool TryShowDragonIntro(ref bool showed)
	{
		bool result = false;
		EScreenID scIDFull = World.GetCurrentScreen();
		if (!World.GetCharacter().InTutorial && ScreenHandler.CurrentScreen != null && (scIDFull == EScreenID.village || scIDFull == EScreenID.mansion))
		{
			if (World.DragonIntroTimer > World.GetServerTime())
			{
				// The intro dialog needs more than 300 beyond server time and an unclaimed timer.
				// With timer 1000 and server time 800, 1000 > 1100 fails, so no dialog appears but
				// the method still returns true. The claim runs second because it writes
				// PlayerPrefs and must be spent only when the dialog really shows.
				if (World.DragonIntroTimer > World.GetServerTime() + 300d && this.TryClaimDragonTime())
				{
					showed = true;
					GameObject gameObject = World.CreateDialog("GUIInterface/GUIDragonIntro", ScreenOptions.DragonIntroPanel(), true);
					// Overrides the z that CreateDialog computed from Dlg.GetZorder with a fixed
					// -100.
					gameObject.transform.localPosition = new Vector3(0f, 0f, -100f);
				}
				if (!World.GetCharacter().GetDragonActive())
				{
					World.GetCharacter().SetDragonActive(true);
				}
				result = true;
			}
			else
			{
				World.DragonIntroTimer = 0;
				World.GetCharacter().SetDragonActive(false);
			}
		}
		return result;
	}

	private IEnumerator WaitWhileSpecificScreen(object obj)
	{
		return this.WaitWhileShopRoutine(obj);
	}

	private IEnumerator LoadLocaleByLink(object str)
	{
		return this.loadLocaleByLink(str);
	}

	private IEnumerator ForceSetPass()
	{
		return World.WaitToForcePassChange();
	}

	private IEnumerator WaitWhileUserInTutor(object obj)
	{
		return this.WaitWhileInTutorialRoutine(obj);
	}

	private IEnumerator WaitClipLoad(object obj)
	{
		return this.WaitClipLoadRoutine(obj);
	}

	private IEnumerator LoadFileFromServer(object obj)
	{
		return World.DownloadFileFromServer(obj);
	}

	private IEnumerator CheckAllResources(object obj)
	{
		return this.waitForLoad(obj);
	}

	private IEnumerator FindElement(object val)
	{
		return World.PerformActionTime(val);
	}

	private IEnumerator WaitForTime(object val)
	{
		return this.WaitForTimeRoutine(val);
	}

	private IEnumerator CheckBalance(object val)
	{
		return this.CheckBalance();
	}

	internal static GameObject CreateDialog(string name_resource, string name_object, bool use_depth)
	{
		return World.CreateDialogSnapped(name_resource, name_object, use_depth, false);
	}

	/// <summary>
	/// Instantiates the prefab from Resources as a child of m_UIAnchor, renames it and resets its
	/// scale to 1. With use_depth, z is set 10 below Dlg.GetZorder's value, so zorder -50 gives
	/// -60. With screen_snap, the dialog is registered on the current screen, which requires one to
	/// exist because GetCurrentScreenBase returns null otherwise.
	/// </summary>
	internal static GameObject CreateDialogSnapped(string name_resource, string name_object, bool use_depth, bool screen_snap)
	{
		GameObject gameObject = NGUITools.AddChild(World.Instance.m_UIAnchor, (GameObject)Resources.Load(name_resource));
		gameObject.name = name_object;
		gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
		if (use_depth)
		{
			float zorder = Dlg.GetZorder(gameObject);
			Vector3 localPosition = gameObject.transform.localPosition;
			localPosition.z = zorder - 10f;
			gameObject.transform.localPosition = localPosition;
		}
		if (screen_snap)
		{
			World.GetCurrentScreenBase().AddDialog(gameObject);
		}
		return gameObject;
	}

	private IEnumerator MoneyChangeFunc(object obj)
	{
		return this.AnimateRewardChange(obj);
	}

	internal void EnqueuePack(object val)
	{
		// The explicit cast throws InvalidCastException for any object that is not a RewardEntry.
		RewardEntry item = (RewardEntry)val;
		this.PendingPacks.Enqueue(item);
	}

	private IEnumerator WaitIntroLoaded(object b)
	{
		return this.WaitForCanvasRoutine(b);
	}

	private IEnumerator OnWaitTutorialObjectLoaded(object b)
	{
		return this.WaitForTutorialObject(b);
	}

	/// <summary>
	/// Every listed screen gets a zero position; only point varies, taking -1, 0 or 1 (cave gives
	/// 1, village gives -1). Screens not listed fall through and return a new PointData with its
	/// default field values.
	/// </summary>
	internal static PointData GetScreenSettings(EScreenID sc)
	{
		PointData result = new PointData();
		switch (sc)
		{
		case EScreenID.arena:
			result.pos = new Vector3(0f, 0f, 0f);
			result.point = 0;
			break;
		case EScreenID.cage:
			result.pos = new Vector3(0f, 0f, 0f);
			result.point = 0;
			break;
		case EScreenID.cave:
			result.pos = new Vector3(0f, 0f, 0f);
			result.point = 1;
			break;
		case EScreenID.forge_village:
			result.pos = new Vector3(0f, 0f, 0f);
			result.point = 1;
			break;
		case EScreenID.golden_mine:
			result.pos = new Vector3(0f, 0f, 0f);
			result.point = 0;
			break;
		case EScreenID.treasury:
			result.pos = new Vector3(0f, 0f, 0f);
			result.point = 0;
			break;
		case EScreenID.gold_treasury:
			result.pos = new Vector3(0f, 0f, 0f);
			result.point = 0;
			break;
		case EScreenID.shrooms_treasury:
			result.pos = new Vector3(0f, 0f, 0f);
			result.point = 0;
			break;
		case EScreenID.guard:
			result.pos = new Vector3(0f, 0f, 0f);
			result.point = 0;
			break;
		case EScreenID.guarding:
			result.pos = new Vector3(0f, 0f, 0f);
			result.point = 0;
			break;
		case EScreenID.guild:
			result.pos = new Vector3(0f, 0f, 0f);
			result.point = -1;
			break;
		case EScreenID.game_dragon:
			result.pos = new Vector3(0f, 0f, 0f);
			result.point = -1;
			break;
		case EScreenID.hero:
			result.pos = new Vector3(0f, 0f, 0f);
			result.point = 0;
			break;
		case EScreenID.inf_board:
			result.pos = new Vector3(0f, 0f, 0f);
			result.point = 0;
			break;
		case EScreenID.landscape:
			result.pos = new Vector3(0f, 0f, 0f);
			result.point = -1;
			break;
		case EScreenID.mansion:
			result.pos = new Vector3(0f, 0f, 0f);
			result.point = 0;
			break;
		case EScreenID.market:
			result.pos = new Vector3(0f, 0f, 0f);
			result.point = -1;
			break;
		case EScreenID.merchant:
			result.pos = new Vector3(0f, 0f, 0f);
			result.point = -1;
			break;
		case EScreenID.road:
			result.pos = new Vector3(0f, 0f, 0f);
			result.point = -1;
			break;
		case EScreenID.shrooms:
			result.pos = new Vector3(0f, 0f, 0f);
			result.point = 1;
			break;
		case EScreenID.tasks:
			result.pos = new Vector3(0f, 0f, 0f);
			result.point = 1;
			break;
		case EScreenID.fair:
			result.pos = new Vector3(0f, 0f, 0f);
			result.point = 1;
			break;
		case EScreenID.fair_games:
			result.pos = new Vector3(0f, 0f, 0f);
			result.point = 1;
			break;
		case EScreenID.fair_challenges:
			result.pos = new Vector3(0f, 0f, 0f);
			result.point = 1;
			break;
		case EScreenID.shroomsmine:
			result.pos = new Vector3(0f, 0f, 0f);
			result.point = 1;
			break;
		case EScreenID.alchemy_room:
			result.pos = new Vector3(0f, 0f, 0f);
			result.point = 1;
			break;
		case EScreenID.alchemy_cauld:
			result.pos = new Vector3(0f, 0f, 0f);
			result.point = 1;
			break;
		case EScreenID.alchemy:
			result.pos = new Vector3(0f, 0f, 0f);
			result.point = 1;
			break;
		case EScreenID.stable:
			result.pos = new Vector3(0f, 0f, 0f);
			result.point = -1;
			break;
		case EScreenID.tavern:
			result.pos = new Vector3(0f, 0f, 0f);
			result.point = 0;
			break;
		case EScreenID.quest:
			result.pos = new Vector3(0f, 0f, 0f);
			result.point = 0;
			break;
		case EScreenID.suspicious_stranger:
			result.pos = new Vector3(0f, 0f, 0f);
			result.point = 0;
			break;
		case EScreenID.bartender:
			result.pos = new Vector3(0f, 0f, 0f);
			result.point = 0;
			break;
		case EScreenID.slot_mashine:
			result.pos = new Vector3(0f, 0f, 0f);
			result.point = 0;
			break;
		case EScreenID.tower:
			result.pos = new Vector3(0f, 0f, 0f);
			result.point = 0;
			break;
		case EScreenID.village:
			result.pos = new Vector3(0f, 0f, 0f);
			result.point = -1;
			break;
		case EScreenID.wall:
			result.pos = new Vector3(0f, 0f, 0f);
			result.point = -1;
			break;
		case EScreenID.battlefield_quest:
			result.pos = new Vector3(0f, 0f, 0f);
			result.point = 0;
			break;
		}
		return result;
	}

	/// <summary>
	/// Returns a sprite key for an item name, in icon or normal form. Names that hit the table or
	/// contain "b_" anywhere take the first branch: ten b_ codes become descriptive boost_ names,
	/// five p_ codes keep their code, and icons get an "i_" prefix. So ("b_001", true) gives
	/// "i_boost_root_of_power" and ("club_x", true) gives "i_club_x". Any other name is returned
	/// unchanged, with "_i" appended for icons, so ("sword", true) gives "sword_i".
	/// </summary>
	internal static string ResolveImageKey(string name, bool icon)
	{
		string text = name;
		bool flag = name.Contains("b_");
		string text2 = name;
		if (text2 != null)
		{
			// The static table is built lazily on the first call and reused afterwards; the
			// numbers it stores only select the case below.
			if (World.EffectIndex == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(15);
				dictionary.Add("b_008", 0);
				dictionary.Add("b_005", 1);
				dictionary.Add("b_010", 2);
				dictionary.Add("b_003", 3);
				dictionary.Add("b_002", 4);
				dictionary.Add("b_007", 5);
				dictionary.Add("b_006", 6);
				dictionary.Add("b_001", 7);
				dictionary.Add("b_009", 8);
				dictionary.Add("b_004", 9);
				dictionary.Add("p_008", 10);
				dictionary.Add("p_009", 11);
				dictionary.Add("p_010", 12);
				dictionary.Add("p_011", 13);
				dictionary.Add("p_012", 14);
				World.EffectIndex = dictionary;
			}
			int num = 0;
			if (World.EffectIndex.TryGetValue(text2, out num))
			{
				switch (num)
				{
				case 0:
					text = "boost_dexterity_potion";
					flag = true;
					break;
				case 1:
					text = "boost_fortunate_berries";
					flag = true;
					break;
				case 2:
					text = "boost_fortunate_mixture";
					flag = true;
					break;
				case 3:
					text = "boost_frog_legs";
					flag = true;
					break;
				case 4:
					text = "boost_guarding_herbs";
					flag = true;
					break;
				case 5:
					text = "boost_guarding_mixture";
					flag = true;
					break;
				case 6:
					text = "boost_potion_of_power";
					flag = true;
					break;
				case 7:
					text = "boost_root_of_power";
					flag = true;
					break;
				case 8:
					text = "boost_vitality_mixture";
					flag = true;
					break;
				case 9:
					text = "boost_vitality_snail";
					flag = true;
					break;
				case 10:
					text = "p_008";
					flag = true;
					break;
				case 11:
					text = "p_009";
					flag = true;
					break;
				case 12:
					text = "p_010";
					flag = true;
					break;
				case 13:
					text = "p_011";
					flag = true;
					break;
				case 14:
					text = "p_012";
					flag = true;
					break;
				}
			}
		}
		if (flag)
		{
			if (icon)
			{
				text = "i_" + text;
			}
			return text;
		}
		// Fallback for names outside the table that contain no "b_": the suffix form is used
		// instead of the prefix form.
		string result = string.Empty;
		try
		{
			result = name;
			if (icon)
			{
				result += "_i";
			}
		}
		catch
		{
			ErrorReporter.SentFormattedMSG("GetWeaponImageNameKey name --- " + name, string.Empty);
		}
		return result;
	}

	internal static string ResolveImageName(string name, bool icon)
	{
		// Same result as ResolveImageKey for the same arguments.
		return World.ResolveImageKey(name, icon);
	}

	internal void SetExitRequested(bool _bExit)
	{
		this.ExitRequested = _bExit;
	}

	/// <summary>
	/// Keeps the static IsActionProcessing flag and the instance's DragonTimer in step;
	/// World.Instance must be set. GetTimerEnabled reports the flag, not the timer's own state.
	/// </summary>
	internal static void SetTimerEnabled(bool value)
	{
		World.IsActionProcessing = value;
		if (World.IsActionProcessing)
		{
			World.Instance.DragonTimer.Enabled = true;
			World.Instance.DragonTimer.Start();
		}
		else
		{
			World.Instance.DragonTimer.Enabled = false;
			World.Instance.DragonTimer.Stop();
		}
	}

	internal static bool GetTimerEnabled()
	{
		return World.IsActionProcessing;
	}

	public static Vector2 ScaleCoeff
	{
		get
		{
			// Falls back to (1, 1) when there is no instance or no ScaleSettings, so callers can
			// multiply by it without null checks.
			if (World.Instance != null && World.Instance.ScaleSettings != null)
			{
				return World.Instance.ScaleSettings.ScaleFactor;
			}
			return Vector2.one;
		}
	}

	internal void LoadResourceAsync(WrapData data)
	{
		// Clearing IsLoading makes TryLoadPackFile count the sizes of files already on disk toward
		// progress on this first pass. A retry from OnInternetProblemButton sets it to true
		// instead, so those sizes are not added again.
		data.IsLoading = false;
		base.StartCoroutine("ResourceLoadCoroutineEx", data);
	}

	/// <summary>
	/// Each race maps to a fixed Locale key. An unknown race returns the unlocalized literal, not
	/// an empty string.
	/// </summary>
	internal static string GetRaceName(ERace race)
	{
		switch (race)
		{
		case ERace.elf:
			return Locale.GetText(630);
		case ERace.human:
			return Locale.GetText(632);
		case ERace.orc:
			return Locale.GetText(631);
		case ERace.zombie:
			return Locale.GetText(910);
		default:
			return "invalid race";
		}
	}

	/// <summary>
	/// Unknown genders give an empty string.
	/// </summary>
	internal static string GetGenderName(EGender gn)
	{
		switch (gn)
		{
		case EGender.female:
			return Locale.GetText(799);
		case EGender.male:
			return Locale.GetText(798);
		default:
			return string.Empty;
		}
	}

	internal static void ShareBrag(string _bragText)
	{
		// Without an access token, the brag text is parked in SessionToken instead of being
		// posted; OnLoginDialogResult clears it if the user declines. With a token, the feed
		// request starts directly.
		if (World.m_Facebook.GetAccessToken() == string.Empty)
		{
			World.Instance.SessionToken = _bragText;
			if (World.UseDebugLog)
			{
				Debug.LogWarning("Not Logging FACEBOOK");
			}
		}
		else
		{
			if (World.UseDebugLog)
			{
				Debug.LogWarning("BRAG = " + _bragText);
			}
			World.m_Facebook.StartRequestFeed(_bragText);
		}
	}

	/// <summary>
	/// Ok_Green starts the login with OnFacebookResponse as its callback; any other button drops
	/// the parked brag text.
	/// </summary>
	private bool OnLoginDialogResult(object sender, EButton bTag)
	{
		if (bTag == EButton.Ok_Green)
		{
			World.m_Facebook.Login(new GUIJalrizo.ElementBase.ClickEventDelegate(this.OnFacebookResponse));
		}
		else
		{
			this.SessionToken = string.Empty;
		}
		return true;
	}

	private void OnFacebookResponse(object sender, EventData eventData)
	{
		// Only an elementText of "completed" continues, issuing a GET on "me" with
		// OnFacebookFeedDone as the callback; any other response is ignored.
		if (eventData.elementText == "completed")
		{
			World.m_Facebook.Request(new GUIJalrizo.ElementBase.ClickEventDelegate(this.OnFacebookFeedDone), "me", null, "GET");
		}
	}

	private void OnFacebookFeedDone(object sender, EventArgs eventData)
	{
	}

	internal static string GetBuildingName(EBuildings build)
	{
		// The starting key equals arena's key, so any building not listed resolves to the same
		// text as arena.
		int num = 627;
		switch (build)
		{
		case EBuildings.arena:
			num = 627;
			break;
		case EBuildings.cage:
			num = 653;
			break;
		case EBuildings.forge:
			num = 646;
			break;
		case EBuildings.gold_treasury:
			num = 681;
			break;
		case EBuildings.golden_mine:
			num = 660;
			break;
		case EBuildings.guard:
			num = 651;
			break;
		case EBuildings.information_board:
			num = 1233;
			break;
		case EBuildings.landscape:
			num = 662;
			break;
		case EBuildings.market:
			num = 645;
			break;
		case EBuildings.merchant:
			num = 644;
			break;
		case EBuildings.road:
			num = 658;
			break;
		case EBuildings.shrooms_cave:
			num = 658;
			break;
		case EBuildings.shrooms_dealer:
			num = 700;
			break;
		case EBuildings.shrooms_treasury:
			num = 656;
			break;
		case EBuildings.stable:
			num = 661;
			break;
		case EBuildings.tavern:
			num = 648;
			break;
		case EBuildings.tower:
			num = 659;
			break;
		case EBuildings.treasury:
			num = 654;
			break;
		case EBuildings.wall:
			num = 657;
			break;
		}
		return Locale.GetText(num);
	}

	internal static string GetGuildBuildingName(EBuildings build)
	{
		// Guild buildings not listed pass key 0 to Locale.GetText.
		int key = 0;
		switch (build)
		{
		case EBuildings.guild_hq:
			key = 1284;
			break;
		case EBuildings.guild_wall:
			key = 657;
			break;
		case EBuildings.guild_barrack:
			key = 1286;
			break;
		}
		return Locale.GetText(key);
	}

	internal static string GetSkillName(SkillID id)
	{
		// Unknown skills give an empty string.
		switch (id)
		{
		case SkillID.agility:
			return Locale.GetText(686);
		case SkillID.attack:
			return Locale.GetText(683);
		case SkillID.defence:
			return Locale.GetText(687);
		case SkillID.health:
			return Locale.GetText(684);
		case SkillID.luck:
			return Locale.GetText(685);
		default:
			return string.Empty;
		}
	}

	private IEnumerator UnloadUnUsed()
	{
		return this.UnloadUnusedAssets();
	}

	/// <summary>
	/// Uses built-in English text when Locale key 1224 is empty. Each "&amp;freespace" token is
	/// then replaced by size wrapped in NGUI colour tags. With size 20, the fallback reads "Free up
	/// disk space [feb7b5]20[-] [feb7b5]Mb [-] ...".
	/// </summary>
	internal static string GetDiskSpaceMessage(int size)
	{
		string text = Locale.GetText(1224);
		if (text == string.Empty)
		{
			text = "Not enough disk space or can't access the device storage. \n  Free up disk space &freespace [feb7b5]Mb [-] or  check if your SD card is in place or the device is not being used as USB storage. and restart the application.";
		}
		text = text.Replace("&freespace", "[feb7b5]" + size.ToString() + "[-]");
		return text;
	}

	internal static string GetErrorTitle()
	{
		// Same empty-locale fallback pattern as the disk space message.
		string text = Locale.GetText(1225);
		if (text == string.Empty)
		{
			text = "Error";
		}
		return text;
	}

	private void AddLoadedSize(ref float size_loaded, int size_total, int i, int size, UIProgressBarColored bar)
	{
		// Converts bytes to megabytes by dividing by 1048576 (2^20) and changes only size_loaded;
		// 3145728 bytes adds 3.
		size_loaded += (float)size / 1048576f;
	}

	private IEnumerator UpdateProgressLoad(WrapLinkData wl)
	{
		return this.DownloadNewProgress(wl);
	}

	private IEnumerator LoadByLink(WrapLinkData wl)
	{
		return this.DownloadPack(wl);
	}

	private void SavePack(WrapLinkData wl, byte[] data)
	{
		try
		{
			// LinkName may contain subfolders, so the full target's directory is created first if
			// missing.
			string directoryName = global::System.IO.Path.GetDirectoryName(wl.PackPath + "/" + wl.LinkName);
			if (!global::System.IO.Directory.Exists(directoryName))
			{
				global::System.IO.Directory.CreateDirectory(directoryName);
			}
			// FileMode.Create overwrites any existing file of the same name.
			using (FileStream fileStream = new FileStream(wl.PackPath + "/" + wl.LinkName, FileMode.Create))
			{
				fileStream.Write(data, 0, data.Length);
				fileStream.Flush();
				fileStream.Close();
			}
		}
		catch (Exception ex)
		{
			// A failed save marks the link save_error and deletes any partial file. Otherwise
			// TryLoadPackFile would later find the file and count it as loaded.
			wl.Status = AssetLoadState.save_error;
			if (global::System.IO.File.Exists(wl.PackPath + "/" + wl.LinkName))
			{
				global::System.IO.File.Delete(wl.PackPath + "/" + wl.LinkName);
			}
			ErrorReporter.SentFormattedMSG("ERROR: save pack: " + ex.Message, "World");
		}
	}

	private void ShowNotEnoughSpaceDialog()
	{
		WrapWndParams wrapWndParams = new WrapWndParams();
		WrapWndParams wrapWndParams2 = wrapWndParams;
		wrapWndParams2.WindowId = 147;
		wrapWndParams2.Message = World.GetErrorTitle();
		wrapWndParams2.Values = new Dictionary<string, object>();
		// Message carries the title and Caption the body. The size shown is PendingBonusCount
		// times 2, so 5 shows 10. With only an Exit button and no ResultHandler, nothing here
		// reacts to the click.
		wrapWndParams2.Caption = World.GetDiskSpaceMessage(World.PendingBonusCount * 2);
		wrapWndParams2.Buttons = new ArrayList
		{
			EButton.Exit
		};
		Dlg.ShowDialogWindowNGUI(wrapWndParams);
	}

	/// <summary>
	/// Both texts fall back to English when their Locale keys are empty. The link is stored as
	/// Context; OnInternetProblemButton casts its sender to WrapLinkData and restarts that link's
	/// owner.
	/// </summary>
	internal void ShowInternetProblem(WrapLinkData wl)
	{
		string text = Locale.GetText(1174);
		if (text == string.Empty)
		{
			text = "Internet problem";
		}
		string text2 = Locale.GetText(1175);
		if (text2 == string.Empty)
		{
			text2 = "There was a problem with your internet connection. Please check your settings. This is online game and it requires a permanent internet connection.";
		}
		WrapWndParams wrapWndParams = new WrapWndParams();
		WrapWndParams wrapWndParams2 = wrapWndParams;
		wrapWndParams2.WindowId = 9998;
		wrapWndParams2.IconName = "ib_notice";
		wrapWndParams2.Message = text;
		wrapWndParams2.Caption = text2;
		wrapWndParams2.Buttons = new ArrayList
		{
			EButton.Ok,
			EButton.Exit
		};
		wrapWndParams2.ResultHandler = new ButtonResultHandler(this.OnInternetProblemButton);
		wrapWndParams2.sound = EDialogSound.ui_negative;
		wrapWndParams2.Context = wl;
		Dlg.ShowDialogWindowNGUI(wrapWndParams);
	}

	private bool OnInternetProblemButton(object sender, EButton e)
	{
		// A null sender just closes the dialog; a sender of another type makes the cast throw.
		WrapLinkData wrapLinkData = null;
		if (sender != null)
		{
			wrapLinkData = (WrapLinkData)sender;
		}
		if (wrapLinkData == null)
		{
			return true;
		}
		if (e == EButton.Exit)
		{
			// Application.Quit has no effect in the editor, and ExitGUI throws Unity's
			// ExitGUIException to abort the current GUI event.
			Application.Quit();
			GUIUtility.ExitGUI();
		}
		if (e == EButton.Ok)
		{
			// Retries the whole owner WrapData, not only this link. IsLoading is set to true so
			// TryLoadPackFile does not add already-counted sizes to progress again.
			wrapLinkData.Owner.IsLoading = true;
			base.StartCoroutine("ResourceLoadCoroutineEx", wrapLinkData.Owner);
		}
		return true;
	}

	private void OnPackLoaded(object sender, EventArgs e)
	{
		// For a WrapLinkData, the finished link is removed from its owner, and unpacking starts
		// only once the owner has no links left. A WrapData sender unpacks at once, and any other
		// sender is ignored.
		if (sender != null && sender is WrapLinkData)
		{
			WrapLinkData wrapLinkData = sender as WrapLinkData;
			wrapLinkData.Owner.Remove(wrapLinkData.LinkName);
			if (wrapLinkData.Owner.IsEmpty())
			{
				base.StartCoroutine("UnPack", wrapLinkData.Owner);
			}
		}
		else if (sender != null && sender is WrapData)
		{
			WrapData wrapData = (WrapData)sender;
			base.StartCoroutine("UnPack", wrapData);
		}
	}

	private IEnumerator UnPack(WrapData e)
	{
		return this.unpackResources(e);
	}

	/// <summary>
	/// A pack file already on disk counts as loaded: its size is added to size_loaded only when
	/// IsLoading is false, Progress jumps to size_total, and the link is removed from e. Returns
	/// false when the file is absent, leaving e untouched.
	/// </summary>
	private bool TryLoadPackFile(string path_pack, string name_lnk, ref float size_loaded, int size_total, int i, WrapData e)
	{
		if (global::System.IO.File.Exists(path_pack + "/" + name_lnk))
		{
			FileInfo fileInfo = new FileInfo(path_pack + "/" + name_lnk);
			if (!e.IsLoading)
			{
				this.AddLoadedSize(ref size_loaded, size_total, i, (int)fileInfo.Length, e.ProgressBar);
			}
			e.Progress = size_total;
			e.Remove(name_lnk);
			return true;
		}
		return false;
	}

	private IEnumerator ResourceLoadCoroutineEx(object obj)
	{
		return this.loadResources(obj);
	}

	/// <summary>
	/// Same content as ShowNotEnoughSpaceDialog, but with a caller-given size, its own window id
	/// and Modal set.
	/// </summary>
	internal void ShowDiskSpaceDialog(int size)
	{
		WrapWndParams wrapWndParams = new WrapWndParams();
		WrapWndParams wrapWndParams2 = wrapWndParams;
		wrapWndParams2.WindowId = 1225;
		wrapWndParams2.Message = World.GetErrorTitle();
		wrapWndParams2.Caption = World.GetDiskSpaceMessage(size);
		wrapWndParams2.Buttons = new ArrayList
		{
			EButton.Exit
		};
		wrapWndParams.Modal = true;
		Dlg.ShowDialogWindowNGUI(wrapWndParams);
	}

	private IEnumerator ObjectLoadAsync(object ob)
	{
		return World.LoadByLink(ob);
	}

	/// <summary>
	/// Uses a lazily built static ItemIndex, like ResolveImageKey. A null name or a name not in the
	/// table gives an empty string.
	/// </summary>
	internal static string GetLocalizedBuildingName(string str)
	{
		string text = str;
		if (text != null)
		{
			if (World.ItemIndex == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(8);
				dictionary.Add("tower", 0);
				dictionary.Add("wall", 1);
				dictionary.Add("road", 2);
				dictionary.Add("landscape", 3);
				dictionary.Add("golden_mine", 4);
				dictionary.Add("stable", 5);
				dictionary.Add("gold_treasury", 6);
				dictionary.Add("shrooms_treasury", 7);
				World.ItemIndex = dictionary;
			}
			int num = 0;
			if (World.ItemIndex.TryGetValue(text, out num))
			{
				switch (num)
				{
				case 0:
					return Locale.GetText(659);
				case 1:
					return Locale.GetText(657);
				case 2:
					return Locale.GetText(658);
				case 3:
					return Locale.GetText(662);
				case 4:
					return Locale.GetText(660);
				case 5:
					return Locale.GetText(661);
				case 6:
					return Locale.GetText(655);
				case 7:
					return Locale.GetText(656);
				}
			}
		}
		return string.Empty;
	}

	internal static void HandleEmptyEvent()
	{
	}

	/// <summary>
	/// Clears the character's tutorial flag before queuing the merchant items request, whose reply
	/// goes to Merchant.OnItemsLoaded.
	/// </summary>
	private static void OnMerchantRequestSent(object sender, EventArgs e)
	{
		World.Instance.Character.InTutorial = false;
		Packet dat = new MerchantItemsPacket();
		ServerHandler.QueuePacketWithCallback(dat, new EventHandler(Merchant.OnItemsLoaded));
	}

	/// <summary>
	/// Maps a step to a progression flag name; 50 and 51 both check "GAMBLING". Returns true when
	/// that flag is not clear.
	/// </summary>
	private static bool ShouldSkipTutorialStep(int step)
	{
		string text = string.Empty;
		switch (step)
		{
		case 30:
			text = "TAVERN";
			break;
		case 32:
			text = "GUARDING";
			break;
		case 33:
			text = "LEVEL_UP";
			break;
		case 43:
			text = "MANSION";
			break;
		case 47:
			text = "FIRST_PART_SLOTMACHINE";
			break;
		case 49:
			text = "SLOTMACHINE";
			break;
		case 50:
		case 51:
			text = "GAMBLING";
			break;
		case 52:
			text = "CAVE";
			break;
		}
		return !World.Progression.IsFlagClear(text);
	}

	/// <summary>
	/// Runs when the EndTutorialPacket reply arrives. It reloads merchant items and broadcasts
	/// TutorialIsCanceled to World's object and children; DontRequireReceiver stops Unity from
	/// reporting an error when nothing handles it.
	/// </summary>
	private static void OnTutorialCanceled(object sender, EventArgs e)
	{
		ServerHandler.QueuePacketWithCallback(new MerchantItemsPacket(), new EventHandler(Merchant.OnItemsLoaded));
		World.Instance.BroadcastMessage("TutorialIsCanceled", SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Checks run in order, and the first match ends the call. An error state does nothing. Steps
	/// 58 and 57 end the tutorial when their tutor object is not in the scene. A clear NEW_SYSTEM
	/// flag or step 49 ends it too; the packet is sent only if the character was in the tutorial,
	/// and the flag is cleared either way. A step that ShouldSkipTutorialStep rejects does nothing;
	/// otherwise the tutorial dialog is opened.
	/// </summary>
	internal static void CheckTutorialStep(uint step)
	{
		if (TutorialHandler.TutorialErrorState)
		{
			return;
		}
		if (step == 58u && GameObject.Find(ScreenOptions.TutorAlchemy()) == null)
		{
			ServerHandler.QueuePacketWithCallback(new EndTutorialPacket(), new EventHandler(World.OnTutorialCanceled));
			return;
		}
		if (step == 57u && GameObject.Find(ScreenOptions.TutorMining()) == null)
		{
			ServerHandler.QueuePacketWithCallback(new EndTutorialPacket(), new EventHandler(World.OnTutorialCanceled));
			return;
		}
		if (World.Progression.IsFlagClear(TutorialFlag.NEW_SYSTEM) || step == 49u)
		{
			if (World.Instance.Character.InTutorial)
			{
				ServerHandler.QueuePacketWithCallback(new EndTutorialPacket(), new EventHandler(World.OnTutorialCanceled));
			}
			World.Instance.Character.InTutorial = false;
			return;
		}
		if (World.ShouldSkipTutorialStep((int)step))
		{
			return;
		}
		// The handler is attached before the tutorial dialog is created, so it is already in place
		// when the tutorial object exists. The step is passed through the static
		// TutorialHandler.step.
		TutorialHandler.OnStarted += new EventHandler(World.OnTutorialLoaded);
		World.Instance.Character.InTutorial = true;
		TutorialHandler.step = (int)step;
		GameObject gameObject = World.CreateDialog("GUIInterface/tutorial", ScreenOptions.TutorialPanel(), false);
	}

	internal static void OnTutorialLoaded(object sender, EventArgs e)
	{
		// Unsubscribes itself, so it runs once per CheckTutorialStep; the sender must be a
		// TutorialHandler or the cast throws.
		TutorialHandler.OnStarted -= new EventHandler(World.OnTutorialLoaded);
		TutorialHandler tutorialHandler = (TutorialHandler)sender;
		World.IsTutorialShown = true;
		tutorialHandler.ShowTutorialButtonInNewVersion(TutorialHandler.step);
	}

	/// <summary>
	/// Shortens a number for display by truncating, not rounding. Values below 1000, including
	/// negatives, are printed as they are. Otherwise the invariant "N1" text drops its decimals and
	/// splits on commas, the group count picks K, M or G, and the first digit of the second group
	/// becomes one decimal unless it is '0'. So 1234567 becomes "1,234,567" and then "1.2M", 5000
	/// becomes "5K", and 1990 becomes "1.9K".
	/// </summary>
	internal static string GetText(int val)
	{
		if (val < 1000)
		{
			return val.ToString();
		}
		string text = val.ToString("N1", CultureInfo.InvariantCulture);
		text = text.Substring(0, text.IndexOf('.'));
		string[] array = text.Split(new char[]
		{
			','
		});
		if (array.Length == 0)
		{
			return "0";
		}
		string text2 = string.Empty;
		switch (array.Length)
		{
		case 2:
			text2 = "K";
			break;
		case 3:
			text2 = "M";
			break;
		case 4:
			text2 = "G";
			break;
		}
		string text3 = string.Empty;
		if (array.Length > 1 && array[1].Length > 0)
		{
			char c = array[1][0];
			if (c != '0')
			{
				text3 = "." + c.ToString();
			}
		}
		return array[0] + text3 + text2;
	}

	internal static EScreenID GetRedirectedScreen(EScreenID id)
	{
		// Returns invalid when no redirect is registered for the id.
		if (World.Instance.ScreenRedirects.ContainsKey(id))
		{
			return World.Instance.ScreenRedirects[id];
		}
		return EScreenID.invalid;
	}

	internal static EScreenID GetEffectiveScreen()
	{
		// CurrentScreen2 takes priority unless it holds the enum's zero value, in which case the
		// live screen is used.
		EScreenID escreenID = World.CurrentScreen2;
		if (escreenID == default(EScreenID))
		{
			escreenID = World.GetCurrentScreen();
		}
		// Sub-screens report their parent: battlefield gives arena and shroomsmine gives cave.
		// facebook_synch gives craft_hero for a temporary character and village otherwise.
		switch (escreenID)
		{
		case EScreenID.battlefield:
			return EScreenID.arena;
		case EScreenID.battle_debriefing:
			return EScreenID.arena;
		case EScreenID.intro:
			return EScreenID.craft_hero;
		case EScreenID.table_cost:
			return EScreenID.mansion;
		case EScreenID.shroomsmine:
			return EScreenID.cave;
		case EScreenID.battlefield_quest:
			return EScreenID.suspicious_stranger;
		case EScreenID.quest:
			return EScreenID.suspicious_stranger;
		case EScreenID.facebook_synch:
			if (World.Instance != null && World.Instance.Character != null && World.Instance.Character.IsTemp)
			{
				return EScreenID.craft_hero;
			}
			return EScreenID.village;
		default:
			return escreenID;
		}
	}

	internal static string GetCurrentScreenName()
	{
		if (ScreenHandler.CurrentScreen == null)
		{
			// Returns the text "0" when no screen is current.
			return 0.ToString();
		}
		return ScreenHandler.CurrentScreen.ScreenIDStr;
	}

	internal static EScreenID GetCurrentScreen()
	{
		if (ScreenHandler.CurrentScreen == null)
		{
			return EScreenID.invalid;
		}
		return ScreenHandler.CurrentScreen.ScreenID;
	}

	internal static ScreenBase GetCurrentScreenBase()
	{
		if (ScreenHandler.CurrentScreen == null)
		{
			return null;
		}
		return ScreenHandler.CurrentScreen;
	}

	internal static void GoToScreen(EScreenID id, EventHandler evnt)
	{
		// Both navigation helpers forward to AssignScreen; this one passes null for the state and
		// the last argument.
		World.AssignScreen(id, null, null);
	}

	internal static void GoToScreenWithData(EScreenID id, ScreenState dt)
	{
		World.AssignScreen(id, dt, null);
	}
}
