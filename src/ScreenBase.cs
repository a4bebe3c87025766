/*
 * Base for game screens. Construction pulls the character from the scene object named world and
 * then runs PostCtor, which sets up the fade-in and the help button through virtual hooks. While a
 * screen lives, it tracks its open modal dialogs in a list whose last entry is treated as topmost,
 * and it routes escape and key presses there. It also keeps named callbacks and activated
 * listeners. Destroy undoes all of this in a fixed order, and GetScreenByID is the factory that
 * maps an EScreenID to a new screen instance or returns the current one.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

abstract class ScreenBase
{
    static internal bool m_LockDlg = false;

	/// <summary>
	/// Seeded from GetTimeFadeIn in PostCtor, so it is 2.0 unless a subclass overrides that method.
	/// </summary>
	protected float m_CurrTimeFideIn = 0f;

	protected bool m_UseFadeIn = false;
	
    protected Color m_ColorFadeIn = new Color(0, 0, 0, 1);

    private bool m_EnableFinalizeFadeIn = true;

    /// <summary>
    /// Open modal dialogs in the order they were added; the last entry counts as the topmost.
    /// Destroyed objects compare equal to null under Unity's overloaded equality and are pruned
    /// lazily.
    /// </summary>
    List<GameObject> m_ListModal = new List<GameObject>();
    
    private Texture2D m_FadeInTexture = null;

    static private Queue<int> RemoveQueue = new Queue<int>();

    /// <summary>
    /// Looked up by GetCallBackWrap; a missing name yields null.
    /// </summary>
    protected Dictionary<string, CallbackWrap> m_CallBackWraps = new Dictionary<string, CallbackWrap>();

    /// <summary>
    /// Run by CallFunc by name.
    /// </summary>
    protected Dictionary<string, EventHandler> m_CallFuncs = new Dictionary<string, EventHandler>();

    private bool dbg = false;

    internal bool m_WndFront = true;

    internal DirectInvoker m_Interior = null;
    protected CharacterInfo m_Char = null;
    protected GameObject m_SceneGameObject = null;
    protected GameObject m_ScreenGameObject = null;
    protected BuildingScreen m_UpdateWnd;
    abstract internal EScreenID ScreenID { get; }
    
    abstract internal int GetStartStepTutorial(int step);

    /// <summary>
    /// Filled by Listen; Destroy deactivates each entry.
    /// </summary>
    List<ListenerBase> m_listens = new List<ListenerBase>();

    static internal event EventHandler m_ShowsDlgChanged;
    
    abstract internal void Init(object state);
	
	internal ScreenBase()
	{
		// Requires a scene GameObject named world that carries a World component; otherwise Find
		// or GetComponent yields null and this line throws.
		m_Char = GameObject.Find("world").GetComponent<World>().Character;
        // PostCtor calls virtual methods, so subclass overrides run before the subclass's own
        // constructor body and must not depend on fields that body sets.
        PostCtor();
	}
    
    internal bool IsStarted()
    {
        return false;
    }

    internal virtual bool IsPossibleScreenForDragonIntro()
    {
        return true;
    }

    internal virtual bool IsPossibleLongBack()
    {
        return true;
    }

    internal void RefreshList()
    {
        // Walks backwards so that RemoveAt does not shift entries not yet visited.
        for (int i = m_ListModal.Count - 1; i >= 0; --i)
        {
            if (m_ListModal[i] == null)
            {
                m_ListModal.RemoveAt(i);
            } 
        }
    }
    internal void AddDialog(GameObject go)
    {
        if (World.UseDebugLog)
            Debug.LogError("add " + go.name);

        m_ListModal.Add(go);
        // Also added to Dlg.m_ZOrderList, which the removals in this class leave untouched.
        Dlg.m_ZOrderList.Add(go);
    }

    /// <summary>
    /// Prunes destroyed dialogs first, so they no longer count as open. Because Unity destroys
    /// objects at the end of the frame, a dialog destroyed in the same frame still counts.
    /// </summary>
    internal bool ContainsOpenedDialogs()
    {
        if (World.UseDebugLog)
            Debug.LogError("ContainsOpenedDialogs  m_ListModal.Count " + m_ListModal.Count);

        for (int i = m_ListModal.Count - 1; i >= 0; --i)
        {
            if (m_ListModal[i] == null)
            {
                 m_ListModal.RemoveAt(i);
            } 
        }
        return (m_ListModal.Count > 0);
    }

    internal virtual void OnTutorClose()
    {
    }
	
	internal virtual void Reinit()
	{
	}

    internal virtual bool IsSendBlank() { return true; }

    internal virtual bool CanSetScreen()
    {
		return true;
    }

    internal virtual bool IsUseTransition
    {
        get
        {
            return true;
        }
    }


    /// <summary>
    /// Created lazily: a null texture triggers CreateFDTxt on first read.
    /// </summary>
    Texture2D FadeInTexture
    {
        get
        {
            if (m_FadeInTexture == null)
            {
                CreateFDTxt();
            }
            return m_FadeInTexture;
        }
    }
    
    public bool UseFadeIn
	{
		get
		{
			return m_UseFadeIn;
		}
	}

    /// <summary>
    /// Uses the enum's integer value as decimal text, not the member name.
    /// </summary>
    internal string ScreenIDStr { get { return ((int)ScreenID).ToString(); } }

    internal GameObject GetScreenGameObject()
	{
		return m_ScreenGameObject;
	}
	
	internal void ReloadHolder()
	{

	}

    /// <summary>
    /// The sender must be the scene GameObject; any other sender type throws InvalidCastException
    /// on the cast.
    /// </summary>
    protected void OnScreenGameObject(object sender, EventArgs e)
    {      
        m_SceneGameObject = (GameObject)sender;
        
        // Only while World reports the screen as dirty, and only for village or mansion, does this
        // screen become World.PreviousScreen and its scene object the UI anchor.
        if (World.IsScreenDirty)
        {
            if (ScreenID == EScreenID.village || ScreenID == EScreenID.mansion)
            {
                World.PreviousScreen = ScreenID;
                World.UiAnchorObject = m_SceneGameObject;
            }
        }
    }

	internal void CallFunc(string name)
	{
        // Unknown names are ignored. A known one is invoked with a null sender and null arguments,
        // so handlers must not read either.
        if(m_CallFuncs.ContainsKey(name))
            m_CallFuncs[name](null, null);
	}

    internal virtual CallbackWrap GetCallBackWrap(string name)
    {
        if (m_CallBackWraps.ContainsKey(name))
            return m_CallBackWraps[name];
        return null;
    }
    
    internal void ShowDialogs(bool show)
    {
    }

	private void CreateFDTxt()
	{
    }

	/// <summary>
	/// Order: the fade-in flag, the opaque black colour and the texture come first. Then the
	/// duration comes from the virtual GetTimeFadeIn, and then the help button is created only when
	/// IsContainsHelpBtn allows it.
	/// </summary>
	private void PostCtor()
	{
		m_UseFadeIn = true;
		m_ColorFadeIn = new Color(0, 0, 0, 1);
		CreateFDTxt();
	    m_CurrTimeFideIn = GetTimeFadeIn();

        if (IsContainsHelpBtn())
        {
            ButtonHelpCreate();
        }
    }

    internal virtual void PostInit()
    {
        // Skipped when no screen manager exists yet; otherwise hot keys are refreshed to match
        // whether this screen shows a help button.
        if (World.GetScreenManager() != null)
            World.GetScreenManager().RefreshHotKeys(IsContainsHelpBtn());
    }

    private void ButtonHelpCreate()
    {
    }

    protected virtual bool IsContainsBackBtn()
    {
        return true;
    }

    protected virtual bool IsContainsHelpBtn()
    {
        // The help button is hidden while the character is in the tutorial. With no character yet,
        // it is shown.
        if(World.Instance.Character != null && World.Instance.Character.InTutorial)
            return false;

        return true;
    }

    protected virtual string GetScreenHelpIcon()
    {
        return "ib_guard_ico";
    }

    protected virtual bool IsPossibleTutorStep(int step)
    {
        return false;
    }

    /// <summary>
    /// Returns step unchanged when this screen accepts it, otherwise the subclass's start step. The
    /// base IsPossibleTutorStep returns false, so without an override every step is redirected.
    /// </summary>
    internal int GetSafeStepTutor(int step)
    {
        if (IsPossibleTutorStep(step))
            return step;

        return GetStartStepTutorial(step);
    }

    internal virtual void Sleep()
	{
        World.StopMusic();
	}
	
	internal virtual void WakeUp()
	{
	}

    /// <summary>
    /// A non-null building window supplies the help ID; otherwise the screen's enum value is used.
    /// </summary>
    internal virtual int GetHelpID()
    {
        if (m_UpdateWnd != null)
            return m_UpdateWnd.GetHelpID();

        return (int)ScreenID;
    }

    internal void InitMusic(string name, bool loop, AssignDelegate dlg)
    {
        if (World.UseDebugLog)
            Debug.LogError("InitMusic ---- " + name);

        World.Instance.PlayMusicWithCallback(name, loop, 1, dlg);
    }

	internal virtual void Reload()
	{
	}

	internal virtual object GetState()
	{
		return null;
	}
	
	internal virtual bool Close(EventHandler clb, bool exit)
	{
		return true;
	}

    internal virtual bool IsUseDeviceBackBtn()
    {
        return true;
    }

    protected virtual void OnDestroy()
    {
    }

	internal CharacterInfo GetCharacter()
	{
		return m_Char;
	}

    public virtual string GetContent(Dictionary<string, string> dic)
    {
        return string.Empty;
    }

    internal virtual void CreateBackGround()
    {
    }

    internal virtual bool IsShowBackGroundTxt() { return true; }

    internal virtual void UpdateMansion()
    {
    }

    internal GUIJalrizo.ElementBase GetDlgBtn(string name, int wnd_id)
    {
        return null;
    }

    internal void OnBackClick(object sender, EventArgs e)
    {
        Back(sender, e);
    }

    protected virtual void Back(object sender, EventArgs e)
    {   
        World.GoBackScreen();
    }


	/// <summary>
	/// Destroys every dialog but leaves the references in the list. Once Unity completes the
	/// destruction they compare equal to null, and the next RefreshList or ContainsOpenedDialogs
	/// drops them.
	/// </summary>
	internal void RemoveAllDialogs()
	{
        if (m_ListModal.Count > 0)
        {
            if (World.UseDebugLog)
                Debug.LogWarning("############### RemoveAllDialogs = " + m_ListModal.Count);

            for (int i = m_ListModal.Count - 1; i >= 0; --i)
            {
                GameObject tmp = m_ListModal[i];
				GameObject.Destroy(tmp);
			}
		}
	}
	/// <summary>
	/// Closes only the topmost dialog. It first gets OnGlobalBackClick with DontRequireReceiver, so
	/// a dialog without that method raises no error; then it is removed from the list and
	/// destroyed. With no dialogs open, nothing happens.
	/// </summary>
	internal void OnEscapeClick()
	{
        if (m_ListModal.Count > 0)
        {
            GameObject go = m_ListModal[m_ListModal.Count - 1];
            if (go != null)
            {
                go.SendMessage("OnGlobalBackClick", SendMessageOptions.DontRequireReceiver);
            }
            m_ListModal.Remove(go);
            GameObject.Destroy(go);            
            return;
        }
	}

    /// <summary>
    /// Forwards the key to the topmost dialog only and, unlike OnEscapeClick, leaves that dialog
    /// open.
    /// </summary>
    internal void OnKeyClick(KeyCode key)
    {
        if (m_ListModal.Count > 0)
        {
            GameObject go = m_ListModal[m_ListModal.Count - 1];
            if (go != null)
            {
                go.SendMessage("OnGlobalKeyClick", key, SendMessageOptions.DontRequireReceiver);
            }
            return;
        }
    }

    internal virtual void CloseDlg(bool escape)
    {
    }
	
    static internal bool isActiveModalDialog
	{
		get
		{
            return false;
		}
	}

    /// <summary>
    /// The returned table holds one entry, building, set to the display name World.GetBuildingName
    /// gives for bld.
    /// </summary>
    static internal Dictionary<string, object> GetUpgradeErrorParamsTable(Ecurrency currency, EBuildings bld, TwoSlotState check)
    {
        string building_name = World.GetBuildingName(bld);
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("building", building_name); 
        return param;
    }

    /// <summary>
    /// Maps the screen to its building with World.GetBuildingForScreen and delegates to the
    /// building overload.
    /// </summary>
    static internal Dictionary<string, object> GetUpgradeErrorParamsTable(Ecurrency currency, EScreenID id, TwoSlotState check)
    {
        EBuildings bld = World.GetBuildingForScreen(id);
        return GetUpgradeErrorParamsTable(currency, bld, check);
    }

	protected virtual float GetTimeFadeIn()
	{
		return 2.0f;
	}
	
	internal void DrawSpecDialogs()
	{
    }

    internal virtual void Draw()
    {
    }

    /// <summary>
    /// False for the two battlefield screens, true for every other ID.
    /// </summary>
    private bool IsShowDlg()
    {
        return ScreenID != EScreenID.battlefield_quest && ScreenID != EScreenID.battlefield;
    }

    /// <summary>
    /// Teardown order: dialogs are destroyed and the list cleared, the building window is deleted,
    /// the fade texture is dropped, FreeResources runs and listeners are deactivated. Then the
    /// OnDestroy hook runs, and last the scene and screen GameObjects are destroyed. OnDestroy
    /// therefore still sees both GameObjects but no dialogs or listeners.
    /// </summary>
    internal void Destroy()
	{
    	foreach (GameObject go in m_ListModal)
        {
            if (go != null)
            {
                GameObject.Destroy(go);
            }
		}
        m_ListModal.Clear();

        if (m_UpdateWnd != null)
        {
            m_UpdateWnd.Delete();
            m_UpdateWnd = null;
        }

		m_FadeInTexture = null;
        FreeResources();

        foreach (ListenerBase lb in m_listens)
            lb.DeActivate();

        OnDestroy();

        GameObject.Destroy(m_SceneGameObject);      
        if (World.GetScreenManager().UseFading())
            GameObject.Destroy(m_ScreenGameObject);
        else
            GameObject.Destroy(m_ScreenGameObject);
        m_Interior = null;
	}

    protected void Listen(ListenerBase ls)
    {
        // Each listener passed here is activated at once and kept until Destroy deactivates it.
        ls.Activate();
        m_listens.Add(ls);
    }

    private void FreeResources()
	{
	}

    internal void SendMessage(string functionName)
    {
        SendMessage(functionName, null);
    }

	/// <summary>
	/// Does nothing when the screen object is missing or the name is empty. Otherwise Unity's
	/// SendMessage uses its default option, which requires a receiver.
	/// </summary>
	internal void SendMessage(string functionName, object param)
	{
        if (m_ScreenGameObject != null && !string.IsNullOrEmpty(functionName))
        {
		    m_ScreenGameObject.SendMessage(functionName, param);
        }
	}

	/// <summary>
	/// Asking for the current screen returns that same instance without building a new one.
	/// </summary>
	internal static ScreenBase GetScreenByID(EScreenID id)
	{
        if (id == World.GetCurrentScreen())
        {
            ScreenBase sb = World.GetCurrentScreenBase();
        
            return sb;
        }

        ScreenBase currScreen = World.GetCurrentScreenBase();
        // Before a new screen is built, the spinner keyed by the current screen's ScreenID name is
        // switched off.
        if (currScreen != null)
            World.Instance.m_SpinnerHandler.SetState(currScreen.ScreenID.ToString(), false);
        
		// Each case runs the ScreenBase constructor, so PostCtor runs for the new screen here.
		switch (id)
		{
			case EScreenID.arena:
			{
				return new ArenaScreen();
			}
			case EScreenID.cage:
			{
				return new CageScreen();
			}
			case EScreenID.craft_hero:
			{
				return new CraftHeroScreen();
			}
		    case EScreenID.init:
			{
				return new StartupScreen();
			}
			case EScreenID.mansion:
			{
				return new MansionScreen();
			}
			case EScreenID.tower:
			{
				return new TowerScreen();
			}
		    case EScreenID.shrooms_treasury:
			{
				return new TreasuryScreen2();
			}
		    case EScreenID.gold_treasury:
			{
				return new GoldTreasuryScreen();
			}
			case EScreenID.village:
			{
				return new VillageScreen();
			}
			case EScreenID.golden_mine:
			{
				return new GoldenMineScreen();
			}
			case EScreenID.guard:
			{
				return new GuardScreen();
			}
			case EScreenID.hero:
			{
				return new HeroScreen();
			}
			case EScreenID.inf_board:
			{
				return new InfoBoardScreen();
			}
			case EScreenID.market:
			{
				return new MarketScreen();
			}
			case EScreenID.merchant:
			{
				return new MerchantScreen();
			}
			case EScreenID.shrooms:
			{
				return new ShroomsDealerScreen();
			}
			case EScreenID.tavern:
			{
				return new TavernScreen();
			}
			case EScreenID.forge_village:
			{
				return new ForgeVillageScreen();
			}
			case EScreenID.treasury:
			{
				return new TreasuryScreen();
			}
			case EScreenID.battle_debriefing:
			{
				return new BattleDebriefingScreen();
			}
			case EScreenID.cave:
			{
				return new CaveScreen();
			}
			case EScreenID.shroomsmine:
			{
				return new MineScreen();
			}
			case EScreenID.bartender:
			{
				return new BartenderScreen();
			}
			case EScreenID.suspicious_stranger:
			{
				return new SuspiciousStrangerScreen();
			}
			case EScreenID.hero_edit:
			{
				return new HeroEditScreen();
			}
			case EScreenID.battlefield:
			{
				return new BattleFieldScreen();
			}
			case EScreenID.quest:
			{
				return new QuestScreen();
			}
			case EScreenID.battlefield_quest:
			{
				return new BattlefieldQuestScreen();
			}
            case EScreenID.intro:
			{
				return new IntroScreen();
			}
            case EScreenID.chat:
            {
                return new ChatScreen();
            }
            case EScreenID.tasks:
			{
				return new TasksScreen();
			}
			case EScreenID.guarding:
			{
				return new GuardingScreen();
			}
            case EScreenID.slot_mashine:
            {
                return new SlotMachineScreen();
            }
            case EScreenID.online:
            {
                return new OnlineScreen();
            }
            case EScreenID.alchemy_room:
            {
                return new AlchemyRoomScreen();
            }
            case EScreenID.alchemy:
            {
                return new AlchemyScreen();
            }
            case EScreenID.alchemy_cauld:
            {
                return new AlchemyCauldronScreen();
            }
            case EScreenID.guild:
            {
                return new GuildCreateScreen();
            }
            case EScreenID.guild_barracks:
            {
                return new GuildBarracksScreen();
            }
            case EScreenID.guild_walls:
            {
                return new GuildWallsScreen();
            }
            case EScreenID.guild_hq:
            {
                return new GuildHqScreen();
            }
            case EScreenID.guild_treasury:
            {
                return new GuildTreasuryScreen();
            }
            case EScreenID.fair:
            {
                return new FairScreen();
            }
            case EScreenID.fair_games:
            {
                return new FairGamesScreen();
            }
            case EScreenID.fair_challenges:
            {
                return new FairChallengesScreen();
            }
            case EScreenID.game_shell:
            {
                return new ShellScreen();
            }
            case EScreenID.guild_falg_editor:
            {
                return new GuildFlagEditorScreen();
            }
            case EScreenID.game_fortune:
            {
                return new FortuneScreen();
            }
            case EScreenID.game_bow:
            {
                return new BowScreen();
            }
            case EScreenID.game_dragon:
            {
                return new DragonScreen();
            }
            case EScreenID.forge_village_rent:
            {
                return new ForgeRentScreen();
            }
            case EScreenID.forge_village_forger:
            {
                return new ForgerScreen();
            }
            case EScreenID.game_forge_metal:
            {
                return new GameForge4x4Screen();
            }
            case EScreenID.game_forge_ore:
            {
                return new GameForge3x3Screen();
            }
            case EScreenID.forge_village_stithy:
            {
                return new ForgeVillageStithyScreen();
            }
            case EScreenID.game_forge_ore_man:
            {
                return new ForgeOreScreen();
            }
            case EScreenID.game_forge_metal_man:
            {
                return new ForgeMetalScreen();
            }
            // Shares its screen class with forge_village_stithy.
            case EScreenID.forge_mansion_stithy:
            {
                return new ForgeVillageStithyScreen();
            }
            case EScreenID.forge_mansion_rent:
            {
                return new ForgeMansionRentScreen();
            }
            case EScreenID.tower_defence:
            {
                return new TowerDefenceScreen();
            }
            case EScreenID.minig_game:
                {
                    return new MinigGameScreen();
                }
            // Any ID without a case, including invalid, falls back to a new VillageScreen.
            default :
            {
				return new VillageScreen();
			}
		}
	}

    internal static void OnClose(object sender, EventArgs e)
    {
    }
}
