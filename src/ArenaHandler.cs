/*
 * Runs the arena screen: it asks the server for an opponent (random by strength, by name, or a
 * zombie), shows that opponent's name, level, skills, animated figure and gift and online widgets,
 * and sends the attack that opens the battlefield screen. Search and attack are asynchronous:
 * DoSearch and DoedBatlle queue packets whose callbacks, OnPageUpdate and OnFirstDoedBatlle, fill
 * the view or show error dialogs. The search and attack buttons are disabled between a request and
 * its reply. Before leaving for the hero, merchant, cave or shroom screens, the opponent, window
 * and strength toggle are copied into static fields so Init can rebuild the same view on return.
 * While the zombie window is open, Update polls prices on a timer to refresh the zombie reward
 * text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ArenaHandler : BaseScreenHandler
{
	/// <summary>
	/// Window roots indexed by window id. SetCurWindow activates one of them, and
	/// CalculateTypeOpponent reads id 0 as search by strength, 1 as search by name and 2 as zombie
	/// search.
	/// </summary>
	public Transform[] Windows;
	/// <summary>
	/// SetActiveToggle reads indices 0 to 2, so at least three entries are required: 0 is weak, 1
	/// equal, 2 strong.
	/// </summary>
	public Transform[] toggles;
	/// <summary>
	/// SetCurTab reads indices 0 to 2 and skips null entries or entries without a UITabButton.
	/// </summary>
	public Transform[] tabs;

	public UILabel      labelOppName;
	public Transform    NameBg;
	/// <summary>
	/// Shown together with NoOpponentPanel only when the last search reply held no CharacterInfo.
	/// </summary>
	public Transform    LabelNotOpponent918;
	public Transform    skillsTransform;
	public UILabel      labelOppLevelRace;
	public UISprite     spriteOppType;

	/// <summary>
	/// Filled by InitCostLabel. The skill and name labels always show a cost of 1.
	/// </summary>
	public UILabel   labelCostBySkill;
	public UILabel   labelCostByName;
	public UILabel   labelCostZombie;
	public UILabel   searchName;
	public UIInput		inputSearchName;

	/// <summary>
	/// Shows the remaining fraction of the fight timer and is refreshed every frame in Update.
	/// </summary>
	public UIProgressBarColored progressBarArena;
	
	public SkillHandlerArena      skillsArena;
	public UIButtonColored buttonAttack;
	/// <summary>
	/// The three search buttons are switched together by EnableControllButton. SetCurWindow also
	/// gates searchButton3 by the zombie shroom price.
	/// </summary>
	public UIButtonColored searchButton1;
	public UIButtonColored searchButton2;
	public UIButtonColored searchButton3;
	
	public OnlineFrameHandler m_OnlineFrameHandler;
	/// <summary>
	/// The collider's trigger flag on this button acts as its disabled state; see
	/// EnableOracleButton.
	/// </summary>
	public Transform oracleButton;
	
	[SerializeField] public Transform m_GiftBox;
	
	public GameObject	m_FriendToolTip;

	public Transform NoOpponentPanel;


	/// <summary>
	/// Created once in UpdateClipOpponentGUI from a blank hero clip and retextured for each
	/// opponent in LoadDescriptionOpponentClipGUI.
	/// </summary>
	private GUIJalrizo.AnimationsGUI	oppClipAnimation;
	private SpriteAnimationClip			oppClip;

	
	/// <summary>
	/// Stays null until a search reply carries a CharacterInfo. It becomes null again when a search
	/// finds nobody.
	/// </summary>
	private CharacterInfo	opponent;
	
	private CharacterInfo	hero;
	
	/// <summary>
	/// The search type that is actually sent. CalculateTypeOpponent recomputes it on each find
	/// click, SetActiveToggle overwrites it, and OnPageUpdate switches it to zombie when a zombie
	/// is returned.
	/// </summary>
	private	ESearchOpponentType	_searchOpponentType = ESearchOpponentType.random;

	/// <summary>
	/// If these are set before Init and no saved state exists, Init opens the name window with
	/// AutoSearchName in the field and searches at once. Both are reset after one use.
	/// </summary>
	public static bool AutoSearchByName;
	public static string AutoSearchName = string.Empty;

	/// <summary>
	/// Static so they outlive this component. SaveTempCopyArenaState writes them, and Init consumes
	/// them only when tempOpponent is non-null.
	/// </summary>
	private static CharacterInfo tempOpponent;
	private static int tempTabNumber;
	private static int tempTabFindOpponentNumber;

	/// <summary>
	/// Shroom part of the zombie search price, cached by InitCostLabel and compared with the hero's
	/// experience when the zombie window opens.
	/// </summary>
	private int zombieShrooms;
	/// <summary>
	/// Last window id and last strength toggle index. Both are read by CalculateTypeOpponent and
	/// saved by SaveTempCopyArenaState.
	/// </summary>
	private int oldWindow;
	private int oldType;
	/// <summary>
	/// True while the zombie price refresh is scheduled. SetCurWindow clears it for any window
	/// other than 2.
	/// </summary>
	private bool IsAddZombieLable;
	/// <summary>
	/// valueActive is the refresh interval and nextUpdate is the server time of the next refresh,
	/// both set by ZombieActive.
	/// </summary>
	private double valueActive;
	private double nextUpdate;
	
	/// <summary>
	/// Builds the pending battle from the server reply dictionary and switches to the battlefield
	/// screen, like the success branch of OnFirstDoedBatlle but without adding the combat log.
	/// Unity's overloaded equality makes a destroyed component compare equal to null, so a late
	/// reply after the screen is gone returns early.
	/// </summary>
	private void OnBattleField(object sender, System.EventArgs e)
	{
		if(this == null || sender == null)
			return;
		
		PendingBattleData attack = new PendingBattleData();
		attack.character = opponent;
		attack.parameters = sender as Dictionary<string, object>;
		
		AttackResultParser parser = new AttackResultParser(sender as Dictionary<string, object>, false, false);
		
		World.AssignScreen(EScreenID.battlefield, new ScreenState(), attack);
	}

	private	void Awake()
	{
		// Sets the tutorial step and sends it while the ARENA flag is still clear.
		// OnFirstDoedBatlle sets that flag after the first successful attack.
		if(World.GetCharacter().InTutorial && !World.Progression.IsFlagClear("ARENA"))
		{
			World.Progression.SetStep(23u);			
			ServerHandler.QueuePacket(new SetTutorialStepPacket(World.Progression.Flags));
			
		}
		inputSearchName.SetDefaultText(Locale.GetText(ELocaleID.ARENA_MAIN_INPUTNAMEDEFTEXT));
				
		// Draws the fight pips once at start. SetActiveFightTransform ignores both arguments and
		// reads the character directly.
		SetActiveFightTransform (0, 0);
		
		m_OnlineFrameHandler.gameObject.SetActiveRecursively(false);
		
		// This runs before any search reply, so the gift box is normally hidden here. OnPageUpdate
		// shows it later for a suitable opponent.
		if(m_GiftBox != null && opponent != null && opponent.CurrRace != ERace.zombie)
		{
			if(IsGiftVisible(opponent))
			{
				m_GiftBox.gameObject.SetActiveRecursively(true);
				m_GiftBox.SendMessage("SetPlayer", opponent);
			}
		}
		else if(m_GiftBox != null)
		{
			m_GiftBox.gameObject.SetActiveRecursively(false);
		}
		
		// Oracle and search buttons start disabled. OnPageUpdate enables them once a search reply
		// arrives.
		EnableOracleButton(false);
		EnableControllButton(false);

		// Redraws the pips whenever the character's fights change. OnDestroy removes this
		// callback.
		World.GetCharacter().AddFightsChanged(new ProgressCallback(SetActiveFightTransform));
	}
		
	private	void OnTutorClose()
	{
		// Reapplies the last window and refreshes the cost labels.
		SetCurWindow(oldWindow);
		InitCostLabel();
	}
	
	private	void TutorialIsCanceled()
	{
		// Undoes the gray tutorial look of the oracle button when an opponent is shown, then
		// starts a search as if the first search button had been clicked.
		if(opponent != null)
		{
			oracleButton.GetComponent<BoxCollider>().isTrigger = false;
			oracleButton.GetComponent<UISprite>().color = Color.white;
		}
		OnFindClick(searchButton1.gameObject);
	}
	
	/// <summary>
	/// Rebuilds the pips only when the maximum is not 5. It keeps the first UISlicedSprite as a
	/// template, destroys the others, sets the template width to 120 / max and clones it max times
	/// into the same grid. With a maximum of 4, the width and cellWidth become 30 and four clones
	/// are added.
	/// </summary>
	private	void SetActiveFightTransform(int max, int fight)
	{
		int MaxFights = World.GetCharacter().max_available_fights;

		if(MaxFights != 5)
		{
			UISlicedSprite[] sprites = fightsGrid.GetComponentsInChildren<UISlicedSprite>();
			Transform sprite = null;
			if(sprites.Length > 1)
			{
				sprite = sprites[0].transform;
				for(int i = 1; i < sprites.Length; i++)
				{
					Destroy(sprites[i]);
				}
			}
			
			if(sprite != null)
			{
				float size = 120f / MaxFights;
				
				Vector3 scale = sprite.localScale;
				scale.x = size;
				sprite.localScale = scale;
				
				for(int i = 1; i <= MaxFights; i++)
				{
					GameObject go = (GameObject)Instantiate(sprite.gameObject);
					go.transform.parent = sprite.parent;
					go.transform.localScale = sprite.localScale;
				}
				fightsGrid.cellWidth = size;
				fightsGrid.repositionNow  = true;
			}
		}
		
		// The slider equals fights / max_available_fights; 3 of 4 gives 0.75. The gray bar width
		// equals fullSize.x * max_fights / max_available_fights; with fullSize.x 120, max_fights 3
		// and 4 available, that is 90.
		progressFights.sliderValue = 1.0f / MaxFights * World.GetCharacter().fights;
		TransformTools.LocalScaleX(fightsForegraundGray.transform, progressFights.fullSize.x * 1.0f / World.GetCharacter().max_available_fights * World.GetCharacter().max_fights);
	}
	
	public UIProgressBarColored progressFights;
	public UIGrid	fightsGrid;
	public UISlicedSprite fightsForegraundGray;
	
	private void OnFightsClick(GameObject sender)
	{
		// Creates a popup as a child of the clicked object, with the current and maximum fights
		// substituted into the localized text.
		GameObject fightsToolTipObj = new GameObject("fight_popup");
		SlotMashinePopup popup  = fightsToolTipObj.AddComponent<SlotMashinePopup>();
		fightsToolTipObj.transform.parent = sender.transform;
		fightsToolTipObj.transform.localPosition = sender.transform.localPosition;
		fightsToolTipObj.transform.localScale	 = Vector3.one;
		string message = Locale.GetText(ELocaleID.FIGHTS_DESCRIPTION_SHORT).Replace("&value", World.GetCharacter().fights.ToString()).Replace("&maxvalue", World.GetCharacter().max_fights.ToString());
		popup.Init(message, 30f);	
	}
	
	protected override void Start()
	{
		base.Start();
		
		// Hides the zombie chance panel unless the current opponent is a zombie.
		if(m_LabelZombieChance != null && m_LabelZombieChance.transform.parent != null)
		{
			if(opponent == null || opponent.CurrRace != ERace.zombie)
			{
				m_LabelZombieChance.transform.parent.gameObject.SetActiveRecursively(false);
			}
		}

		inputSearchName.maxChars = 15;

		m_FriendToolTip.SetActiveRecursively(false);
		if(opponent != null)
		{
			m_FriendToolTip.SetActiveRecursively(opponent.IsReady);
		}
		NoOpponentPanel.gameObject.SetActiveRecursively(false);
		LabelNotOpponent918.gameObject.SetActiveRecursively(false);


		UpdateClipOpponentGUI();
		
		// Must run before any handler that reads hero, such as OnTabClick, the oracle checks or
		// DoedBatlle.
		hero = World.GetCharacter();
		skillsArena.InitHero(hero);
		
		// Outside the tutorial, the last window is reopened. In the tutorial, OnTutorClose reopens
		// it later.
		if(!World.GetCharacter().InTutorial)
		{
			SetCurWindow(oldWindow);
		}
		InitCostLabel();
		
		// With no opponent yet, attack stays off until OnPageUpdate receives one.
		if(opponent == null)
		{
			buttonAttack.IsEnable = false;
		}
	}

	internal void Init()
	{
		// Sets the placeholder only when no auto-search name is pending, so the pending name is
		// not overwritten.
		if(AutoSearchName == string.Empty)
			searchName.transform.parent.GetComponent<UIInput>().SetDefaultText(Locale.GetText(searchName.LocaleID));

		UpdateClipOpponentGUI();

		hero = World.Instance.Character;
		// Chooses among three starts: restore the saved state and redraw it through OnPageUpdate
		// as if the server had just returned that opponent, run a pending search by name, or
		// request a random opponent.
		if(tempOpponent != null)
		{
			RestoreSavedCopyArenaState();
			OnPageUpdate(opponent, null);
		}
		else if(AutoSearchByName)
		{
			oldWindow = 1;
			searchName.text 	  = AutoSearchName;
			searchName.LocaleID = 0;
			AutoSearchName 		  = string.Empty;
			AutoSearchByName	  = false;
			
			OnFindClick(searchButton1.gameObject);
		}
		else
		{
			Packet p = new FindOpponentPacket(ESearchOpponentType.random, null);
			
			ServerHandler.QueuePacketWithCallback(p,
				new EventHandler(OnPageUpdate));
		}
	}

	private void InitCostLabel()
	{
		// Skill and name searches are always shown as costing 1, which matches the gold of at
		// least 1 that OnFindClick requires.
		labelCostBySkill.text = Locale.GetText(ELocaleID.MSG_COST_ATTACK_ARENA).Replace("&value", "1");
		labelCostByName.text  = Locale.GetText(ELocaleID.MSG_COST_ATTACK_ARENA).Replace("&value", "1");
		
		var preSearchOpponentResult = (SearchOpponentPrice)PriceRegistry.GetPrice(ConfigKey.SearchOpponent);
		// Index 0 of the zombie price is gold and index 1 is shrooms. Each part is added only when
		// it is nonzero. Gold 0 and shrooms 5 gives only the shroom fragment; both zero leaves the
		// value empty.
		var cost_shroom = preSearchOpponentResult.m_Zombie.cost_[1];
		var cost_gold	= preSearchOpponentResult.m_Zombie.cost_[0];
		
		string strCost = string.Empty;
		if(cost_gold != 0)
		{
			strCost += "[e9b93d]" + cost_gold + "[-] [i:i_gold] ";
		}
		
		if(cost_shroom != 0)
		{
			strCost += "[dc66c2]" + cost_shroom + "[-] [i:i_shroo] ";
		}
		

		// Cached here because SetCurWindow compares experience against it without reading the
		// price registry again.
		zombieShrooms = cost_shroom;
		labelCostZombie.text = Locale.GetText(ELocaleID.MSG_COST_ATTACK_ZOMBIE).Replace("&value", strCost);
	}

	private void SetCurTab(int id)
	{
		// Selects exactly the tab whose index equals id. With an id outside 0 to 2, no tab is
		// selected.
		if(tabs[0] != null && tabs[0].GetComponentInChildren<UITabButton>() != null)
			tabs[0].GetComponentInChildren<UITabButton>().isSelected = (0 == id);
		
		if(tabs[1] != null && tabs[1].GetComponentInChildren<UITabButton>() != null)
			tabs[1].GetComponentInChildren<UITabButton>().isSelected = (1 == id);
		
		if(tabs[2] != null && tabs[2].GetComponentInChildren<UITabButton>() != null)
			tabs[2].GetComponentInChildren<UITabButton>().isSelected = (2 == id);
	}
	
	private void SetCurWindow(int id)
	{
		// Recorded first, because CalculateTypeOpponent, OnZombieUpdateInfo and
		// SaveTempCopyArenaState all read oldWindow.
		oldWindow = id;
		NGUITools.SetActiveTransform(Windows, id);
		SetCurTab(id);
		
		// For the zombie window, AddZombieLable runs first so InitCostLabel can refresh
		// zombieShrooms before the comparison. The third search button is enabled only when
		// experience is at least that price; otherwise it also takes the disabled color.
		if(id == 2)
		{
			AddZombieLable();
			searchButton3.IsEnable = (World.GetCharacter().GetExperience() >= zombieShrooms);
			searchButton3.ColorNormal = (World.GetCharacter().GetExperience() >= zombieShrooms ? searchButton3.ColorNormal : searchButton3.ColorDisable);
		}
		else
		{
			// Leaving the zombie window stops the periodic price refresh in Update.
			IsAddZombieLable = false;
		}
	}

	private void AddZombieLable(){
		var searchOpponent = (SearchOpponentPrice)PriceRegistry.GetPrice(ConfigKey.SearchOpponent);
		// Runs only when a price entry exists and names a zombie reward item. An empty item is
		// created only to turn the title ids into TitleText.
		if(searchOpponent != null && searchOpponent.m_ZombieItemKey != string.Empty)
		{
			ZombieActive(searchOpponent.m_NextZombieTime);
			Item item = Item.CreateEmpty();
			item.TitleIds = searchOpponent.m_ZombieItemTitle;
			ItemZombieTitle(searchOpponent.m_ZombieChanceGetItem, item.TitleText);
			InitCostLabel();
		}
	}

	[SerializeField]
	private UILabel m_LabelZombieChance;

	[SerializeField]
	private UILabel m_ItemZombieDesc;

	private void ZombieActive(int m_NextZombieTime){
		IsAddZombieLable = true;
		// Called from AddZombieLable, so each price refresh that passes through AddZombieLable
		// reschedules the next one.
		valueActive = m_NextZombieTime;
		// valueActive is in the units of World.GetServerTime(). For example, a time of 100 with an
		// interval of 30 schedules the next price refresh at 130.
		nextUpdate = World.GetServerTime() + valueActive;

	}
	private void OnTabClick(int idx)
	{
		SetCurWindow(idx);

		// Hidden on every tab change and shown again only on the zombie tab when the current
		// opponent is a zombie.
		if(m_LabelZombieChance != null && m_LabelZombieChance.transform.parent != null)
		{
			m_LabelZombieChance.transform.parent.gameObject.SetActiveRecursively(false);
		}

		if(idx == 2)
		{
			if(m_LabelZombieChance != null && m_LabelZombieChance.transform.parent != null && opponent != null)
			{
				if(opponent.CurrRace == ERace.zombie)
				{
					m_LabelZombieChance.transform.parent.gameObject.SetActiveRecursively(true);
				}
			}

			// With no free bag slot, a warning dialog appears. Its Ok button calls StartSearch
			// directly through dlg_zombie_search.
			int on_hand_shroom = hero.GetInventory().CountFreeSlots(HeroBagFiltr.bag);
			if(on_hand_shroom == 0)
			{
				Dlg.ShowDialogWindowNGUI(EWindowMsgId.ZOMBIE_BAG_FULL,
					new ButtonResultHandler(dlg_zombie_search));
			}
		}
	}
	
	private void OnFindTypeClick(UICheckbox sender)
	{
		// Stores the clicked checkbox index, which CalculateTypeOpponent maps to a strength on the
		// next search.
		oldType = sender.Index;
	}
	
	private void SetActiveToggle(int idx)
	{
		oldType = idx;
		// Sets both isChecked and startsChecked so the choice also holds if the checkboxes
		// reinitialize.
		for(int i = 0; i < 3; i++)
		{
			toggles[i].GetComponent<UICheckbox>().isChecked = (i == idx);
			toggles[i].GetComponent<UICheckbox>().startsChecked = (i == idx);
		}
		
		switch (idx)
		{
		case 0:	_searchOpponentType = ESearchOpponentType.weak; 	break;
		case 1: _searchOpponentType = ESearchOpponentType.equal; 	break;
		case 2: _searchOpponentType = ESearchOpponentType.strong; break;
		}
	}
	
	private void OnAttackClick(GameObject go)
	{
		// Controls are disabled before DoedBatlle. Its early exits for fights, life and level turn
		// them back on.
		buttonAttack.IsEnable = false;
		
		EnableControllButton(false);
		DoedBatlle();
	}
	
	private void CalculateTypeOpponent()
	{
		// Starts from random. In window 0, oldType 0, 1 and 2 become weak, equal and strong, and
		// any other value stays random. Windows other than 0 to 2 also stay random.
		_searchOpponentType = ESearchOpponentType.random;
		
		switch (oldWindow)
		{
		case 0: // random
			if(oldType == 1) _searchOpponentType = ESearchOpponentType.equal;
			else if(oldType == 2) _searchOpponentType = ESearchOpponentType.strong;
			else if(oldType == 0) _searchOpponentType = ESearchOpponentType.weak;

			break;
			
		case 1: // by name
			_searchOpponentType = ESearchOpponentType.name;
			break;
			
		case 2: // by zombie
			_searchOpponentType = ESearchOpponentType.zombie;
			break;
		}
	}

	//Way to priest(Оракул)
	private void OnOracleClick(GameObject go)
	{
		// Checks run in this order: hero life below 3% of maximum (2 of 100 is blocked, 3 of 100
		// passes), opponent life below 3%, then the server's too_weak or too_strong marks. The
		// tutorial skips these checks but not the fights check.
		if(!hero.InTutorial && (float)hero.GetLife() / (float)hero.GetMaxLife() * 100.0f < 3.0f)
		{
			Dlg.ShowDialogWindowNGUI(EWindowMsgId.P3_UP_NEW,
				EventDialogOracle);
			return;
		}
		if (!hero.InTutorial && (float)opponent.GetLife() / (float)opponent.GetMaxLife() * 100.0f < 3.0f)
		{
			Dlg.ShowDialogWindowNGUI(EWindowMsgId.RRDIC);
			return;
		}
		if (!hero.InTutorial && opponent.ServerItemKey == "too_weak")
		{
			Dictionary<string,string> parametres = new Dictionary<string,string>();
				parametres.Add("level",opponent.GetLevel().ToString());
			Dlg.ShowDialogWindowNGUI (EWindowMsgId.TOO_WEAK, parametres, null);
			return;
		}
		if (!hero.InTutorial && opponent.ServerItemKey == "too_strong")
		{
			Dictionary<string,string> parametres = new Dictionary<string,string>();
				parametres.Add("level",opponent.GetLevel().ToString());
			Dlg.ShowDialogWindowNGUI (EWindowMsgId.TOO_STRONG, parametres, null);
			return;
		}
		// Out of fights: TIME_OUT_FIGHTS when max_fights is above 2, otherwise NO_FIGHTS, whose
		// potion and merchant buttons EventDialogOracle handles.
		if(hero.fights <= 0)
		{
			if(hero.max_fights > 2)
			{
				Dlg.ShowDialogWindowNGUI(EWindowMsgId.TIME_OUT_FIGHTS);			
			}
			else
			{
				Dlg.ShowDialogWindowNGUI(EWindowMsgId.NO_FIGHTS,
					EventDialogOracle);
			}
			return;
		}
		
		// Index 1 of the prediction price is shown as the shroom cost and is checked again in
		// dlg_oracle_btnquery.
		var predictionPrice = (PredicationPrice)PriceRegistry.GetPrice(ConfigKey.predication_price);
		
		var par = new WrapWndParams()
		{
			WindowId = ELocaleID.WINDOW_TITLE_ORACLE,
			Message = Locale.GetText(ELocaleID.WINDOW_TITLE_ORACLE),
			IconName = "ib_oracle",
			sound = EDialogSound.ui_pop_up,
			Buttons = new ArrayList(){EButton.Get_Predication, EButton.Back},
			Caption = Locale.GetText(ELocaleID.ORACLE_MAIN_TEXTLABEL) + "\n\n\n" + Locale.GetText(ELocaleID.ARENA_ORACLE_COST) + "  " + ColorManager.GetColorNGUI(EColor.shrooms) + predictionPrice.cost[1].ToString() + "[-][i:i_shroo]",
			ResultHandler = dlg_oracle_btnquery
		};
		Dlg.ShowDialogWindowNGUI(par);
	}
	
	bool dlg_oracle_btnquery(object sender, EButton result)
	{
		if(result == EButton.Get_Predication)
		{
			var predictionPrice = (PredicationPrice)PriceRegistry.GetPrice(ConfigKey.predication_price);
			
			// Experience is compared with the shroom cost locally, and the forecast is requested
			// only when it suffices. Every button closes the dialog because true is returned.
			if(hero.GetExperience() >= predictionPrice.cost[1])
			{
				Packet packet = new ForecastPacket(opponent.m_UserID_int);
				ServerHandler.QueuePacketWithCallback(packet,
					new EventHandler(OnOraclePrediction));
			}
			else
			{
				var wndParams = new WrapWndParams()
				{
					WindowId = ELocaleID.NOT_ENOUGH_SHROOMS,
					Message = Locale.GetText(ELocaleID.NOT_ENOUGH_SHROOMS),
					IconName = "ib_oracle",
					sound = EDialogSound.ui_neudacha,
					Buttons = new ArrayList(){EButton.Ok},
					Caption = Locale.GetText(ELocaleID.ARENA_MSGBOX_TEXT_BUYMUSH4ORACLE),
				};
				Dlg.ShowDialogWindowNGUI(wndParams);
			}
		}
		return true;
	}

	private void OnOraclePrediction(object sender, System.EventArgs e)
	{
		if (this == null || sender == null)
			return;

		// Error 13010 repeats the out-of-fights dialogs, 13008 shows NO_MONEY, and other error
		// codes show nothing.
		if (sender is ServerErrorResponse)
		{
			if (((ServerErrorResponse) sender).ErrorCode == 13010)
			{
				if(hero.max_fights > 2)
				{
					Dlg.ShowDialogWindowNGUI(EWindowMsgId.TIME_OUT_FIGHTS);
				}
				else
				{
					Dlg.ShowDialogWindowNGUI(EWindowMsgId.NO_FIGHTS,
						EventDialogOracle);
				}
			}
			else if (((ServerErrorResponse) sender).ErrorCode == 13008)
			{
				Dlg.ShowDialogWindowNGUI(EWindowMsgId.NO_MONEY);
			}
			return;
		}

		// On success the reply is a boxed int, which is shown as the predicted value.
		int exp = (int)sender;

		var winParams = new WrapWndParams()
		{
			WindowId = ELocaleID.WINDOW_TITLE_ORACLE_RESULT,
			Message = Locale.GetText(ELocaleID.WINDOW_TITLE_ORACLE_RESULT),
			IconName = "ib_oracle",
			sound = EDialogSound.ui_pop_up,
			Buttons = new ArrayList() { EButton.Back },
			Caption = Locale.GetText(ELocaleID.ORACLE_RESULT_TEXTLABEL) + "\n\n" + Locale.GetText(ELocaleID.ORACLE_TEXT4WND).Replace("&value", exp.ToString()),
		};
		Dlg.ShowDialogWindowNGUI(winParams);
	}

	//Way to query(Start search), query(поиск)
	private void OnFindClick(GameObject go)
	{
		// The type is recomputed from the current window and toggle. A zombie search needs
		// experience of at least the shroom price, then gold of at least the gold price, checked
		// in that order. Every other type needs at least 1 gold.
		CalculateTypeOpponent();
		
		if(_searchOpponentType == ESearchOpponentType.zombie)
		{
			var searcOpponent = (SearchOpponentPrice)PriceRegistry.GetPrice(ConfigKey.SearchOpponent);
			if(hero.GetExperience() < searcOpponent.m_Zombie.cost_[1])
			{
				Dlg.ShowDialogWindowNGUI(EWindowMsgId.SHOP_MUSHROOM_MORE);
				return;
			}
			else if(hero.GetGold() < searcOpponent.m_Zombie.cost_[0])
			{
				Dlg.ShowDialogWindowNGUI(EWindowMsgId.SHOP_GOLD_MORE_2);
				return;
			}
		}
		else if(_searchOpponentType != ESearchOpponentType.zombie && hero.GetGold() < 1)
		{
			Dlg.ShowDialogWindowNGUI(EWindowMsgId.SHOP_GOLD_MORE_2);
			return;
		}
		
		if(_searchOpponentType == ESearchOpponentType.name)
		{
			// A name search stops quietly when the field still shows the placeholder text or is
			// blank after trimming.
			if(searchName.text == searchName.transform.parent.GetComponent<UIInput>().GetDefaultText())
			{
				return;
			}
			
			if(searchName.text.Trim() == string.Empty)
			{
				return;
			}
		}
		
		StartSearch();
	}

	private bool dlg_zombie_search(object sender, EButton bt)
	{
		// Only Ok starts the search; any other button just closes the dialog.
		if(bt == EButton.Ok)
		{
			StartSearch();
		}
		return true;
	}

	private void StartSearch()
	{
		// Buttons go off before the request so a second search cannot be queued. OnPageUpdate
		// turns them back on.
		EnableControllButton(false);
		buttonAttack.IsEnable = false;
		Camera.mainCamera.SendMessage("ResetCamera2D");
		DoSearch();
	}

	private bool EventDialogOracle(object sender, EButton bt)
	{
		// Potion goes to the hero inventory and Merchant to the merchant screen, each after saving
		// the arena state so Init can restore it. Other buttons only close the dialog.
		switch (bt)
		{
		case EButton.Use_Potion:
			SaveTempCopyArenaState();
			World.AssignScreen(EScreenID.hero, new ScreenState(), StatsPage.heroinventory);
			break;
		case EButton.Merchant:
			SaveTempCopyArenaState();
			World.GoToScreenWithData(EScreenID.merchant, new ScreenState());
			break;
		}
		return true;
	}
		
	private void EnableOracleButton(bool _enable = true)
	{
		// In the tutorial the button is forced gray and its trigger flag set, whatever the
		// argument. Outside it, only the trigger flag is set, to the opposite of _enable.
		if(World.GetCharacter().InTutorial)
		{
			oracleButton.GetComponent<BoxCollider>().isTrigger = true;
			oracleButton.GetComponent<UISprite>().color = Color.gray;
			return;
		}
		oracleButton.GetComponent<BoxCollider>().isTrigger = !_enable;
	}

	private void DoSearch()
	{
		EnableOracleButton(false);
		
		if(World.UseDebugLog)
			Debug.LogWarning("Opponent type = "+_searchOpponentType);
		
		// enemyName is sent only for name searches, as typed and untrimmed. It stays null for
		// every other type.
		string enemyName = null;
		if(_searchOpponentType == ESearchOpponentType.name)
		{
			enemyName = searchName.text;
			
			if(enemyName.Trim() == string.Empty)
			{
				return;
			}
		}
		
		// Hides and clears the previous opponent's figure, online frame and friend tooltip before
		// the request, so stale data is not shown while waiting.
		oppClipAnimation.Visible = false;
		oppClipAnimation.Enable  = false;
		oppClipAnimation.SpriteClip.ResetTextures();
		m_OnlineFrameHandler.gameObject.SetActiveRecursively(false);
		m_FriendToolTip.SetActiveRecursively(false);
		
		Packet packet = new FindOpponentPacket(_searchOpponentType, enemyName);
		ServerHandler.QueuePacketWithCallback(packet, 
			new EventHandler(OnPageUpdate));
	}

	private void OnPageUpdate(object sender, System.EventArgs e)
	{
		if(this == null)
			return;

		// Controls come back on for both outcomes. Any reply that is not a CharacterInfo,
		// including an error response, counts as no opponent.
		buttonAttack.IsEnable = true;
		
		EnableControllButton();
		
		if(sender is CharacterInfo)
			opponent = sender as CharacterInfo;
		else
			opponent = null;
		
		// The empty state hides the name, attack button and skills, shows the no-opponent panels
		// and uses the random icon.
		if(opponent == null)
		{
			m_FriendToolTip.SetActiveRecursively(false);
			m_OnlineFrameHandler.gameObject.SetActiveRecursively(false);

			NoOpponentPanel.gameObject.SetActiveRecursively(true);
			NameBg.gameObject.SetActiveRecursively(false);
			buttonAttack.gameObject.SetActiveRecursively(false);
			LabelNotOpponent918.gameObject.SetActiveRecursively(true);
			skillsTransform.gameObject.SetActiveRecursively(false);

			labelOppName.text = string.Empty;
			labelOppLevelRace.text = string.Empty;
			skillsArena.Init(null);

			EnableControllButton();

			spriteOppType.spriteName = TextureManager.GetTexture(ESearchOpponentType.random);
			if(m_GiftBox != null)
			{
				m_GiftBox.gameObject.SetActiveRecursively(false);
			}
			return;
		}
		
		if(m_GiftBox != null)
		{
			if(opponent != null && opponent.CurrRace != ERace.zombie && IsGiftVisible(opponent))
			{
				m_GiftBox.gameObject.SetActiveRecursively(true);
				m_GiftBox.SendMessage("SetPlayer", opponent);
			}
		}
		
		EnableOracleButton();
		
		NoOpponentPanel.gameObject.SetActiveRecursively(false);
		NameBg.gameObject.SetActiveRecursively(true);
		buttonAttack.gameObject.SetActiveRecursively(true);
		LabelNotOpponent918.gameObject.SetActiveRecursively(false);
		skillsTransform.gameObject.SetActiveRecursively(true);

		m_FriendToolTip.SetActiveRecursively(false);
		m_FriendToolTip.SetActiveRecursively(opponent.IsReady);

		if(opponent.CurrRace != ERace.zombie)
		{
			m_OnlineFrameHandler.gameObject.SetActiveRecursively(true);
			m_OnlineFrameHandler.SetStatus(opponent.IsOnline);
		}

		UpdateUIGUI();

		// Установка фильтра оппонентов в зависимости от ответа сервера.
		ESearchOpponentType opponentType = ESearchOpponentType.equal;
		
		// "strong" is checked before "weak", so a key containing both ends as weak. "too_strong"
		// becomes strong, and a key with neither stays equal.
		if(opponent.ServerItemKey.Contains("strong"))
			opponentType = ESearchOpponentType.strong;
		
		if(opponent.ServerItemKey.Contains("weak"))
			opponentType = ESearchOpponentType.weak;

		// Only random searches move the toggle to the server's classification, so the next search
		// by strength asks for the kind that was just found.
		if(_searchOpponentType == ESearchOpponentType.random)
		{
			switch (opponentType)
			{
			case ESearchOpponentType.equal:  SetActiveToggle(1); break;
			case ESearchOpponentType.strong: SetActiveToggle(2); break;
			case ESearchOpponentType.weak:   SetActiveToggle(0); break;
			}
		}
		
		// A zombie result forces the zombie type so the icon and gift box follow it, whatever
		// search produced it.
		if(opponent.CurrRace == ERace.zombie)
			_searchOpponentType = ESearchOpponentType.zombie;
		
		if(m_GiftBox != null)
		{
			m_GiftBox.gameObject.SetActiveRecursively(!(_searchOpponentType == ESearchOpponentType.zombie));
		} 

		string iconName = string.Empty;
		// Every non-zombie type uses the icon of the server's classification. The zombie case also
		// refreshes the cost labels.
		switch (_searchOpponentType)
		{
		case ESearchOpponentType.random:
			iconName = TextureManager.GetTexture(opponentType);
			break;
		case ESearchOpponentType.strong:
			iconName = TextureManager.GetTexture(opponentType);
			break;
		case ESearchOpponentType.weak:
			iconName = TextureManager.GetTexture(opponentType);
			break;
		case ESearchOpponentType.equal:
			iconName = TextureManager.GetTexture(opponentType);
			break;
		
		case ESearchOpponentType.zombie:
			InitCostLabel();
			iconName = TextureManager.GetTexture(ESearchOpponentType.zombie);
			break;
		
		case ESearchOpponentType.name:
			iconName = TextureManager.GetTexture(opponentType);
			break;
		}
		
		spriteOppType.spriteName = iconName;
		spriteOppType.MakePixelPerfect();
	}
	
	private	void	ItemZombieTitle(string m_ZombieChanceGetItem, string title)
	{
		// Substitutes the reward title into &item and the chance text into &value.
		var itemDesc = Locale.GetText(ELocaleID.ZOMBIE_CONTINUE);
		itemDesc = itemDesc.Replace("&item", title);
		itemDesc = itemDesc.Replace("&value", m_ZombieChanceGetItem);
		m_ItemZombieDesc.text = itemDesc;
	}

	private void UpdateZombieUI()
	{
		// Runs only for zombie opponents, through UpdateUIGUI, and only when a zombie reward item
		// is configured. opponent is read without a null check.
		var searchOpponent = (SearchOpponentPrice)PriceRegistry.GetPrice(ConfigKey.SearchOpponent);

		if(searchOpponent != null && searchOpponent.m_ZombieItemKey != string.Empty)
		{
			if(m_LabelZombieChance != null && m_LabelZombieChance.transform.parent != null)
			{
				m_LabelZombieChance.transform.parent.gameObject.SetActiveRecursively(true);
			}

			Item item = Item.CreateEmpty();
			item.TitleIds = searchOpponent.m_ZombieItemTitle;
			// The reward item is built from the opponent's item key. Its placeholder is then taken
			// from the key itself and replaces the ingredient default.
			item.TextureName = item.Key = opponent.ItemKey;

			item.PlaceHolder = EPlaceHolder.ingredient;
			item.SecondaryHolder = ItemHolders.invalid;
			item.PrimaryHolder = ItemHolders.invalid;
			
			EPlaceHolder where = Item.GetPlaceHolderFromKey(item.Key);
			
			item.PlaceHolder = where;
			
			ItemZombieTitle(searchOpponent.m_ZombieChanceGetItem, item.TitleText);
			
			m_LabelZombieChance.text = Locale.GetText(ELocaleID.ZOMBIE_ZOMBIE_CHANCE).Replace("&value", opponent.ItemChance.ToString());
			
			// A nonzero placeholder is equipped on the opponent at slot where - 1; a placeholder
			// value of 3 gives slot 2.
			if(where != 0 && opponent != null)
			{
				opponent.PlaceItem(item, ItemLocation.equip, (int)where-1);
			}
		}
	}
	
	private void UpdateUIGUI()
	{
		// Requires a non-null opponent. The second line reads as the level text, the level number
		// and the race name, separated by spaces.
		labelOppName.text  = opponent.GetPlayerName();
		labelOppLevelRace.text = Locale.GetText(ELocaleID.WINDOW_CHARACTER_LVL)
			+ " " + opponent.GetLevel() 
			+ " " + World.GetRaceName(opponent.CurrRace);

		skillsArena.Init(opponent);
		
		if(opponent.CurrRace == ERace.zombie)
		{
			UpdateZombieUI();	
		}
		LoadDescriptionOpponentClipGUI();
	}
	
	private bool IsGiftVisible(CharacterInfo m_Opponent)
	{
		// No gift box in the tutorial, for bosses or zombies, or without an opponent.
		if(World.GetCharacter().InTutorial)
		{
			return false;
		}
		
		if(m_Opponent != null)
		{
			return !(m_Opponent.CurrRace == ERace.boss || m_Opponent.CurrRace == ERace.zombie);
		}
		
		return false;
	}
	
	private void UpdateClipOpponentGUI()
	{
		// Built once and hidden. Its frame-ready callback loads the current opponent's look, which
		// does nothing until an opponent exists.
		if(oppClipAnimation == null)
		{
			oppClipAnimation = new GUIJalrizo.AnimationsGUI(transform);
			oppClipAnimation.Rect = new Rect(8.5f, 19.16667f, 25f, 72.91666f);
			oppClip = SpriteAnimationUtility.LoadClipFromFile("hero_blank", false);
			oppClipAnimation.SpriteClip = oppClip;
			oppClipAnimation.Visible = false;
			oppClipAnimation.Init(transform, new EventHandler(FrameReadyClipOpponentGUI));
		}
	}
	
	private void FrameReadyClipOpponentGUI(object sender, System.EventArgs e)
	{
		LoadDescriptionOpponentClipGUI();
	}
	
	private void LoadDescriptionOpponentClipGUI()
	{
		if(opponent == null)
			return;
		
		if(oppClip == null)
			return;

		// If the atlas is still null after SetAtlas, the clip's Loaded event continues the chain;
		// otherwise it continues at once.
		oppClip.SetAtlas(opponent.GetAtlasSpriteName());
		oppClip.SetTextures(opponent.GetBoneSprites());
		if(oppClip.atlas == null)
		{
			oppClip.Loaded = new EventHandler(OnOppClipLoaded);
		}
		else
		{
			OnOppClipLoaded(null, null);
		}
	}

	private void OnOppClipLoaded(object sender, EventArgs e)
	{
		if (this == null)
		{
			return;
		}

		// The animation is initialized a second time with the opponent's clip. Its callback
		// finally starts and shows it.
		oppClipAnimation.SpriteClip = oppClip;
		oppClipAnimation.Init(transform, new EventHandler(FrameLoadedClipOpponentGUI));
	}

	private void FrameLoadedClipOpponentGUI(object sender, System.EventArgs e)
	{
		oppClipAnimation.Start(0);
		oppClipAnimation.Visible = true;
		oppClipAnimation.Enable  = true;
	}
	
	private void EnableControllButton(bool _enable = true)
	{
		// Switches all three search buttons together without rechecking the zombie price gate
		// applied in SetCurWindow.
		searchButton1.IsEnable = _enable;
		searchButton2.IsEnable = _enable;
		searchButton3.IsEnable = _enable;
	}
	
	//attack(Атака)
	private void DoedBatlle()
	{
		// The oracle goes off first. Every early exit below restores the attack, search and oracle
		// buttons. The checks run fights, hero life, opponent life, then too_weak and too_strong.
		EnableOracleButton(false);

		if(opponent == null)
			return;

		if(hero.fights <= 0)
		{
			if(hero.max_fights > 2)
			{
				Dlg.ShowDialogWindowNGUI(EWindowMsgId.TIME_OUT_FIGHTS);			
			}
			else
			{
				Dlg.ShowDialogWindowNGUI(EWindowMsgId.NO_FIGHTS,
					EventDialogOracle);
			}
			buttonAttack.IsEnable = true;
			EnableControllButton();
			EnableOracleButton();
			return;
		}
		
		if(!hero.InTutorial && (float)hero.GetLife() / (float)hero.GetMaxLife() * 100.0f < 3.0f)
		{
			Dlg.ShowDialogWindowNGUI(EWindowMsgId.P3_UP_NEW,
				EventDialogOracle);
			buttonAttack.IsEnable = true;
			EnableControllButton();
			EnableOracleButton();
			return;
		}
		if (!hero.InTutorial && (float)opponent.GetLife() / (float)opponent.GetMaxLife() * 100.0f < 3.0f)
		{
			Dlg.ShowDialogWindowNGUI(EWindowMsgId.RRDIC);
			buttonAttack.IsEnable = true;
			EnableControllButton();
			EnableOracleButton();
			return;
		}
		if (!hero.InTutorial && opponent.ServerItemKey == "too_weak")
		{
			Dictionary<string,string> parametres = new Dictionary<string,string>();
				parametres.Add("level",opponent.GetLevel().ToString());
			Dlg.ShowDialogWindowNGUI (EWindowMsgId.TOO_WEAK, parametres, null);
			buttonAttack.IsEnable = true;
			EnableControllButton();
			EnableOracleButton();
			return;
		}
		if (!hero.InTutorial && opponent.ServerItemKey == "too_strong")
		{
			Dictionary<string,string> parametres = new Dictionary<string,string>();
				parametres.Add("level",opponent.GetLevel().ToString());
			Dlg.ShowDialogWindowNGUI (EWindowMsgId.TOO_STRONG, parametres, null);
			buttonAttack.IsEnable = true;
			EnableControllButton();
			EnableOracleButton();
			return;
		}
		
		EnableOracleButton(false);
		
		
		// A zombie attack sends no target id, while a player attack sends the opponent's id. The
		// battlefield handler is marked active before sending and cleared again on any failure
		// reply.
		if(opponent.CurrRace == ERace.zombie)
		{
			ArenaBattleFieldHandler.IsActive = true;
			Packet packet = new AttackZombiePacket();
			ServerHandler.QueuePacketWithCallback(packet, 
				new EventHandler(OnFirstDoedBatlle));
		}
		else
		{
			ArenaBattleFieldHandler.IsActive = true;
			Packet packet = new AttackPacket(opponent.m_UserID);
			ServerHandler.QueuePacketWithCallback(packet, 
				new EventHandler(OnFirstDoedBatlle));
		}
	}
	
	private void OnFirstDoedBatlle(object sender, System.EventArgs e)
	{
		// Clears the active battlefield mark before returning, so a missing or late reply does not
		// leave it set.
		if(this == null || sender == null)	// dirty hack for null argument !
		{
			ArenaBattleFieldHandler.IsActive = false;
			return;
		}
		
		// Clears the shroom spinner state before branching on the outcome.
		World.Instance.m_SpinnerHandler.SetState("EatShroom", false);
		World.RemoveLoadedAssetKey("EatShroom");
		if(sender.GetType() == typeof(ServerErrorResponse))
		{
			ServerErrorResponse error = sender as ServerErrorResponse;
			
			// 13004 queues a BlankPacket, 13008 shows NO_MONEY, 13010 shows the out-of-fights
			// dialogs only if the hero really has no fights, and 12530 offers shrooms through
			// dlg_shop_mush_req_simple. Controls return for every error code.
			switch (error.ErrorCode)
			{
			case 13004:
				Packet psm = new BlankPacket();
				ServerHandler.QueuePacket(psm);
				break;
				
			case 13008:
				Dlg.ShowDialogWindowNGUI(EWindowMsgId.NO_MONEY);
				break;
				
			case 13010:
				if(hero.fights <= 0)
				{
					if(hero.max_fights > 2)
					{
						Dlg.ShowDialogWindowNGUI(EWindowMsgId.TIME_OUT_FIGHTS);			
					}
					else
					{
						Dlg.ShowDialogWindowNGUI(EWindowMsgId.NO_FIGHTS,
							EventDialogOracle);
					}
				}
				break;
				
			case 12530:
				Dlg.ShowDialogWindowNGUI(EWindowMsgId.SHOP_MUSHROOM_REQUEST,
					dlg_shop_mush_req_simple);
				break;
			}

			buttonAttack.IsEnable = true;
			EnableOracleButton();
			EnableControllButton();
			ArenaBattleFieldHandler.IsActive = false;
		}
		else
		{
			// The first successful tutorial attack sets the ARENA flag and advances the step,
			// which stops Awake from repeating its step.
			if(World.GetCharacter().InTutorial && World.Progression.IsFlagClear("ARENA"))
			{
				World.Progression.AddFlag(TutorialFlag.ARENA);
				World.Progression.SetStep(24u);
				ServerHandler.QueuePacket(new SetTutorialStepPacket(World.Progression.Flags));
			}
			
			PendingBattleData attack = new PendingBattleData();
			attack.character = opponent;
			attack.parameters = sender as Dictionary<string, object>;
			
			AttackResultParser parser = new AttackResultParser(sender as Dictionary<string, object>, false, false);
			
			// The screen is assigned first so GetCurrentScreenBase returns the battlefield screen
			// when the combat log is added.
			World.AssignScreen(EScreenID.battlefield, new ScreenState(), attack);
			(World.GetCurrentScreenBase() as BattleFieldScreen).AddCombatLogEntry(parser.GetBattleLog());
		}
	}
	
	private bool dlg_shop_mush_req_simple(object sender, EButton but)
	{
		if(but == EButton.EatShroom)
		{
			// With zero experience, eating is impossible, so cave and shop options are offered and
			// the controls restored. Otherwise the shroom packet is sent and the controls stay off
			// until the attack reply.
			if(hero.GetExperience() == 0)
			{
				Dlg.ShowDialogWindowNGUI(EWindowMsgId.SHOP_MUSHROOM_3DE_SHOP,
					dlg_shop_mush_friend_simple);
				buttonAttack.IsEnable = true;
				EnableControllButton();
				EnableOracleButton();
				return true;
			}
			
			EnableOracleButton(false);
			EatShroom();

			return true;
		}
		EnableControllButton();
		buttonAttack.IsEnable = true;
		return true;
	}
	
	private bool dlg_shop_mush_friend_simple(object sender, EButton but)
	{
		// The state is saved before any branch, so it is saved even when the dialog is closed
		// without choosing a screen.
		SaveTempCopyArenaState();
		if(but == EButton.Cave)
		{
			World.GoToScreenWithData(EScreenID.cave, new ScreenState());
			return true;
		}
		if(but == EButton.Dealer)
		{
			World.GoToScreenWithData(EScreenID.shrooms, new ScreenState());
			return true;
		}
		return true;
	}

	private void EatShroom()
	{
		// An empty id is sent when there is no opponent.
		string playerID = string.Empty;
		if(opponent != null)
		{
			playerID = opponent.m_UserID;
		}

		Packet packet = new EatShroomPacket(playerID);
		ServerHandler.QueuePacketWithCallback(packet, 
			new EventHandler(OnEnableShroom));
	}

	private void OnEnableShroom(object sender, System.EventArgs e)
	{
		if(this == null)
			return;

		// The attack is retried only when the fight timer has run out, that is, its remaining time
		// is 0 or less. It uses the same packets and callback as DoedBatlle.
		if(World.Instance.TimerServiceInstance.GetRemainingTime(ETimer.fight_timer) <= 0f)
		{
			if(opponent.CurrRace == ERace.zombie)
			{
				ArenaBattleFieldHandler.IsActive = true;
				Packet packet = new AttackZombiePacket();

				ServerHandler.QueuePacketWithCallback(packet, 
					new EventHandler(OnFirstDoedBatlle));
			}
			else
			{
				ArenaBattleFieldHandler.IsActive = true;
				Packet packet = new AttackPacket(opponent.m_UserID);
				
				ServerHandler.QueuePacketWithCallback(packet, 
					new EventHandler(OnFirstDoedBatlle));
			}
		}
	}
	
	private void Update()
	{
		if(progressBarArena != null)
		{
			float tickTimer = World.Instance.TimerServiceInstance.GetRemainingTime(ETimer.fight_timer);
			// 30 seconds left of 120 gives a slider value of 0.25. A timer that has run out shows
			// an empty bar.
			if(tickTimer <= 0)
			{
				progressBarArena.sliderValue = 0f;
			}
			else
			{
				progressBarArena.sliderValue = tickTimer / World.Instance.TimerServiceInstance.GetMaxTime(ETimer.fight_timer);
			}
			progressBarArena.CustomText = World.Instance.TimerServiceInstance.GetRemainingTimeText(ETimer.fight_timer);
		}
		// Polls prices once the scheduled server time passes, then reschedules at once so one
		// request is sent per interval.
		if(IsAddZombieLable && nextUpdate < World.GetServerTime()){
			DoPacketUpdateZombie();
			nextUpdate = World.GetServerTime() + valueActive;
		}
		
	}

	private void DoPacketUpdateZombie(){
		ServerHandler.QueuePacketWithCallback(new PricesPacket(),
			                         new EventHandler(OnZombieUpdateInfo));
	}

	private void OnZombieUpdateInfo(object sender, EventArgs e){
		// The reply is used only when the zombie window is still open. AddZombieLable then
		// reschedules through ZombieActive.
		if(this == null || oldWindow != 2)
			return;
		AddZombieLable();                                  
	}
	
	//set temporary variable of state, called before deinitialization(Установить временную переменную состояния, вызванный перед деинициализацией)
	private void SaveTempCopyArenaState()
	{
		// Init restores only when tempOpponent is non-null, so saving without an opponent leads to
		// a fresh random search on return.
		tempOpponent = opponent;
		tempTabNumber = oldWindow;
		tempTabFindOpponentNumber = oldType;
	}

	//restore saved variable of state, met after initialization(восстановить сохраненных переменное состояния, встретил после инициализации)
	private void RestoreSavedCopyArenaState()
	{
		// Cleared after use so a later Init runs a fresh search. The toggle is applied before the
		// window so SetCurWindow sees the restored strength.
		opponent = tempOpponent;
		m_FriendToolTip.SetActiveRecursively(opponent.IsReady);
		tempOpponent = null;
		EnableControllButton();
		SetActiveToggle(tempTabFindOpponentNumber);
		SetCurWindow(tempTabNumber);
		if(opponent.CurrRace != ERace.zombie)
		{
			m_OnlineFrameHandler.gameObject.SetActiveRecursively(true);
			m_OnlineFrameHandler.SetStatus(opponent.IsOnline);
		}
	}

	void OnDestroy()
	{
		// Removes the fights callback added in Awake. It then resets the camera, deletes the
		// opponent animation and clears the sprite animation cache.
		if(World.GetCharacter() != null)
			World.GetCharacter().RemoveFightsChanged(new ProgressCallback(SetActiveFightTransform));
		
		if(Camera.mainCamera != null)
			Camera.mainCamera.SendMessage("ResetCamera2D");
		if(oppClipAnimation != null)
			oppClipAnimation.Delete();

		SpriteAnimationUtility.ClearCache();
	}
}
