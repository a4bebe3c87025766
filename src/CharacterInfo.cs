/*
 * Holds the client-side state of one hero, either the local player or an opponent as chosen by the
 * side passed to the constructor. That state covers currencies, life, energy, fights, skills,
 * boost bonuses, appearance, building levels, inventory and timers. Server tables enter through
 * ApplyPlayerData, which looks each key up in the PlayerParams map built by InitPlayerParams and
 * runs the matching setter, then handles money, timers and the tutorial step only for the local
 * player. Many setters compare with the stored value and raise a callback that UI code subscribes
 * to through the Add/Remove pairs. Item data flows through LoadItemsFromServer and LoadItems into
 * the ItemInventory made by CreateBag, and boost bonuses are rebuilt from the loaded items.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class CharacterInfo
{
	public const int MIN_NAME_LENGTH = 3;
	public const int MAX_NAME_LENGTH = 16;
	/// <summary>
	/// Static, so it is shared by every CharacterInfo; while RandomizeAppearance runs, the race,
	/// gender, body and head setters on any instance skip their own callbacks, and a single
	/// appearanceChanged is raised at the end.
	/// </summary>
	internal static bool IsRandomizing;
	public string m_UserID = string.Empty;
	public int m_UserID_int;
	string m_Name = string.Empty;
	int curr_money1;
	int curr_experience;
	int curr_money3;
	int curr_money4;
	int curr_energy;
	int curr_life;
	int m_NewMessageCount;
	int guild_id;
	bool active;
	int magic_book;
	int wall_defence;
	internal bool IsReady;
	internal string GoldTreasuryActiveUntil = string.Empty;
	internal string ShroomsTreasuryActiveUntil = string.Empty;
	internal bool IsTemp;
	/// <summary>
	/// Overwritten by the "screen_id" server key; ItemSetScreenID unboxes the value with (int), so
	/// the server must send a boxed int there.
	/// </summary>
	internal EScreenID CurrentScreen = EScreenID.craft_hero;
	public BackUpCharacterInfo m_BackUpChar;
	/// <summary>
	/// Passed as the second argument of every energyChanged call, so listeners get current and
	/// maximum energy together.
	/// </summary>
	internal int MaxEnergy = 120;
	/// <summary>
	/// Replaced as a whole by SetUserData; the cast there throws InvalidCastException if the object
	/// is not a Dictionary&lt;string, object&gt;.
	/// </summary>
	internal Dictionary<string, object> ServerData;
	internal string Mail = string.Empty;
	internal string EncryptedPassword = string.Empty;
	internal string InviteCode = string.Empty;
	internal bool IsFriendly;
	/// <summary>
	/// Starts true; a from_vars update that lacks "in_tutorial" sets it to false, while a full load
	/// without the key leaves it as it was.
	/// </summary>
	internal bool InTutorial = true;
	internal bool IsBlocked;
	bool isMailConfirmedShown;
	internal string ServerItemKey = string.Empty;
	internal int PreviousLevelExperience;
	internal int NextLevelExperience;
	/// <summary>
	/// Filled by OnStatistics with one entry for every EStatistics value, zero where the server
	/// sent nothing.
	/// </summary>
	internal Dictionary<EStatistics, int> Statistics = new Dictionary<EStatistics, int>();
	internal int created_at;
	internal int referer_id;
	internal int wheel_last_play_time;
	internal int max_available_fights;
	internal int max_fights;
	internal int fights;
	internal bool IsOnline;
	int max_life;
	internal int ItemChance;
	/// <summary>
	/// ApplyPlayerData appends to this list for each "item_title" it receives, and nothing in this
	/// class clears it.
	/// </summary>
	internal List<int> ItemTitleIds = new List<int>();
	internal string ItemKey = string.Empty;
	bool dragonActive;
	internal PlayerInventory ResourceStore = new PlayerInventory();
	internal DragonRatingData PlayerStats = new DragonRatingData();
	/// <summary>
	/// Decides whether local-player side effects run: money, timers, tutorial, mail dialog, guild
	/// fetch, locale and the appearance callbacks only fire for TargetKind.self.
	/// </summary>
	TargetKind side;
	ItemInventory inventory;
	/// <summary>
	/// Maps a server field name to the handler that applies it; filled once by InitPlayerParams and
	/// read by ApplyPlayerData for every key of an incoming table.
	/// </summary>
	Dictionary<string, ObjectVarsCallback> PlayerParams = new Dictionary<string, ObjectVarsCallback>();
	/// <summary>
	/// Both tower arrays are indexed by tower level and are null until LoadTowerCosts fills them
	/// from the cost table.
	/// </summary>
	int[] towerBaseValues;
	int[] towerBonusValues;
	/// <summary>
	/// Set by the first ApplyPlayerData on the local player; until then SetLevel does not raise
	/// levelChangeRequested or start the prices request chain.
	/// </summary>
	bool isPlayerLoaded;
	/// <summary>
	/// Static and shared across instances: Awake sets it to false each time a CharacterInfo is
	/// built, and LoadBuildingLevels sets it to true.
	/// </summary>
	internal static bool BuildingsLoaded;
	internal BuildingTables BuildingTable;
	internal string SessionToken = string.Empty;
	internal HeroAvatarBuilder AppearanceGenerator;
	public HeroSkills m_Skils;
	/// <summary>
	/// LoadItems and LoadPlayerData replace this object rather than clear it, so code should read
	/// it through the field or GetBoostBonus each time instead of keeping a reference.
	/// </summary>
	public HeroSkills m_BoostBonusSkills = new HeroSkills();
	EGender m_Gender = EGender.male;
	ERace m_Race = ERace.elf;
	int BodyIndex;
	int HeadIndex;
	/// <summary>
	/// Keyed by building name strings, either EBuildings names or server keys; SetBuildingLevel
	/// inserts or overwrites, and GetBuildingLevelByName inserts a zero entry for any unknown name
	/// it is asked about.
	/// </summary>
	Dictionary<string, int> building_info = new Dictionary<string, int>();
	/// <summary>
	/// While IsDataReady is false, ApplyPlayerData stores the latest table in pending_data and
	/// pending_from_vars instead of applying it; a second table before ProcessDeferredData replaces
	/// the first.
	/// </summary>
	internal bool IsDataReady = true;
	Dictionary<string, object> pending_data;
	bool pending_from_vars;
	EventHandler statisticsLoaded;
	EventHandler updated;
	/// <summary>
	/// Static, so one subscription hears dragon state changes from every CharacterInfo instance; it
	/// is raised with null sender and null args.
	/// </summary>
	static EventHandler dragonChanged;
	NameCallback playerNameChanged;
	SkillValueCallback skillChanged;
	SkillValueCallback boostSkillChanged;
	IntCallback levelChanged;
	IntCallback levelChangeRequested;
	ProgressCallback energyChanged;
	ProgressCallback lifeChanged;
	TryValueHandler lifeChanging;
	EventHandler newMessageCountChanged;
	ProgressCallback goldChanged;
	ProgressCallback money4Changed;
	ProgressCallback experienceChanged;
	RaceCallback raceChanged;
	GenderCallback genderChanged;
	IntCallback bodyChanged;
	IntCallback headChanged;
	EventHandler appearanceChanged;
	ScreenLevelCallback buildingChanged;
	ProgressCallback experienceLevelChanged;
	ProgressCallback fightsChanged;
	EventHandler dataLoaded;
	EventHandler dataUpdated;
	EventHandler isActiveChanged;
	EventHandler userDataChanged;
	EventHandler itemsLoaded;
	IntCallback magicBookChanged;

	/// <summary>
	/// Order matters: Awake creates the inventory before Start subscribes OnEquipItemChange to it,
	/// and the Start-time appearanceChanged call finds no subscribers yet because none can be added
	/// before the constructor returns.
	/// </summary>
	internal CharacterInfo(TargetKind side)
	{
		this.side = side;
		Awake();
		Start();
		m_Skils = new HeroSkills();
		InitPlayerParams();
		m_Gender = EGender.male;
		m_Race = ERace.elf;
		AppearanceGenerator = new HeroAvatarBuilder(this);
		InitBuildings();
	}

	/// <summary>
	/// Each Add/Remove pair combines or removes a delegate on the private callback field; removing
	/// a handler that was never added leaves the field unchanged.
	/// </summary>
	internal void AddUpdated(EventHandler value)
	{
		updated += value;
	}
	internal void RemoveUpdated(EventHandler value)
	{
		updated -= value;
	}
	internal static void AddDragonChanged(EventHandler value)
	{
		dragonChanged += value;
	}
	internal static void RemoveDragonChanged(EventHandler value)
	{
		dragonChanged -= value;
	}
	internal void AddPlayerNameChanged(NameCallback value)
	{
		playerNameChanged += value;
	}
	internal void RemovePlayerNameChanged(NameCallback value)
	{
		playerNameChanged -= value;
	}
	internal void AddSkillChanged(SkillValueCallback value)
	{
		skillChanged += value;
	}
	internal void RemoveSkillChanged(SkillValueCallback value)
	{
		skillChanged -= value;
	}
	internal void AddBoostSkillChanged(SkillValueCallback value)
	{
		boostSkillChanged += value;
	}
	internal void RemoveBoostSkillChanged(SkillValueCallback value)
	{
		boostSkillChanged -= value;
	}
	internal void AddLevelChanged(IntCallback value)
	{
		levelChanged += value;
	}
	internal void RemoveLevelChanged(IntCallback value)
	{
		levelChanged -= value;
	}
	internal void AddLevelChangeRequested(IntCallback value)
	{
		levelChangeRequested += value;
	}
	internal void RemoveLevelChangeRequested(IntCallback value)
	{
		levelChangeRequested -= value;
	}
	internal void AddEnergyChanged(ProgressCallback value)
	{
		energyChanged += value;
	}
	internal void RemoveEnergyChanged(ProgressCallback value)
	{
		energyChanged -= value;
	}
	internal void AddLifeChanged(ProgressCallback value)
	{
		lifeChanged += value;
	}
	internal void RemoveLifeChanged(ProgressCallback value)
	{
		lifeChanged -= value;
	}
	internal void AddLifeChanging(TryValueHandler value)
	{
		lifeChanging += value;
	}
	internal void RemoveLifeChanging(TryValueHandler value)
	{
		lifeChanging -= value;
	}
	internal void AddNewMessageCountChanged(EventHandler value)
	{
		newMessageCountChanged += value;
	}
	internal void RemoveNewMessageCountChanged(EventHandler value)
	{
		newMessageCountChanged -= value;
	}
	internal void AddGoldChanged(ProgressCallback value)
	{
		goldChanged += value;
	}
	internal void RemoveGoldChanged(ProgressCallback value)
	{
		goldChanged -= value;
	}
	internal void AddMoney4Changed(ProgressCallback value)
	{
		money4Changed += value;
	}
	internal void RemoveMoney4Changed(ProgressCallback value)
	{
		money4Changed -= value;
	}
	internal void AddExperienceChanged(ProgressCallback value)
	{
		experienceChanged += value;
	}
	internal void RemoveExperienceChanged(ProgressCallback value)
	{
		experienceChanged -= value;
	}
	internal void AddRaceChanged(RaceCallback value)
	{
		raceChanged += value;
	}
	internal void RemoveRaceChanged(RaceCallback value)
	{
		raceChanged -= value;
	}
	internal void AddGenderChanged(GenderCallback value)
	{
		genderChanged += value;
	}
	internal void RemoveGenderChanged(GenderCallback value)
	{
		genderChanged -= value;
	}
	internal void AddBodyChanged(IntCallback value)
	{
		bodyChanged += value;
	}
	internal void RemoveBodyChanged(IntCallback value)
	{
		bodyChanged -= value;
	}
	internal void AddHeadChanged(IntCallback value)
	{
		headChanged += value;
	}
	internal void RemoveHeadChanged(IntCallback value)
	{
		headChanged -= value;
	}
	internal void AddAppearanceChanged(EventHandler value)
	{
		appearanceChanged += value;
	}
	internal void RemoveAppearanceChanged(EventHandler value)
	{
		appearanceChanged -= value;
	}
	internal void AddBuildingChanged(ScreenLevelCallback value)
	{
		buildingChanged += value;
	}
	internal void RemoveBuildingChanged(ScreenLevelCallback value)
	{
		buildingChanged -= value;
	}
	internal void AddExperienceLevelChanged(ProgressCallback value)
	{
		experienceLevelChanged += value;
	}
	internal void RemoveExperienceLevelChanged(ProgressCallback value)
	{
		experienceLevelChanged -= value;
	}
	internal void AddFightsChanged(ProgressCallback value)
	{
		fightsChanged += value;
	}
	internal void RemoveFightsChanged(ProgressCallback value)
	{
		fightsChanged -= value;
	}
	internal void AddDataLoaded(EventHandler value)
	{
		dataLoaded += value;
	}
	internal void RemoveDataLoaded(EventHandler value)
	{
		dataLoaded -= value;
	}
	internal void AddDataUpdated(EventHandler value)
	{
		dataUpdated += value;
	}
	internal void RemoveDataUpdated(EventHandler value)
	{
		dataUpdated -= value;
	}
	internal void AddIsActiveChanged(EventHandler value)
	{
		isActiveChanged += value;
	}
	internal void RemoveIsActiveChanged(EventHandler value)
	{
		isActiveChanged -= value;
	}
	internal void AddUserDataChanged(EventHandler value)
	{
		userDataChanged += value;
	}
	internal void RemoveUserDataChanged(EventHandler value)
	{
		userDataChanged -= value;
	}
	internal void AddItemsLoaded(EventHandler value)
	{
		itemsLoaded += value;
	}
	internal void RemoveItemsLoaded(EventHandler value)
	{
		itemsLoaded -= value;
	}
	internal void AddMagicBookChanged(IntCallback value)
	{
		magicBookChanged += value;
	}
	internal void RemoveMagicBookChanged(IntCallback value)
	{
		magicBookChanged -= value;
	}

	internal bool GetDragonActive()
	{
		return dragonActive;
	}
	/// <summary>
	/// AssignDragonHoliday is called on every true assignment, even when the dragon was already
	/// active, while dragonChanged is raised only when the flag actually flips.
	/// </summary>
	internal void SetDragonActive(bool value)
	{
		bool wasActive = dragonActive;
		dragonActive = value;
		if (dragonActive) {
			World.Instance.AssignDragonHoliday();
		}
		else {
			// A false value destroys the active dragon's prefabs before the reference is cleared,
			// so nothing lingers on the World after deactivation.
			if (World.Instance.activeDragon != null) {
				World.Instance.activeDragon.DestroyPrefabs();
			}
			World.Instance.activeDragon = null;
		}
		if (wasActive != dragonActive && dragonChanged != null) {
			dragonChanged(null, null);
		}
	}
	internal int GetMaxLife()
	{
		return max_life;
	}
	/// <summary>
	/// Stores only a new value; lifeChanged is raised with current and maximum life only for the
	/// local player, so an opponent's maximum changes silently.
	/// </summary>
	internal void SetMaxLife(int value)
	{
		if (max_life != value) {
			max_life = value;
			if (side == TargetKind.self && lifeChanged != null) {
				lifeChanged(GetLife(), max_life);
			}
		}
	}
	internal void SetWallDefence(int wd)
	{
		wall_defence = wd;
	}
	internal void ClearInventory()
	{
		inventory.Clear();
	}
	internal void RefreshInventory()
	{
		if (inventory != null) {
			inventory.RefreshItems();
		}
	}
	/// <summary>
	/// Reads the tower level from building_info and uses it as an index; levels past the end of the
	/// table give 0. The indexer throws if no "tower" entry exists, and the array must already be
	/// filled by LoadTowerCosts.
	/// </summary>
	internal int GetTowerBaseValue()
	{
		int level = building_info[EBuildings.tower.ToString()];
		if (towerBaseValues.Length > level) {
			return towerBaseValues[level];
		}
		return 0;
	}
	internal int GetTowerBonusValue()
	{
		int level = building_info[EBuildings.tower.ToString()];
		if (towerBonusValues.Length > level) {
			return towerBonusValues[level];
		}
		return 0;
	}
	internal int GetGuildId()
	{
		return guild_id;
	}
	internal void SetGuildId(int value)
	{
		guild_id = value;
	}
	internal bool GetIsActive()
	{
		return active;
	}
	/// <summary>
	/// The event fires before the field is written, so a handler calling GetIsActive still sees the
	/// old value; the new value arrives boxed as the sender instead.
	/// </summary>
	internal void SetIsActive(bool value)
	{
		if (active != value && isActiveChanged != null) {
			isActiveChanged(value, null);
		}
		active = value;
	}
	/// <summary>
	/// Experience here holds money2 plus money3 (see ApplyPlayerData), so subtracting money3
	/// recovers the money2 amount.
	/// </summary>
	internal int GetSpareMoney()
	{
		return GetExperience() - GetMoney3();
	}
	internal int GetLevel()
	{
		return m_Skils.GetSkillLevel(SkillID.level);
	}
	/// <summary>
	/// Nothing happens when the level is unchanged. For a loaded local player, levelChangeRequested
	/// is raised and the prices request queued before the stored level changes, and levelChanged
	/// always follows the store.
	/// </summary>
	internal void SetLevel(int value)
	{
		if (m_Skils.GetSkillLevel(SkillID.level) != value) {
			if (isPlayerLoaded && side == TargetKind.self) {
				if (levelChangeRequested != null) {
					levelChangeRequested(value);
				}
				// Starts a chain of requests, each queued from the previous one's callback:
				// prices, then player items, then the mansion index, then merchant items handled
				// by Merchant.OnItemsLoaded.
				ServerHandler.QueuePacketWithCallback(new PricesPacket(), new EventHandler(OnPricesLoaded));
			}
			m_Skils.SetSkillLevel(SkillID.level, value);
			if (levelChanged != null) {
				levelChanged(value);
			}
		}
	}
	internal void LoadItemsList(ArrayList list, EventHandler ev)
	{
		inventory.LoadUserItems(list, ev);
	}
	/// <summary>
	/// The golden mine and market checks show a dialog explaining the level requirement and return
	/// false; every other screen, including the cave, opens.
	/// </summary>
	internal bool CanOpenScreen(EScreenID id)
	{
		switch (id) {
		case EScreenID.cave:
			return true;
		case EScreenID.golden_mine:
			if (GetLevel() < BuildingTables.GetMinLevel(EBuildings.golden_mine)) {
				Dlg.ShowDialogWindowNGUI(133, (ButtonResultHandler)null);
				return false;
			}
			return true;
		case EScreenID.market:
			if (GetLevel() < GameConfig2.market_min_level) {
				Dlg.ShowDialogWindowNGUI(248, (ButtonResultHandler)null);
				return false;
			}
			return true;
		default:
			return true;
		}
	}
	void OnPricesLoaded(object sender, EventArgs e)
	{
		ServerHandler.QueuePacketWithCallback(new PlayerItemsPacket(), new EventHandler(OnPlayerItemsLoaded));
	}
	void OnPlayerItemsLoaded(object sender, EventArgs e)
	{
		ServerHandler.QueuePacketWithCallback(new MansionIndexPacket(), new EventHandler(OnMansionIndexLoaded));
	}
	void OnMansionIndexLoaded(object sender, EventArgs e)
	{
		ServerHandler.QueuePacketWithCallback(new MerchantItemsPacket(), new EventHandler(Merchant.OnItemsLoaded));
	}
	internal string GetPlayerName()
	{
		return m_Name;
	}
	internal void SetPlayerName(string value)
	{
		if (m_Name != value) {
			m_Name = value;
			if (playerNameChanged != null) {
				playerNameChanged(m_Name);
			}
		}
	}
	// The fair reads the player's standing through World.UserFortuneInfo(): luck, fights and the archery price.
	internal int Lucky { get { return GetSkill(SkillID.luck); } }
	/// <summary>
	/// Counts the fights value set by ItemFights from the "fights" server key.
	/// </summary>
	internal int Kills { get { return fights; } }
	internal int PriceForGame { get; private set; }

	/// <summary>
	/// Registered for the "archer_price" key; Convert.ToInt32 accepts any convertible boxed number
	/// or numeric string.
	/// </summary>
	void ItemSetArcherPrice(object o, bool from_vars)
	{
		PriceForGame = Convert.ToInt32(o);
	}

	internal int GetGold()
	{
		return curr_money1;
	}
	/// <summary>
	/// Raises goldChanged with the old amount and the signed difference; for example, going from
	/// 100 to 130 sends (100, 30), and going back down sends (130, -30).
	/// </summary>
	internal void SetGold(int value)
	{
		if (curr_money1 != value) {
			int diff = value - curr_money1;
			int old = curr_money1;
			curr_money1 = value;
			if (goldChanged != null) {
				goldChanged(old, diff);
			}
		}
	}
	internal int GetNewMessageCount()
	{
		return m_NewMessageCount;
	}
	/// <summary>
	/// Besides the callback, keeps the HUD message notification in step: any positive count adds it
	/// and zero or less removes it.
	/// </summary>
	internal void SetNewMessageCount(int value)
	{
		if (m_NewMessageCount != value) {
			m_NewMessageCount = value;
			if (newMessageCountChanged != null) {
				newMessageCountChanged(m_NewMessageCount, null);
			}
			if (m_NewMessageCount > 0) {
				World.GetHudHandler().AddNotification(ENotificationType.message);
			}
			else {
				World.GetHudHandler().RemoveNotification(ENotificationType.message);
			}
		}
	}
	/// <summary>
	/// The gold is read from World.GetCharacter(), not from this instance.
	/// </summary>
	internal static string BuildGoldSavingsText(int count_g, long saves_money1_percent)
	{
		// For example, count_g = 10 and gold = 200 give rest = 200 - 80 = 120; with
		// saves_money1_percent = 25 the saved part is 30 and the text reads "80 + 30". With gold
		// at or below 80, the whole gold amount is shown with "+ 0".
		long count = count_g;
		long rest = World.GetCharacter().GetGold() - count * 8L;
		if (rest <= 0L) {
			return "[e9b93d]" + World.GetCharacter().GetGold() + " +  0[-]";
		}
		long saved = rest * saves_money1_percent / 100L;
		return "[e9b93d]" + (count_g * 8) + " + " + saved.ToString() + "[-]";
	}
	/// <summary>
	/// Builds the tooltip lines for one building from its level, using the building tables and NGUI
	/// colour tags that each "[-]" closes; any key without a case yields an empty list.
	/// </summary>
	List<string> GetBuildingDescription(KeyValuePair<string, int> kv)
	{
		List<string> lines = new List<string>();
		int level = kv.Value;
		switch (kv.Key) {
		case "tower":
			// Tower lines index the tower arrays directly by level, so LoadTowerCosts must have
			// filled them with an entry for that level.
			lines.Add("[feb7b5]" + towerBonusValues[level] + "[-] " + Locale.GetText(894));
			lines.Add("[feb7b5]" + towerBaseValues[level] + "[-] " + Locale.GetText(895));
			break;
		case "road": {
				Dictionary<string, string> data = BuildingTables.GetLevelData(EBuildings.road, level);
				// Level data values are strings from the building table and are inserted as text,
				// so no number parsing happens for the road or landscape lines.
				lines.Add("[feb7b5]" + data["additional_gold_percent"] + "% [-]" + Locale.GetText(1141));
				lines.Add("[feb7b5]" + data["chance_to_disable_opponent_wall_percent"] + "% [-]" + Locale.GetText(1142));
				break;
			}
		case "gold_treasury": {
				Dictionary<string, string> data = BuildingTables.GetLevelData(EBuildings.gold_treasury, level);
				GuardRewardPrice reward = (GuardRewardPrice)PriceRegistry.GetPrice(ConfigKey.guard_reward_per_unit);
				// The guarded amount is the guard reward cost times 8; level 1 shows that amount,
				// and level 2 shows the savings text from BuildGoldSavingsText instead. Other
				// levels add no line.
				int guarded = reward.cost * 8;
				if (kv.Value == 1) {
					string text = Locale.GetText(1137);
					text = text.Replace("&count_g", guarded.ToString());
					lines.Add(text);
				}
				else if (kv.Value == 2) {
					string text = Locale.GetText(1138);
					string savings = BuildGoldSavingsText(reward.cost, long.Parse(data["saves_money1_percent"]));
					text = text.Replace("&count_g", savings);
					lines.Add(text);
				}
				break;
			}
		case "golden_mine": {
				// Below the minimum hero level for the golden mine no line is produced, which
				// matches GetSyncEntries hiding the mine entirely.
				if (GetLevel() < BuildingTables.GetMinLevel(EBuildings.golden_mine)) {
					break;
				}
				Dictionary<string, string> data = BuildingTables.GetLevelData(EBuildings.golden_mine, level);
				// GetLevelData may return null for this building, and an empty list is returned in that
				// case. A missing money_per_hour shows as "0".
				if (data == null) {
					break;
				}
				string perHour = "0";
				if (data.ContainsKey("money_per_hour")) {
					perHour = data["money_per_hour"];
				}
				lines.Add("[e9b93d]" + perHour + " [-]" + Locale.GetText(1148));
				break;
			}
		case "landscape": {
				Dictionary<string, string> data = BuildingTables.GetLevelData(EBuildings.landscape, level);
				lines.Add("[feb7b5]" + data["chance_to_avoid_battle_percent"] + "% [-]" + Locale.GetText(900));
				lines.Add("[feb7b5]" + data["chance_to_disable_road_percent"] + "% [-]" + Locale.GetText(899));
				break;
			}
		case "shrooms_treasury": {
				Dictionary<string, string> data = BuildingTables.GetLevelData(EBuildings.shrooms_treasury, level);
				// Level 1 shows the smaller of spare money and the saves_money2 cap, and likewise
				// the smaller of money4 and saves_money4; for example, spare money 50 with a cap
				// of 200 shows 50.
				if (kv.Value == 1) {
					string text = Locale.GetText(1139);
					int savesMoney2 = int.Parse(data["saves_money2"]);
					int rest = GetSpareMoney() - savesMoney2;
					if (rest <= 0) {
						text = text.Replace("&count_s", "[feb7b5]" + GetSpareMoney().ToString() + "[-]");
					}
					else {
						text = text.Replace("&count_s", "[feb7b5]" + data["saves_money2"] + "[-]");
					}
					int savesMoney4 = int.Parse(data["saves_money4"]);
					string money4Text = savesMoney4.ToString();
					if (GetMoney4() < savesMoney4) {
						money4Text = GetMoney4().ToString();
					}
					text = text.Replace("&count_t", money4Text);
					lines.Add(text);
				}
				else if (kv.Value == 2) {
					string text = Locale.GetText(1140);
					// Level 2 keeps the level-1 caps and adds a percentage of the excess; for
					// example, spare money 500, a level-1 cap of 200 and saves_money2_percent 10
					// give a rest of 300, an extra of 30 and the text "200 + 30".
					Dictionary<string, string> firstLevel = BuildingTables.GetLevelData(EBuildings.shrooms_treasury, 1);
					int savesMoney2 = int.Parse(firstLevel["saves_money2"]);
					int rest = GetSpareMoney() - savesMoney2;
					if (rest <= 0) {
						text = text.Replace("&count_s", "[dc66c2]" + GetSpareMoney().ToString() + "[-]");
					}
					else {
						long extra = rest * long.Parse(data["saves_money2_percent"]) / 100L;
						text = text.Replace("&count_s", "[dc66c2]" + savesMoney2.ToString() + " + " + extra.ToString() + "[-]");
					}
					int savesMoney4 = int.Parse(firstLevel["saves_money4"]);
					int money4 = GetMoney4();
					long restMoney4 = money4 - savesMoney4;
					// A negative excess is clamped to zero so the percentage part never turns
					// negative.
					if (restMoney4 <= 0L) {
						restMoney4 = 0L;
					}
					long extraMoney4 = restMoney4 * long.Parse(data["saves_money4_percent"]) / 100L;
					string money4Text = string.Empty;
					// With no excess, the text shows money4 itself when positive; otherwise the
					// extra, which is 0 at this point.
					if (restMoney4 == 0L) {
						if (money4 > 0) {
							money4Text = money4.ToString();
						}
						else {
							money4Text = extraMoney4.ToString();
						}
					}
					else {
						money4Text = savesMoney4 + " + " + extraMoney4.ToString();
					}
					text = text.Replace("&count_t", money4Text);
					lines.Add(text);
				}
				break;
			}
		case "stable": {
				Dictionary<string, string> data = BuildingTables.GetLevelData(EBuildings.stable, level);
				lines.Add(Locale.GetText(896) + " [feb7b5]" + data["quest_acceleration_percent"] + "% [-]");
				break;
			}
		case "wall": {
				Dictionary<string, string> data = BuildingTables.GetLevelData(EBuildings.wall, level);
				string defence = data["defence"];
				string defencePercent = data["defence_percent"];
				// The percentage part is appended only when the table value is not the string "0";
				// for example, defence "40" and defence_percent "5" give "40 + 5%".
				if (defencePercent != "0") {
					defence = defence + " + " + defencePercent + "%";
				}
				lines.Add("[feb7b5]" + defence + " [-]" + Locale.GetText(891));
				break;
			}
		}
		return lines;
	}
	/// <summary>
	/// Adds each boost item's effect into skills_data, which the caller owns and may already hold
	/// values. Composite boosts add flat bonuses, and the others add percentages of the base skill
	/// plus what is already accumulated. The state argument is not read.
	/// </summary>
	internal void ApplyBoostSkills(BuyFilter state, ref Dictionary<SkillID, int> skills_data)
	{
		List<Item> items = inventory.GetItems();
		foreach (Item item in items) {
			if (item.PlaceHolder != EPlaceHolder.boost) {
				continue;
			}
			if (ItemInventory.IsBoostComposite(item.Key)) {
				foreach (KeyValuePair<SkillID, int> bonus in item.SkillsBonus) {
					// Flat bonuses skip the level skill and the zero SkillID value, and a skill
					// not yet in the map starts from the bonus itself.
					if (bonus.Key == SkillID.level || (int)bonus.Key == 0) {
						continue;
					}
					if (!skills_data.ContainsKey(bonus.Key)) {
						skills_data.Add(bonus.Key, bonus.Value);
					}
					else {
						skills_data[bonus.Key] += bonus.Value;
					}
				}
			}
			else {
				foreach (KeyValuePair<SkillID, int> bonus in item.PercentBonuses) {
					int baseValue = m_Skils.GetSkillLevel(bonus.Key);
					int current = 0;
					if (skills_data.ContainsKey(bonus.Key)) {
						current = skills_data[bonus.Key];
					}
					int result = 0;
					// With base 50 and a 10% bonus, an empty entry becomes (int)(50 * 10 / 100f) =
					// 5; a second 10% boost then gives 5 + (int)((5 + 50) * 10 / 100f) = 5 + 5 =
					// 10, so percentages stack on earlier boosts.
					if (current == 0) {
						result = (int)(baseValue * bonus.Value / 100f);
					}
					else {
						result = current + (int)((current + baseValue) * bonus.Value / 100f);
					}
					if (skills_data.ContainsKey(bonus.Key)) {
						skills_data[bonus.Key] = result;
					}
					else {
						skills_data.Add(bonus.Key, result);
					}
				}
			}
		}
	}
	/// <summary>
	/// Column 1 of each cost row is the tower base value and column 2 the bonus value, with the row
	/// index as the level; if no cost table exists the previous arrays are kept.
	/// </summary>
	internal void LoadTowerCosts()
	{
		TableManager.TableData costs = TableManager.GetCostData(EBuildings.tower);
		if (costs == null) {
			return;
		}
		towerBonusValues = new int[costs.Table.Count];
		towerBaseValues = new int[costs.Table.Count];
		for (int i = 0; i < costs.Table.Count; i++) {
			towerBonusValues[i] = int.Parse(costs.Table[i][2]);
			towerBaseValues[i] = int.Parse(costs.Table[i][1]);
		}
	}
	/// <summary>
	/// Replaces ServerData with the given dictionary and raises userDataChanged with null
	/// arguments.
	/// </summary>
	internal void SetUserData(object data)
	{
		ServerData = (Dictionary<string, object>)data;
		if (userDataChanged != null) {
			userDataChanged(null, null);
		}
	}
	/// <summary>
	/// Builds the synced list: first one entry per building with its localised name, level and
	/// description lines, then one tooltip per item.
	/// </summary>
	internal List<StringListHolder> GetSyncEntries()
	{
		List<StringListHolder> entries = new List<StringListHolder>();
		// Treasury, cage, rock and village keys and the three guild buildings are left out;
		// because lookups through GetBuildingLevelByName can add zero entries, those keys also
		// appear here.
		foreach (KeyValuePair<string, int> building in building_info) {
			if (building.Key == "treasury" || building.Key == "cage" || building.Key == "rock" || building.Key == "village") {
				continue;
			}
			if (building.Key == "guild_barracks" || building.Key == "guild_wall" || building.Key == "guild_fortress") {
				continue;
			}
			if (building.Key == "golden_mine" && GetLevel() < BuildingTables.GetMinLevel(EBuildings.golden_mine)) {
				continue;
			}
			StringListHolder entry = new StringListHolder();
			entry.Label = World.GetLocalizedBuildingName(building.Key) + " [i:i_level] " + building.Value;
			entry.Items = GetBuildingDescription(building);
			entries.Add(entry);
		}
		// Items are gathered in order: non-empty equip slots from GetBagItems, then the
		// inventory's item list, then equipment values, then the applied discount.
		List<Item> items = GetBagItems();
		items.AddRange(inventory.GetItems());
		items.AddRange(inventory.GetEquipmentItems().Values);
		// The applied discount may be null, and such entries are skipped in the loop below.
		items.Add(inventory.AppliedDiscount);
		for (int i = 0; i < items.Count; i++) {
			if (items[i] == null) {
				continue;
			}
			// Entries in the potions slot that Item.IsPotion rejects get no tooltip.
			if (items[i].PlaceHolder == EPlaceHolder.potions && !Item.IsPotion(items[i])) {
				continue;
			}
			entries.Add(items[i].BuildTooltip());
		}
		return entries;
	}
	/// <summary>
	/// Concatenates each entry's sync XML between a fixed opening and closing wrapper; exists is
	/// always set to true.
	/// </summary>
	internal string BuildSyncXml(out bool exists)
	{
		exists = true;
		List<StringListHolder> entries = GetSyncEntries();
		string xml = "<s><v><p >";
		for (int i = 0; i < entries.Count; i++) {
			xml += entries[i].ToSyncXml();
		}
		xml += "<f></v></s>";
		return xml;
	}
	internal void ResetPending()
	{
	}
	internal List<Item> GetUserItems()
	{
		return inventory.GetItems(ItemLocation.bag, ItemHolders.bag);
	}
	internal void SetUserItems(List<Item> items)
	{
		inventory.ResetItems(items);
	}
	/// <summary>
	/// Sends nothing when the bag holds no items; otherwise queues a TakeOffPacket with no
	/// completion callback.
	/// </summary>
	internal void SendItemsToServer()
	{
		List<Item> items = GetUserItems();
		if (items.Count == 0) {
			return;
		}
		Packet packet = new TakeOffPacket(items);
		ServerHandler.QueuePacketWithCallback(packet, null);
	}
	internal static string GetEquipStateText(EEquipState st, Item it)
	{
		if (st == EEquipState.req_level) {
			return "[feb7b5]" + it.Level.ToString() + " [feb7b5]" + Locale.GetText(1226);
		}
		return string.Empty;
	}
	/// <summary>
	/// Checks run in order: a level above the hero's gives req_level; a non-acting amulet or ring
	/// not bought from a shop also gives req_level; ingredients and essences give specific_item;
	/// anything else is possible.
	/// </summary>
	internal EEquipState GetEquipState(Item it)
	{
		if (GetLevel() < it.Level) {
			return EEquipState.req_level;
		}
		if (!it.CanAct) {
			if (it.PlaceHolder == EPlaceHolder.amulet || it.PlaceHolder == EPlaceHolder.ring) {
				if (!it.FromShop) {
					return EEquipState.req_level;
				}
			}
		}
		if (it.PlaceHolder == EPlaceHolder.ingredient || it.PlaceHolder == EPlaceHolder.essence) {
			return EEquipState.specific_item;
		}
		return EEquipState.possible;
	}
	/// <summary>
	/// The non-short-circuit | evaluates every timer query; the dragon timer only counts while the
	/// current screen is the dragon game.
	/// </summary>
	internal bool IsAnyTimerRunning()
	{
		TimerManager timers = World.Instance.TimerServiceInstance;
		return timers.IsTimerRunning(ETimer.quest_timer) | timers.IsTimerRunning(ETimer.guard_timer) | (timers.IsTimerRunning(ETimer.dragon_timer) && World.GetCurrentScreen() == EScreenID.game_dragon) | timers.IsTimerRunning(ETimer.shrooms_cave_timer);
	}
	/// <summary>
	/// Later checks override earlier ones, so the shrooms cave timer wins over the guard timer,
	/// which wins over the quest timer; with none running, text id 0 is looked up.
	/// </summary>
	internal string GetTimerLabel()
	{
		int textId = 0;
		if (World.Instance.TimerServiceInstance.IsTimerRunning(ETimer.quest_timer)) {
			textId = 935;
		}
		if (World.Instance.TimerServiceInstance.IsTimerRunning(ETimer.guard_timer)) {
			textId = 936;
		}
		if (World.Instance.TimerServiceInstance.IsTimerRunning(ETimer.shrooms_cave_timer)) {
			textId = 934;
		}
		return Locale.GetText(textId);
	}
	internal string GetTimerDetails()
	{
		return World.Instance.TimerServiceInstance.GetActiveTimerText();
	}
	/// <summary>
	/// True while the current level is below the table's maximum; GetBuildingLevel adds a zero
	/// entry first if the building was never set.
	/// </summary>
	internal bool CanUpgradeBuilding(EBuildings bld)
	{
		return GetBuildingLevel(bld) < BuildingTables.GetMaxLevel(bld);
	}
	internal string GetNoText()
	{
		return "<No>";
	}
	internal int GetFightCount()
	{
		return 0;
	}
	/// <summary>
	/// Collects the non-null entries of the inventory's equip slots into a new list that the caller
	/// may change freely.
	/// </summary>
	internal List<Item> GetBagItems()
	{
		List<Item> items = new List<Item>();
		foreach (Item item in inventory.EquipSlots) {
			if (item != null) {
				items.Add(item);
			}
		}
		return items;
	}
	internal bool HasBagSpace()
	{
		return inventory.CountFreeSlots(HeroBagFiltr.bag) > 0;
	}
	/// <summary>
	/// Unlike GetBagItems, empty equip slots are copied as nulls, so callers must skip null
	/// entries, as LoadItems does.
	/// </summary>
	internal List<Item> GetAllItems()
	{
		List<Item> items = new List<Item>();
		items.AddRange(inventory.EquipSlots);
		List<Item> stored = GetInventory().GetItems();
		items.InsertRange(items.Count, stored);
		return items;
	}
	internal void UseItems(EventHandler OnUseItems)
	{
		List<Item> used = inventory.GetItems(ItemLocation.equip, ItemHolders.hero);
		SendUsedItems(OnUseItems, used);
	}
	/// <summary>
	/// An empty or null list completes at once by calling OnUseItems with null arguments; otherwise
	/// the callback runs when the UseItemsPacket response arrives.
	/// </summary>
	internal void SendUsedItems(EventHandler OnUseItems, List<Item> m_TempArrUsed)
	{
		if (m_TempArrUsed == null || m_TempArrUsed.Count == 0) {
			if (OnUseItems != null) {
				OnUseItems(null, null);
			}
			return;
		}
		Packet packet = new UseItemsPacket(m_TempArrUsed);
		ServerHandler.QueuePacketWithCallback(packet, OnUseItems);
	}
	/// <summary>
	/// Shows the spinner under a named lock for the duration of the load and creates the bag first
	/// if none exists. Items already inside are cleared before the new list is loaded.
	/// </summary>
	internal void LoadItemsFromServer(Dictionary<string, object> tbl)
	{
		World.RegisterLoadedAssetKey("LOCK_OnItemsFromServer");
		World.Instance.m_SpinnerHandler.SetState("LOCK_OnItemsFromServer", true);
		if (inventory == null) {
			CreateBag();
		}
		inventory.Clear();
		// The table must hold "user_items" as an ArrayList; the indexer throws if the key is
		// missing.
		ArrayList list = (ArrayList)tbl["user_items"];
		LoadItems(list);
		// LoadItems has already raised itemsLoaded once, and this raises it again after the load
		// finishes.
		if (itemsLoaded != null) {
			itemsLoaded(null, null);
		}
		World.RemoveLoadedAssetKey("LOCK_OnItemsFromServer");
		World.Instance.m_SpinnerHandler.SetState("LOCK_OnItemsFromServer", false);
	}
	/// <summary>
	/// Each list entry wraps its data under "user_item". Hero-held items go to the boost, potion,
	/// gift or discount stores or to an equip slot; all others go to the first free bag slot.
	/// </summary>
	internal void LoadItems(ArrayList lst)
	{
		bool hasBoost = false;
		if (lst != null) {
			for (int i = 0; i < lst.Count; i++) {
				Dictionary<string, object> entry = (Dictionary<string, object>)lst[i];
				Dictionary<string, object> itemData = (Dictionary<string, object>)entry["user_item"];
				ItemCategory category;
				Item item = Item.CreateFromDataOut(itemData, out category, ECategory.invalid);
				int slot = -1;
				ItemLocation location = ItemLocation.invalid;
				if (item.SecondaryHolder == ItemHolders.hero) {
					if (item.PlaceHolder == EPlaceHolder.boost) {
						hasBoost = true;
						inventory.AddBoostItem(item, false);
					}
					else if (item.PlaceHolder == EPlaceHolder.potions) {
						inventory.AddPotionItem(item);
					}
					else if (item.IsGift) {
						inventory.AddGiftItem(item);
					}
					else if (item.PlaceHolder == EPlaceHolder.discounts) {
						// Only one discount is kept; a later discount in the list replaces an
						// earlier one.
						inventory.AppliedDiscount = item;
					}
					else {
						location = ItemLocation.equip;
						// Equip slots are numbered from the placeholder value minus one, so the
						// placeholder enum order fixes the slot layout.
						slot = (int)item.PlaceHolder - 1;
						inventory.PlaceItem(item, location, slot);
					}
				}
				else {
					location = ItemLocation.bag;
					// Searches the first 30 bag slots for a free place for the item.
					slot = inventory.FindFreeSlot(30, item);
					inventory.PlaceItem(item, location, slot);
				}
			}
			// Boost bonuses are rebuilt from scratch after placement by summing every boost item's
			// non-level skill bonuses, so the totals match the loaded items. A null list skips
			// both the placement and the rebuild.
			m_BoostBonusSkills = new HeroSkills();
			List<Item> allItems = GetAllItems();
			foreach (Item item in allItems) {
				if (item == null) {
					continue;
				}
				foreach (KeyValuePair<SkillID, int> bonus in item.SkillsBonus) {
					if (item.PlaceHolder == EPlaceHolder.boost && bonus.Key != SkillID.level) {
						AddBoostBonus(bonus.Key, bonus.Value);
					}
				}
			}
		}
		// The boost change notice is sent only when at least one boost item came in.
		if (hasBoost) {
			inventory.NotifyBoostsChanged();
		}
		if (itemsLoaded != null) {
			itemsLoaded(null, null);
		}
	}
	/// <summary>
	/// Boost bonuses are reset, then items load, then the nested "current_user" to "user" table is
	/// applied as player data, and evnt runs last.
	/// </summary>
	internal void LoadPlayerData(Dictionary<string, object> tbl, EventHandler evnt, bool from_vars)
	{
		m_BoostBonusSkills = new HeroSkills();
		LoadItemsFromServer(tbl);
		if (tbl.ContainsKey("current_user")) {
			Dictionary<string, object> currentUser = (Dictionary<string, object>)tbl["current_user"];
			ApplyPlayerData((Dictionary<string, object>)currentUser["user"], from_vars);
		}
		if (evnt != null) {
			evnt(null, null);
		}
	}
	/// <summary>
	/// The bag's capacity follows the tower's base value for its level, while the merchant and hero
	/// holders are fixed at 30 and any other holder gives -1.
	/// </summary>
	internal int GetBagCapacity(ItemHolders fltr)
	{
		switch (fltr) {
		case ItemHolders.merchant:
			return 30;
		case ItemHolders.bag:
			return GetTowerBaseValue();
		case ItemHolders.hero:
			return 30;
		default:
			return -1;
		}
	}
	internal void AddItemsListener(EventHandler e, ContainerChangeKind tp)
	{
		inventory.SubscribeChanges(e, tp);
	}
	internal void RemoveItemsListener(EventHandler e, ContainerChangeKind tp)
	{
		inventory.UnsubscribeChanges(e, tp);
	}
	/// <summary>
	/// Adds flat healing, then a percentage of max life, then clamps to the maximum; for example,
	/// max life 200 and ReducePercentHealth 25 add 50. Each SetLife raises lifeChanged, so one
	/// drink can raise it three times.
	/// </summary>
	internal void DrinkPotion(Item it)
	{
		if (it.PlaceHolder == EPlaceHolder.potions) {
			SetLife(GetLife() + it.ReduceHealth);
			if (it.ReducePercentHealth != 0) {
				SetLife(GetLife() + (int)((float)it.ReducePercentHealth * (float)GetMaxLife() / 100f));
			}
			if (GetLife() > GetMaxLife()) {
				SetLife(GetMaxLife());
			}
			World.PlayFx("ui_drink");
		}
	}
	/// <summary>
	/// Runs on equip changes for the local player: the item in the event args has its boost bonuses
	/// subtracted from the equip skill totals, and the sender item has them added. Only boost items
	/// change m_BoostBonusSkills, and zero bonuses are skipped.
	/// </summary>
	void OnEquipItemChange(object sender, EventArgs e)
	{
		Item item = (Item)sender;
		ItemEventArgs args = (ItemEventArgs)e;
		if (args != null && args.m_Item != null) {
			foreach (KeyValuePair<SkillID, int> bonus in args.m_Item.SkillsBonus) {
				if (bonus.Value == 0) {
					continue;
				}
				int current = GetBagSkill(bonus.Key);
				int value = current - bonus.Value;
				if (args.m_Item.PlaceHolder == EPlaceHolder.boost) {
					SetBoostBonus(bonus.Key, value);
				}
			}
		}
		// The IsFlagged mark stops an item's bonuses from being added a second time on later
		// change events.
		if (item != null && !item.IsFlagged) {
			item.IsFlagged = true;
			foreach (KeyValuePair<SkillID, int> bonus in item.SkillsBonus) {
				if (bonus.Value == 0) {
					continue;
				}
				int current = GetBagSkill(bonus.Key);
				int value = current + bonus.Value;
				if (item.PlaceHolder == EPlaceHolder.boost) {
					SetBoostBonus(bonus.Key, value);
				}
			}
		}
	}
	internal bool IsRestricted()
	{
		return false;
	}
	/// <summary>
	/// Race and gender are chosen through their property setters and body and head through SetBody
	/// and SetHead while IsRandomizing is set, so none of those raise their own events and one
	/// appearanceChanged follows.
	/// </summary>
	internal void RandomizeAppearance()
	{
		IsRandomizing = true;
		int bodyCount = AppearanceGenerator.GetBodyCount();
		int headCount = AppearanceGenerator.GetHeadCount();
		// UnityEngine.Random.Range with int arguments excludes the maximum, so race is 1 to 3,
		// gender 1 or 2, and body and head run from 0 to count minus one.
		int random = UnityEngine.Random.Range(1, 4);
		CurrRace = (ERace)random;
		random = UnityEngine.Random.Range(1, 3);
		CurrGender = (EGender)random;
		SetBody(UnityEngine.Random.Range(0, bodyCount));
		SetHead(UnityEngine.Random.Range(0, headCount));
		IsRandomizing = false;
		if (appearanceChanged != null) {
			appearanceChanged(null, null);
		}
	}
	/// <summary>
	/// After randomizing, names are requested from the server for the chosen gender unless
	/// with_name is false or the connection channel is mgates; in that case eh runs at once and
	/// must not be null.
	/// </summary>
	internal void CreateCharacter(bool with_name, EventHandler eh)
	{
		RandomizeAppearance();
		if (with_name && StartupScreen.Connection.Data != ShareChannel.mgates) {
			int rare = 1;
			Packet packet = new GenerateNamesPacket(CurrGender, rare);
			ServerHandler.QueuePacketWithCallback(packet, eh);
		}
		else {
			eh(null, null);
		}
	}
	internal int GetExperience()
	{
		return curr_experience;
	}
	/// <summary>
	/// Same pattern as SetGold: experienceChanged receives the old value and the signed difference.
	/// </summary>
	internal void SetExperience(int value)
	{
		if (curr_experience != value) {
			int diff = value - curr_experience;
			int old = curr_experience;
			curr_experience = value;
			if (experienceChanged != null) {
				experienceChanged(old, diff);
			}
		}
	}
	internal int GetMoney3()
	{
		return curr_money3;
	}
	/// <summary>
	/// Stores the new value without raising any event; ApplyPlayerData reads it back when it
	/// computes experience.
	/// </summary>
	internal void SetMoney3(int value)
	{
		if (curr_money3 != value) {
			curr_money3 = value;
		}
	}
	internal int GetMoney4()
	{
		return curr_money4;
	}
	/// <summary>
	/// Negative input is stored as 0, but the change check compares the raw input, so setting -5
	/// when money4 is 0 still raises the event; both event arguments carry the new value.
	/// </summary>
	internal void SetMoney4(int value)
	{
		if (curr_money4 != value) {
			curr_money4 = value;
			if (curr_money4 < 0) {
				curr_money4 = 0;
			}
			if (money4Changed != null) {
				money4Changed(curr_money4, curr_money4);
			}
		}
	}
	internal int GetEnergy()
	{
		return curr_energy;
	}
	internal void SetEnergy(int value)
	{
		if (curr_energy != value) {
			curr_energy = value;
			if (energyChanged != null) {
				energyChanged(curr_energy, MaxEnergy);
			}
		}
	}
	internal int GetLife()
	{
		return curr_life;
	}
	/// <summary>
	/// Negative values become 0 both before and after the lifeChanging handlers, which may rewrite
	/// the value through the ref argument. The value is stored and lifeChanged raised even when it
	/// did not change.
	/// </summary>
	internal void SetLife(int value)
	{
		if (value < 0) {
			value = 0;
		}
		if (lifeChanging != null) {
			int changed = value;
			lifeChanging(ref changed);
			value = changed;
			if (value < 0) {
				value = 0;
			}
		}
		curr_life = value;
		if (lifeChanged != null) {
			lifeChanged(curr_life, GetMaxLife());
		}
	}
	internal int GetMagicBook()
	{
		return magic_book;
	}
	/// <summary>
	/// Stores and raises magicBookChanged on every call, with no equality check.
	/// </summary>
	internal void SetMagicBook(int value)
	{
		magic_book = value;
		if (magicBookChanged != null) {
			magicBookChanged(magic_book);
		}
	}
	/// <summary>
	/// appearanceChanged fires only for the local player, while genderChanged fires for either
	/// side; both are suppressed during randomizing.
	/// </summary>
	public EGender CurrGender
	{
		get {
			return m_Gender;
		}
		set {
			m_Gender = value;
			if (side == TargetKind.self && appearanceChanged != null && !IsRandomizing) {
				appearanceChanged(null, null);
			}
			if (genderChanged != null && !IsRandomizing) {
				genderChanged(m_Gender);
			}
		}
	}
	public ERace CurrRace
	{
		get {
			return m_Race;
		}
		set {
			m_Race = value;
			if (side == TargetKind.self && appearanceChanged != null && !IsRandomizing) {
				appearanceChanged(null, null);
			}
			if (raceChanged != null && !IsRandomizing) {
				raceChanged(m_Race);
			}
		}
	}
	/// <summary>
	/// Sets body, race and gender directly on the fields, so no body, race or gender callback fires
	/// and IsRandomizing is ignored; only appearanceChanged is raised, and only for the local
	/// player.
	/// </summary>
	internal void SetAppearance(int body, ERace race, EGender gender)
	{
		BodyIndex = body;
		m_Race = race;
		m_Gender = gender;
		if (side == TargetKind.self && appearanceChanged != null) {
			appearanceChanged(null, null);
		}
	}
	internal void SetBody(int value)
	{
		BodyIndex = value;
		if (side == TargetKind.self && appearanceChanged != null && !IsRandomizing) {
			appearanceChanged(null, null);
		}
		if (bodyChanged != null && !IsRandomizing) {
			bodyChanged(value);
		}
	}
	internal int GetBody()
	{
		return BodyIndex;
	}
	internal void SetHead(int value)
	{
		HeadIndex = value;
		if (side == TargetKind.self && appearanceChanged != null && !IsRandomizing) {
			appearanceChanged(null, null);
		}
		if (headChanged != null && !IsRandomizing) {
			headChanged(value);
		}
	}
	internal int GetHead()
	{
		return HeadIndex;
	}
	/// <summary>
	/// Reads the level of six fixed buildings when present. The two treasuries also get their
	/// active_till dates, and a treasury missing from the table is reset to level 0.
	/// </summary>
	internal void LoadBuildingLevels(Dictionary<string, object> tbl)
	{
		string[] buildings = { "stable", "wall", "road", "landscape", "tower", "golden_mine" };
		foreach (string building in buildings) {
			if (tbl.ContainsKey(building)) {
				ReadBuildingLevel((Dictionary<string, object>)tbl[building], building);
			}
		}
		if (tbl.ContainsKey("shrooms_treasury")) {
			Dictionary<string, object> data = (Dictionary<string, object>)tbl["shrooms_treasury"];
			ReadBuildingLevel(data, "shrooms_treasury");
			// active_till is unboxed with (int), so it must arrive as a boxed int; LoadBuildInfo
			// instead expects a string.
			ShroomsTreasuryActiveUntil = FormatTillDate((int)data["active_till"]);
		}
		else {
			SetBuildingLevel("shrooms_treasury", 0);
		}
		if (tbl.ContainsKey("gold_treasury")) {
			Dictionary<string, object> data = (Dictionary<string, object>)tbl["gold_treasury"];
			ReadBuildingLevel(data, "gold_treasury");
			GoldTreasuryActiveUntil = FormatTillDate((int)data["active_till"]);
		}
		else {
			SetBuildingLevel("gold_treasury", 0);
		}
		BuildingsLoaded = true;
	}
	void ReadBuildingLevel(Dictionary<string, object> data, string building)
	{
		int level = 0;
		if (data.ContainsKey("level")) {
			level = (int)data["level"];
		}
		SetBuildingLevel(building, level);
	}
	/// <summary>
	/// Applies a single building update. For example, {key: "large_treasury", active_till: t}
	/// stores gold_treasury at level 2 and updates the gold treasury date, ignoring any level in
	/// the table.
	/// </summary>
	internal void LoadBuildingUpdate(Dictionary<string, object> tbl)
	{
		string key = (string)tbl["key"];
		int level = 0;
		if (tbl.ContainsKey("level")) {
			level = (int)tbl["level"];
		}
		if (key == "shrooms_treasury" && tbl.ContainsKey("active_till")) {
			ShroomsTreasuryActiveUntil = FormatTillDate((int)tbl["active_till"]);
		}
		if (key == "gold_treasury" && tbl.ContainsKey("active_till")) {
			GoldTreasuryActiveUntil = FormatTillDate((int)tbl["active_till"]);
		}
		// The four sized treasury keys are aliases: small maps to level 1 and large to level 2 of
		// the gold or shrooms treasury, and the active date goes to the matching field.
		if (key == "small_treasury") {
			if (tbl.ContainsKey("active_till")) {
				GoldTreasuryActiveUntil = FormatTillDate((int)tbl["active_till"]);
			}
			key = EBuildings.gold_treasury.ToString();
			level = 1;
		}
		if (key == "large_treasury") {
			if (tbl.ContainsKey("active_till")) {
				GoldTreasuryActiveUntil = FormatTillDate((int)tbl["active_till"]);
			}
			key = EBuildings.gold_treasury.ToString();
			level = 2;
		}
		if (key == "small_shrooms_treasury") {
			if (tbl.ContainsKey("active_till")) {
				ShroomsTreasuryActiveUntil = FormatTillDate((int)tbl["active_till"]);
			}
			key = EBuildings.shrooms_treasury.ToString();
			level = 1;
		}
		if (key == "large_shrooms_treasury") {
			if (tbl.ContainsKey("active_till")) {
				ShroomsTreasuryActiveUntil = FormatTillDate((int)tbl["active_till"]);
			}
			key = EBuildings.shrooms_treasury.ToString();
			level = 2;
		}
		SetBuildingLevel(key, level);
	}
	/// <summary>
	/// Casting to uint makes negative input wrap to a large value before the conversion.
	/// </summary>
	internal static string FormatTillDate(int unix_sec)
	{
		return Utility.GetDateTimeFromUnixTime((uint)unix_sec).ToString("dd.MM.yyyy");
	}
	/// <summary>
	/// Only the first key in the dictionary's enumeration order is applied; its nested table must
	/// hold an int "level".
	/// </summary>
	internal void LoadBuildInfo(Dictionary<string, object> build_info)
	{
		if (build_info == null) {
			return;
		}
		string[] keys = new string[build_info.Keys.Count];
		build_info.Keys.CopyTo(keys, 0);
		if (keys.Length > 0) {
			Dictionary<string, object> data = (Dictionary<string, object>)build_info[keys[0]];
			int level = (int)data["level"];
			SetBuildingLevel(keys[0], level);
			if (keys[0] == EBuildings.gold_treasury.ToString()) {
				// Here the active date is stored as the server string as-is, without
				// FormatTillDate.
				GoldTreasuryActiveUntil = (string)data["active_till"];
			}
			if (keys[0] == EBuildings.shrooms_treasury.ToString()) {
				ShroomsTreasuryActiveUntil = (string)data["active_till"];
			}
		}
	}
	internal void AddItemCounts(Dictionary<string, int> dic)
	{
		inventory.RemovePotions(dic);
	}
	internal void RemoveItemCounts(Dictionary<string, int> dic)
	{
		inventory.RemovePotions(dic);
	}
	internal void AddBagItem(Item item)
	{
		inventory.AddBagItem(item);
	}
	/// <summary>
	/// Removes the item at idx from the given location of the given holder.
	/// </summary>
	internal void MoveItemSlot(ItemHolders fltr, ItemLocation from, int idx)
	{
		inventory.RemoveItem(fltr, from, idx);
	}
	internal void PlaceItem(Item it, ItemLocation to, int idx)
	{
		inventory.PlaceItem(it, to, idx);
	}
	internal void RemoveItem(Item item)
	{
		inventory.DetachItem(item);
	}
	internal Item TakeItemAt(int idx, ItemLocation from)
	{
		return inventory.GetItemAt(idx, from);
	}
	internal ItemInventory GetInventory()
	{
		return inventory;
	}
	/// <summary>
	/// Element 0 holds building data, of which only the first key is applied; element 1 holds
	/// users, and the first user's table goes to ApplyPlayerData as a full load with from_vars
	/// false.
	/// </summary>
	internal void LoadBuildingsFromList(ArrayList build_info)
	{
		if (build_info == null) {
			return;
		}
		Dictionary<string, object> buildings = (Dictionary<string, object>)build_info[0];
		string[] keys = new string[buildings.Keys.Count];
		buildings.Keys.CopyTo(keys, 0);
		if (keys.Length > 0) {
			int level = (int)((Dictionary<string, object>)buildings[keys[0]])["level"];
			SetBuildingLevel(keys[0], level);
		}
		Dictionary<string, object> users = (Dictionary<string, object>)build_info[1];
		string[] userKeys = new string[users.Keys.Count];
		users.Keys.CopyTo(userKeys, 0);
		ApplyPlayerData((Dictionary<string, object>)users[userKeys[0]], false);
	}
	/// <summary>
	/// Inserts or overwrites, so repeated calls for one building simply replace its level.
	/// </summary>
	internal void SetBuildingLevel(string tp, int lvl)
	{
		if (!building_info.ContainsKey(tp)) {
			building_info.Add(tp, lvl);
		}
		else {
			building_info[tp] = lvl;
		}
	}
	internal int GetBuildingLevel(EBuildings build)
	{
		return GetBuildingLevelByName(build.ToString());
	}
	/// <summary>
	/// "treasury" reports the higher of the two treasury levels; any other unknown name is added
	/// with level 0, which also makes it appear in GetSyncEntries.
	/// </summary>
	internal int GetBuildingLevelByName(string build)
	{
		if (build == "treasury") {
			int shrooms = building_info[EBuildings.shrooms_treasury.ToString()];
			int gold = building_info[EBuildings.gold_treasury.ToString()];
			return Mathf.Max(shrooms, gold);
		}
		if (!building_info.ContainsKey(build)) {
			building_info.Add(build, 0);
			return 0;
		}
		return building_info[build];
	}
	/// <summary>
	/// For example, with PreviousLevelExperience 100, NextLevelExperience 250 and current
	/// experience 180, the range is 150 and GetExperienceInLevel gives 80.
	/// </summary>
	internal int GetLevelRange()
	{
		return NextLevelExperience - PreviousLevelExperience;
	}
	internal int GetExperienceInLevel()
	{
		return m_Skils.GetExperience() - PreviousLevelExperience;
	}
	internal int GetSkillTotal()
	{
		return m_Skils.GetExperience();
	}
	internal int GetPartValue(ETypePart part)
	{
		switch (part) {
		case ETypePart.Body:
			return GetBody();
		case ETypePart.Head:
			return GetHead();
		default:
			return 0;
		}
	}
	internal int GetSkillBase()
	{
		return m_Skils.GetFreeSkillPoints();
	}
	/// <summary>
	/// Adds to the existing boost value and reports the new total; SetBoostBonus below overwrites
	/// it instead.
	/// </summary>
	internal void AddBoostBonus(SkillID id, int val)
	{
		int value = m_BoostBonusSkills.GetSkillLevel(id);
		value += val;
		m_BoostBonusSkills.SetSkillLevel(id, value);
		if (boostSkillChanged != null) {
			boostSkillChanged(id, value);
		}
	}
	internal void SetBoostBonus(SkillID id, int val)
	{
		m_BoostBonusSkills.SetSkillLevel(id, val);
		if (boostSkillChanged != null) {
			boostSkillChanged(id, val);
		}
	}
	internal void SetSkill(SkillID id, int val)
	{
		m_Skils.SetSkillLevel(id, val);
		if (skillChanged != null) {
			skillChanged(id, val);
		}
	}
	internal void SetCombatPower(int val)
	{
		// The prompt fires only when this call moves the value from the range 1 to 13 up to 14 or
		// more, the connection channel is 0, and the password was neither changed nor its change
		// skipped.
		if (m_Skils.GetExperience() != 0 && m_Skils.GetExperience() < 14 && val >= 14 && (int)StartupScreen.Connection.Data == 0 && !World.GetIsPassChanged() && !World.GetIsPassChangeSkipped()) {
			// created_at is read from World.GetCharacter(), not from this instance. Accounts
			// created before the constant have both password flags set and saved to PlayerPrefs,
			// so the prompt is not shown again; newer accounts start the ForceSetPass coroutine on
			// World.
			if (World.GetCharacter().created_at < 1359763200) {
				World.SetIsPassChanged(true);
				World.SetIsPassChangeSkipped(true);
				PlayerPrefs.SetInt("SkipPassChanged", 1);
				PlayerPrefs.SetInt("PassChanged", 1);
				PlayerPrefs.Save();
			}
			else {
				World.Instance.StartCoroutine("ForceSetPass");
			}
		}
		// The value is stored after the check, so the check above compares against the previous
		// value.
		m_Skils.SetExperience(val);
		if (experienceLevelChanged != null) {
			experienceLevelChanged(val, NextLevelExperience);
		}
	}
	internal int GetSkill(SkillID id)
	{
		return m_Skils.GetSkillLevel(id);
	}
	internal int GetBagSkill(SkillID id)
	{
		return inventory.GetEquipSkill(id);
	}
	internal int GetBoostBonus(SkillID id)
	{
		return m_BoostBonusSkills.GetSkillLevel(id);
	}
	/// <summary>
	/// Positive bonuses get a plus sign, negatives a minus and zero an empty string; for example, 5
	/// gives "+5" and -3 gives "-3".
	/// </summary>
	internal string FormatBoostBonusText(SkillID id)
	{
		int bonus = GetBoostBonus(id);
		if (bonus == 0) {
			return string.Empty;
		}
		if (bonus > 0) {
			return "+" + bonus;
		}
		return "-" + Mathf.Abs(bonus);
	}
	internal string FormatBoostBonus(SkillID id)
	{
		int bonus = m_BoostBonusSkills.GetSkillLevel(id);
		if (bonus == 0) {
			return string.Empty;
		}
		if (bonus > 0) {
			return "+" + bonus;
		}
		return "-" + Mathf.Abs(bonus);
	}
	internal int GetSkillWithLevel(SkillID id, int lvl)
	{
		return m_Skils.CalculateSkillValue(id, lvl);
	}
	/// <summary>
	/// Seeds building_info with level 0 for the EBuildings values 13 to 20, so direct indexer
	/// lookups on those names do not throw before data arrives.
	/// </summary>
	void InitBuildings()
	{
		for (int i = 13; i < 21; i++) {
			SetBuildingLevel(((EBuildings)i).ToString(), 0);
		}
	}
	/// <summary>
	/// Each construction resets the static BuildingsLoaded flag, which affects every instance.
	/// </summary>
	internal void Awake()
	{
		BuildingsLoaded = false;
		CreateBag();
	}
	internal void CreateBag()
	{
		inventory = new ItemInventory(30, this);
	}
	/// <summary>
	/// Start must follow CreateBag, because the OnEquipItemChange subscription belongs to the
	/// current inventory object; an opponent gets no subscription.
	/// </summary>
	internal void Start()
	{
		if (side == TargetKind.self) {
			NotifyPlayerChanged();
		}
		switch (side) {
		case TargetKind.self:
			inventory.SubscribeChanges(new EventHandler(OnEquipItemChange), ContainerChangeKind.ContainsEquipChanged);
			break;
		case TargetKind.opponent:
			break;
		}
	}
	internal void NotifyPlayerChanged()
	{
		if (appearanceChanged != null) {
			appearanceChanged(null, null);
		}
	}
	internal void ApplyGender(EGender _gender)
	{
		CurrGender = _gender;
	}
	internal void ApplyRace(ERace _race)
	{
		CurrRace = _race;
	}
	/// <summary>
	/// Dispatch table for ApplyPlayerData: each server key runs its handler with the raw value and
	/// the from_vars flag.
	/// </summary>
	void InitPlayerParams()
	{
		AddToPlayerParams("level", new ObjectVarsCallback(ItemSetLevel));
		AddToPlayerParams("health", new ObjectVarsCallback(ItemSetHealth));
		AddToPlayerParams("luck", new ObjectVarsCallback(ItemSetLuck));
		AddToPlayerParams("agility", new ObjectVarsCallback(ItemSetAgility));
		AddToPlayerParams("defence", new ObjectVarsCallback(ItemSetDefence));
		AddToPlayerParams("attack", new ObjectVarsCallback(ItemSetAttack));
		AddToPlayerParams("money1", new ObjectVarsCallback(ItemSetMoney1));
		AddToPlayerParams("experience", new ObjectVarsCallback(ItemSetExperience));
		AddToPlayerParams("energy", new ObjectVarsCallback(ItemSetEnergy));
		AddToPlayerParams("name", new ObjectVarsCallback(ItemSetName));
		AddToPlayerParams("gender", new ObjectVarsCallback(ItemSetGender));
		AddToPlayerParams("race", new ObjectVarsCallback(ItemSetRace));
		AddToPlayerParams("body", new ObjectVarsCallback(ItemSetBody));
		AddToPlayerParams("head", new ObjectVarsCallback(ItemSetHead));
		AddToPlayerParams("id", new ObjectVarsCallback(ItemSetID));
		AddToPlayerParams("life", new ObjectVarsCallback(ItemSetLife));
		AddToPlayerParams("stable_level", new ObjectVarsCallback(ItemSetStableLevel));
		AddToPlayerParams("cage_level", new ObjectVarsCallback(ItemCageLevel));
		AddToPlayerParams("landscape_level", new ObjectVarsCallback(ItemLandscapeLevel));
		AddToPlayerParams("shrooms_treasury_level", new ObjectVarsCallback(ItemShroomsTreasuryLevel));
		AddToPlayerParams("tower_level", new ObjectVarsCallback(ItemTowerLevel));
		AddToPlayerParams("golden_mine_level", new ObjectVarsCallback(ItemGoldenMineLevel));
		AddToPlayerParams("road_level", new ObjectVarsCallback(ItemRoadLevel));
		AddToPlayerParams("gold_treasury_level", new ObjectVarsCallback(ItemGoldTreasuryLevel));
		AddToPlayerParams("wall_level", new ObjectVarsCallback(ItemWallLevel));
		AddToPlayerParams("screen_id", new ObjectVarsCallback(ItemSetScreenID));
		AddToPlayerParams("is_temp", new ObjectVarsCallback(SetTemp));
		AddToPlayerParams("next_level_experience", new ObjectVarsCallback(ItemSetNexLevelExperience));
		AddToPlayerParams("prev_level_experience", new ObjectVarsCallback(ItemSetPrevLevelExperience));
		AddToPlayerParams("new_message_count", new ObjectVarsCallback(ItemNewMessageCount));
		AddToPlayerParams("max_life", new ObjectVarsCallback(ItemSetMaxLife));
		AddToPlayerParams("locale", new ObjectVarsCallback(ItemSetLocale));
		AddToPlayerParams("mail", new ObjectVarsCallback(ItemSetMail));
		AddToPlayerParams("encrypted_password", new ObjectVarsCallback(ItemSetEncryptedPassword));
		AddToPlayerParams("invite_code", new ObjectVarsCallback(ItemInviteCode));
		AddToPlayerParams("guild_id", new ObjectVarsCallback(ItemGuildId));
		AddToPlayerParams("active", new ObjectVarsCallback(SetActive));
		AddToPlayerParams("magic_book", new ObjectVarsCallback(ItemMagicBook));
		AddToPlayerParams("fights", new ObjectVarsCallback(ItemFights));
		AddToPlayerParams("archer_price", new ObjectVarsCallback(ItemSetArcherPrice));
		AddToPlayerParams("max_fights", new ObjectVarsCallback(ItemMaxFights));
		AddToPlayerParams("max_available_fights", new ObjectVarsCallback(ItemMaxAvailableFights));
		AddToPlayerParams("is_online", new ObjectVarsCallback(ItemSetOnline));
		AddToPlayerParams("item_chance", new ObjectVarsCallback(ItemSetItemChance));
	}
	/// <summary>
	/// Dictionary.Add throws on a duplicate key, so each server key may be registered only once.
	/// </summary>
	void AddToPlayerParams(string str, ObjectVarsCallback ihd)
	{
		PlayerParams.Add(str, ihd);
	}
	/// <summary>
	/// Body indices wrap within 0 to 4: next after 4 gives 0, and previous before 0 gives 4.
	/// </summary>
	internal void CycleBodyNext()
	{
		int body = GetBody();
		body++;
		if (body > 4) {
			SetBody(0);
		}
		else {
			SetBody(body);
		}
	}
	internal void CycleBodyPrevious()
	{
		int body = GetBody();
		body--;
		if (body < 0) {
			SetBody(4);
		}
		else {
			SetBody(body);
		}
	}
	internal void PreviousAppearanceOption()
	{
		CycleBodyPrevious();
	}
	internal void NextAppearanceOption()
	{
		CycleBodyNext();
	}
	/// <summary>
	/// Marks data as ready and replays the single stored table, if any, with the flag it arrived
	/// with.
	/// </summary>
	internal void ProcessDeferredData()
	{
		IsDataReady = true;
		if (pending_data != null) {
			ApplyPlayerData(pending_data, pending_from_vars);
			pending_data = null;
		}
	}
	/// <summary>
	/// Static response handler that applies the "user" table to World.Instance.Character as a
	/// partial update; items are reloaded only when the same response also carries "user_items".
	/// </summary>
	public static void OnPlayer(object sender, EventArgs e)
	{
		if (sender != null) {
			Dictionary<string, object> dictionary = (Dictionary<string, object>)sender;
			if (dictionary != null && dictionary.ContainsKey("user")) {
				Dictionary<string, object> dictionary2 = (Dictionary<string, object>)dictionary["user"];
				World.Instance.Character.ApplyPlayerData(dictionary2, true);
				if (dictionary.ContainsKey("user_items")) {
					World.Instance.Character.LoadItemsFromServer(dictionary);
				}
			}
		}
	}
	/// <summary>
	/// An empty table is ignored; a table arriving before ProcessDeferredData is stored for later.
	/// Otherwise every key with a registered handler is applied in the table's enumeration order,
	/// followed by the item fields and, for the local player, money, timers, tutorial and the load
	/// events.
	/// </summary>
	internal void ApplyPlayerData(Dictionary<string, object> table, bool from_vars)
	{
		if (table.Count == 0) {
			if (World.UseDebugLog) {
				Debug.LogError("table.Count == 0");
			}
			return;
		}
		if (!IsDataReady) {
			pending_data = table;
			pending_from_vars = from_vars;
			return;
		}
		foreach (KeyValuePair<string, object> keyValuePair in table) {
			if (PlayerParams.ContainsKey(keyValuePair.Key)) {
				PlayerParams[keyValuePair.Key](keyValuePair.Value, from_vars);
			}
		}
		if (table.ContainsKey("item_key")) {
			ItemKey = (string)table["item_key"];
		}
		// The value is split on ';' and empty parts skipped; for example, "3;;7" adds 3 and 7 to
		// ItemTitleIds.
		if (table.ContainsKey("item_title")) {
			string text = (string)table["item_title"];
			string[] array = text.Split(new char[] {
				';'
			});
			for (int i = 0; i < array.Length; i++) {
				if (array[i] != string.Empty) {
					int item = int.Parse(array[i]);
					ItemTitleIds.Add(item);
				}
			}
		}
		// from_vars marks a partial update: missing keys keep their values. A full load (from_vars
		// false) resets missing money, energy, life, message count, fights and timers to 0.
		if (side == TargetKind.self) {
			int num = 0;
			int num2 = 0;
			if (table.ContainsKey("resources_url")) {
				string url = (string)table["resources_url"];
				World.Instance.StartCoroutineByName("LoadLocaleByLink", url);
			}
			if (table.ContainsKey("created_at")) {
				created_at = (int)table["created_at"];
			}
			if (table.ContainsKey("wheel_last_play_time")) {
				wheel_last_play_time = (int)table["wheel_last_play_time"];
			}
			if (table.ContainsKey("referer_id")) {
				referer_id = (int)table["referer_id"];
			}
			if (table.ContainsKey("mail")) {
				Mail = (string)table["mail"];
			}
			else if (from_vars) {
				Mail = string.Empty;
			}
			// The client version is taken from the new server index only when the previous index
			// was 0.
			if (table.ContainsKey("request_num")) {
				bool flag = ServerHandler.GetServerIndex() == 0;
				ServerHandler.SetServerIndex((int)table["request_num"]);
				if (flag) {
					RegisterPlayerPacket.ClientVersion = ServerHandler.GetServerIndex();
				}
			}
			if (table.ContainsKey("is_friendly")) {
				IsFriendly = (bool)table["is_friendly"];
			}
			if (table.ContainsKey("in_tutorial")) {
				InTutorial = (bool)table["in_tutorial"];
			}
			else if (from_vars) {
				InTutorial = false;
			}
			// The unconfirmed-mail dialog is shown at most once per instance, tracked by
			// isMailConfirmedShown.
			if (table.ContainsKey("is_mail_confirmed")) {
				bool flag2 = !(bool)table["is_mail_confirmed"];
				if (flag2 && !isMailConfirmedShown) {
					isMailConfirmedShown = true;
					string str = Locale.GetText(1460);
					str = str.Replace("&email", "[feb7b5]" + Mail);
					str = str.Replace("&date", "[feb7b5]123");
					Dlg.ShowDialogWindowNGUI(new WrapWndParams {
						IconName = "ib_shr_find",
						Message = string.Empty,
						Caption = str,
						sound = EDialogSound.ui_negative,
						WindowId = 1460
					});
				}
			}
			if (!table.ContainsKey("is_temp") && from_vars) {
				IsTemp = false;
			}
			if (!table.ContainsKey("money1") && !from_vars) {
				SetGold(0);
			}
			// num3 starts as money2 (a partial update without it keeps the current one) and then has
			// money3 added. The total becomes the experience value. For example, money2 = 40 and
			// money3 = 10 give an experience of 50, and GetSpareMoney then returns 50 - 10 = 40.
			int num3 = from_vars ? GetSpareMoney() : 0;
			if (!table.ContainsKey("money2") && !from_vars) {
				num3 = 0;
			}
			if (!table.ContainsKey("money3") && !from_vars) {
				SetMoney3(0);
			}
			if (!table.ContainsKey("money4") && !from_vars) {
				SetMoney4(0);
			}
			if (table.ContainsKey("money2")) {
				num3 = (int)table["money2"];
				if (num3 < 0) {
					ErrorReporter.SentFormattedMSG("money_2_tmp < 0  ==== " + num3, string.Empty);
				}
			}
			if (table.ContainsKey("money3")) {
				SetMoney3((int)table["money3"]);
				if (GetMoney3() < 0) {
					ErrorReporter.SentFormattedMSG("PlayerMoney3 < 0  ==== " + GetMoney3(), string.Empty);
				}
			}
			num3 += GetMoney3();
			SetExperience(num3);
			if (table.ContainsKey("money4")) {
				SetMoney4((int)table["money4"]);
			}
			if (!table.ContainsKey("energy") && !from_vars) {
				SetEnergy(0);
			}
			if (!table.ContainsKey("life") && !from_vars) {
				SetLife(0);
			}
			if (!table.ContainsKey("new_message_count") && !from_vars) {
				SetNewMessageCount(0);
			}
			if (!table.ContainsKey("fights") && !from_vars) {
				ItemFights(0, false);
			}
			// A timer is set only when both its start and length keys are present; on a full load
			// without the length key it is reset to zero.
			if (table.ContainsKey("shrooms_cave_timer") && table.ContainsKey("shrooms_cave_timer_length")) {
				num = Convert.ToInt32(table["shrooms_cave_timer"]);
				num2 = Convert.ToInt32(table["shrooms_cave_timer_length"]);
				World.Instance.TimerServiceInstance.SetTimer(ETimer.shrooms_cave_timer, (float)num, (float)num2, null);
			}
			else if (!from_vars && !table.ContainsKey("shrooms_cave_timer_length")) {
				num = 0;
				num2 = 0;
				World.Instance.TimerServiceInstance.SetTimer(ETimer.shrooms_cave_timer, (float)num, (float)num2, null);
			}
			if (table.ContainsKey("fight_timer") && table.ContainsKey("fight_timer_length")) {
				num = Convert.ToInt32(table["fight_timer"]);
				num2 = Convert.ToInt32(table["fight_timer_length"]);
				World.Instance.TimerServiceInstance.SetTimer(ETimer.fight_timer, (float)num, (float)num2, null);
			}
			else if (!from_vars && !table.ContainsKey("fight_timer_length")) {
				num = 0;
				num2 = 0;
				World.Instance.TimerServiceInstance.SetTimer(ETimer.fight_timer, (float)num, (float)num2, null);
			}
			if (table.ContainsKey("guard_timer") && table.ContainsKey("guard_timer_length")) {
				num = Convert.ToInt32(table["guard_timer"]);
				num2 = Convert.ToInt32(table["guard_timer_length"]);
				World.Instance.TimerServiceInstance.SetTimer(ETimer.guard_timer, (float)num, (float)num2, null);
			}
			else if (!from_vars && !table.ContainsKey("guard_timer_length")) {
				num = 0;
				num2 = 0;
				World.Instance.TimerServiceInstance.SetTimer(ETimer.guard_timer, (float)num, (float)num2, null);
			}
			// Unlike the other timers, the slot machine timer is reset on any full load that lacks
			// either key.
			if (table.ContainsKey("slot_machine_timer") && table.ContainsKey("slot_machine_timer_length")) {
				num = Convert.ToInt32(table["slot_machine_timer"]);
				num2 = Convert.ToInt32(table["slot_machine_timer_length"]);
				World.Instance.TimerServiceInstance.SetTimer(ETimer.slot_timer, (float)num, (float)num2, null);
			}
			else if (!from_vars) {
				num = 0;
				num2 = 0;
				World.Instance.TimerServiceInstance.SetTimer(ETimer.slot_timer, (float)num, (float)num2, null);
			}
			if (table.ContainsKey("quest_timer") && table.ContainsKey("quest_timer_length")) {
				num = Convert.ToInt32(table["quest_timer"]);
				num2 = Convert.ToInt32(table["quest_timer_length"]);
				World.Instance.TimerServiceInstance.SetTimer(ETimer.quest_timer, (float)num, (float)num2, null);
			}
			else if (!from_vars && !table.ContainsKey("quest_timer_length")) {
				num = 0;
				num2 = 0;
				World.Instance.TimerServiceInstance.SetTimer(ETimer.quest_timer, (float)num, (float)num2, null);
			}
			// The low byte of the parsed step is decremented with 8-bit wrap while the upper bits
			// are kept. For example, 260 (256 + 4) becomes 256 + 3 = 259; a low byte of 0 wraps to
			// 255 and is turned into 0, and low bytes 25 and 26 become 23.
			if (table.ContainsKey("tutorial_step")) {
				string text2 = (string)table["tutorial_step"];
				uint num4 = 0u;
				if (uint.TryParse(text2, out num4)) {
					uint num5 = num4 & 255u;
					num5 -= 1u;
					num5 &= 255u;
					if (num5 == 25u || num5 == 24u) {
						num5 = 23u;
					}
					if (num5 == 255u) {
						num5 = 0u;
					}
					uint num6 = num4 & 4294967040u;
					num4 = (num6 | num5);
					// A temporary account ignores the parsed value and always gets the fixed step
					// value.
					if (IsTemp) {
						num4 = 2147483649u;
					}
					World.Progression = new TutorialProgress(num4);
				}
				else {
					Debug.Log("---------------------" + text2);
				}
			}
			else if (from_vars && World.Progression == null) {
				World.Progression = new TutorialProgress(0u);
				World.AssignScreenSimple(EScreenID.village);
			}
			if (!isPlayerLoaded) {
				isPlayerLoaded = true;
			}
			// A partial update raises dataUpdated, and a full load raises dataLoaded.
			if (from_vars) {
				if (dataUpdated != null) {
					dataUpdated(null, null);
				}
			}
			else if (dataLoaded != null) {
				dataLoaded(null, null);
			}
		}
	}
	internal string GetAvatarName()
	{
		return AppearanceGenerator.BuildHeadName(CurrGender, CurrRace);
	}
	internal Texture2D GetAvatarTexture()
	{
		return AppearanceGenerator.GetBackground(CurrGender, CurrRace);
	}
	/// <summary>
	/// Sums the skills with SkillID values 1 to 5.
	/// </summary>
	internal int GetTotalSkillPoints()
	{
		int num = 0;
		for (int i = 1; i < 6; i++) {
			num += GetSkill((SkillID)i);
		}
		return num;
	}
	/// <summary>
	/// A boss with body 1 to 8 gets a fixed atlas name; any other body falls through to the
	/// composite name. For example, male, elf, body 3 gives "atlas_male_elf_03", and human is
	/// shortened to "hum".
	/// </summary>
	internal string GetAtlasSpriteName()
	{
		string text;
		string text2;
		string text3;
		string text4;
		int num;
		if (CurrRace == ERace.boss) {
			num = GetBody();
			switch (num) {
			case 1:
				return "atlas_boss_01";
			case 2:
				return "atlas_boss_rat";
			case 3:
				return "atlas_boss_unicorn";
			case 4:
				return "atlas_boss_skeleton";
			case 5:
				return "atlas_boss_trash";
			case 6:
				return "atlas_boss_succub";
			case 7:
				return "atlas_boss_troll";
			case 8:
				return "atlas_boss_granny";
			}
		}
		text = CurrRace.ToString() == "human" ? "hum" : CurrRace.ToString();
		text2 = CurrGender.ToString();
		num = GetBody();
		text3 = num.ToString();
		text3 = text3.PadLeft(2, '0');
		text4 = "atlas_" + text2 + "_" + text + "_" + text3;
		return text4;
	}
	/// <summary>
	/// Only bone types with a value above 20 get an entry, each mapped to the image of the item in
	/// its equip slot or an empty string.
	/// </summary>
	internal Dictionary<EBoneType, string> GetBoneSprites()
	{
		Dictionary<EBoneType, string> dictionary = new Dictionary<EBoneType, string>();
		IEnumerator enumerator = Enum.GetValues(typeof(EBoneType)).GetEnumerator();
		while (enumerator.MoveNext()) {
			EBoneType eBoneType = (EBoneType)((int)enumerator.Current);
			if ((int)eBoneType > 20) {
				string value = GetEquipIconName(eBoneType);
				dictionary.Add(eBoneType, value);
			}
		}
		return dictionary;
	}
	/// <summary>
	/// Helmet, armor, weapon and shield map to equip slots 0, 2, 3 and 4.
	/// </summary>
	private string GetEquipIconName(EBoneType bt)
	{
		int num = -1;
		switch (bt) {
		case EBoneType.Helmet:
			num = 0;
			break;
		case EBoneType.Weapon:
			num = 3;
			break;
		case EBoneType.Shield:
			num = 4;
			break;
		case EBoneType.Armor:
			num = 2;
			break;
		}
		Item item = inventory.GetItemAt(num, ItemLocation.equip);
		if (item == null) {
			return string.Empty;
		}
		return World.ResolveImageName(item.Key, false);
	}
	void ItemSetLevel(object o, bool from_vars)
	{
		SetLevel(Convert.ToInt32(o));
	}
	void ItemSetHealth(object o, bool from_vars)
	{
		SetSkill(SkillID.health, Convert.ToInt32(o));
	}
	void ItemSetLuck(object o, bool from_vars)
	{
		SetSkill(SkillID.luck, Convert.ToInt32(o));
	}
	void ItemSetAgility(object o, bool from_vars)
	{
		SetSkill(SkillID.agility, Convert.ToInt32(o));
	}
	void ItemSetDefence(object o, bool from_vars)
	{
		SetSkill(SkillID.defence, Convert.ToInt32(o));
	}
	void ItemSetAttack(object o, bool from_vars)
	{
		SetSkill(SkillID.attack, Convert.ToInt32(o));
	}
	/// <summary>
	/// Gold is applied only for the local player; a negative result is reported through
	/// ErrorReporter but still stored.
	/// </summary>
	void ItemSetMoney1(object o, bool from_vars)
	{
		if (side == TargetKind.self) {
			SetGold(Convert.ToInt32(o));
			if (GetGold() < 0) {
				ErrorReporter.SentFormattedMSG("PlayerMoney1 < 0 " + GetGold(), " ");
			}
		}
	}
	void ItemSetExperience(object o, bool from_vars)
	{
		int val = Convert.ToInt32(o);
		SetCombatPower(val);
	}
	void ItemSetEnergy(object o, bool from_vars)
	{
		SetEnergy(Convert.ToInt32(o));
	}
	void ItemSetName(object o, bool from_vars)
	{
		SetPlayerName((string)o);
	}
	/// <summary>
	/// "m" becomes gender value 1 and any other string value 2.
	/// </summary>
	void ItemSetGender(object o, bool from_vars)
	{
		string a = Convert.ToString(o);
		CurrGender = (EGender)(a == "m" ? 1 : 2);
	}
	/// <summary>
	/// A race value of 0 from the server is stored as race value 3; other values are cast
	/// unchanged.
	/// </summary>
	void ItemSetRace(object o, bool from_vars)
	{
		ERace eRace = (ERace)Convert.ToInt32(o);
		CurrRace = (ERace)((int)eRace == 0 ? 3 : (int)eRace);
	}
	void ItemSetBody(object o, bool from_vars)
	{
		SetBody(Convert.ToInt32(o));
	}
	void ItemSetHead(object o, bool from_vars)
	{
		SetHead(Convert.ToInt32(o));
	}
	void ItemSetLife(object o, bool from_vars)
	{
		SetLife(Convert.ToInt32(o));
	}
	void ItemSetStableLevel(object o, bool from_vars)
	{
		SetBuildingLevel(EBuildings.stable.ToString(), Convert.ToInt32(o));
	}
	void ItemCageLevel(object o, bool from_vars)
	{
	}
	void ItemLandscapeLevel(object o, bool from_vars)
	{
		SetBuildingLevel(EBuildings.landscape.ToString(), Convert.ToInt32(o));
	}
	void ItemShroomsTreasuryLevel(object o, bool from_vars)
	{
		SetBuildingLevel(EBuildings.shrooms_treasury.ToString(), Convert.ToInt32(o));
	}
	void ItemTowerLevel(object o, bool from_vars)
	{
		SetBuildingLevel(EBuildings.tower.ToString(), Convert.ToInt32(o));
	}
	void ItemGoldenMineLevel(object o, bool from_vars)
	{
		SetBuildingLevel(EBuildings.golden_mine.ToString(), Convert.ToInt32(o));
	}
	void ItemRoadLevel(object o, bool from_vars)
	{
		SetBuildingLevel(EBuildings.road.ToString(), Convert.ToInt32(o));
	}
	void ItemGoldTreasuryLevel(object o, bool from_vars)
	{
		SetBuildingLevel(EBuildings.gold_treasury.ToString(), Convert.ToInt32(o));
	}
	void ItemWallLevel(object o, bool from_vars)
	{
		SetBuildingLevel(EBuildings.wall.ToString(), Convert.ToInt32(o));
	}
	/// <summary>
	/// A null value clears IsTemp. A true value creates tutorial progress from the fixed value if
	/// none exists and then adds the NEW_SYSTEM and STEP_0 flags.
	/// </summary>
	void SetTemp(object o, bool from_vars)
	{
		if (o == null) {
			IsTemp = false;
		}
		else {
			IsTemp = (bool)o;
			if (IsTemp) {
				if (World.Progression == null) {
					World.Progression = new TutorialProgress(2147483649u);
				}
				World.Progression.AddFlag(TutorialFlag.NEW_SYSTEM | TutorialFlag.STEP_0);
			}
		}
	}
	void ItemSetScreenID(object o, bool from_vars)
	{
		CurrentScreen = (EScreenID)((int)o);
	}
	/// <summary>
	/// The id is kept both as a string and as an int; the int unbox requires the server value to be
	/// a boxed int.
	/// </summary>
	void ItemSetID(object o, bool from_vars)
	{
		m_UserID = Convert.ToString(o);
		m_UserID_int = (int)o;
	}
	/// <summary>
	/// Re-running SetCombatPower with the current experience sends experienceLevelChanged with the
	/// new upper bound, so progress bars redraw.
	/// </summary>
	void ItemSetNexLevelExperience(object o, bool from_vars)
	{
		int val = Convert.ToInt32(o);
		if (NextLevelExperience != val) {
			NextLevelExperience = val;
			SetCombatPower(m_Skils.GetExperience());
		}
	}
	void ItemSetOnline(object o, bool from_vars)
	{
		bool flag = (bool)o;
		if (IsOnline != flag) {
			IsOnline = flag;
		}
	}
	void ItemSetItemChance(object o, bool from_vars)
	{
		int val = Convert.ToInt32(o);
		if (ItemChance != val) {
			ItemChance = val;
		}
	}
	void ItemMaxAvailableFights(object o, bool from_vars)
	{
		int val = Convert.ToInt32(o);
		if (max_available_fights != val) {
			max_available_fights = val;
		}
	}
	/// <summary>
	/// Both fight handlers raise fightsChanged with the current and maximum counts, and only when
	/// their own value changes.
	/// </summary>
	void ItemMaxFights(object o, bool from_vars)
	{
		int val = Convert.ToInt32(o);
		if (max_fights != val) {
			max_fights = val;
			if (fightsChanged != null) {
				fightsChanged(fights, max_fights);
			}
		}
	}
	void ItemFights(object o, bool from_vars)
	{
		int v = Convert.ToInt32(o);
		if (fights != v) {
			fights = v;
			if (fightsChanged != null) {
				fightsChanged(fights, max_fights);
			}
		}
	}
	void ItemSetPrevLevelExperience(object o, bool from_vars)
	{
		int val = Convert.ToInt32(o);
		if (PreviousLevelExperience != val) {
			PreviousLevelExperience = val;
			SetCombatPower(m_Skils.GetExperience());
		}
	}
	void ItemNewMessageCount(object o, bool from_vars)
	{
		SetNewMessageCount(Convert.ToInt32(o));
	}
	/// <summary>
	/// The mail value is handed to World.SetPendingText for the local player; the Mail field is set
	/// directly in ApplyPlayerData instead.
	/// </summary>
	void ItemSetMail(object o, bool from_vars)
	{
		if (side == TargetKind.self) {
			World.Instance.SetPendingText((string)o);
		}
	}
	void ItemSetEncryptedPassword(object o, bool from_vars)
	{
		EncryptedPassword = (string)o;
	}
	void ItemInviteCode(object o, bool from_vars)
	{
		InviteCode = (string)o;
	}
	void SetActive(object o, bool from_vars)
	{
		SetIsActive((bool)o);
	}
	void ItemMagicBook(object o, bool from_vars)
	{
		SetMagicBook((int)o);
	}
	/// <summary>
	/// For the local player, moving to a non-zero guild different from the current one fetches
	/// guild data, and leaving a guild clears World.OwnGuild; the id is stored for either side.
	/// </summary>
	void ItemGuildId(object o, bool from_vars)
	{
		int num = (int)o;
		if (side == TargetKind.self) {
			if (guild_id != num && num != 0) {
				Packet packet = new GetGuildPacket();
				ServerHandler.QueuePacketWithCallback(packet, new EventHandler(OnGuildLoaded));
			}
			if (guild_id != 0 && num == 0) {
				World.OwnGuild = null;
			}
		}
		guild_id = num;
	}
	/// <summary>
	/// A null sender stops the chain; otherwise the guild upgrade data is requested without a
	/// callback.
	/// </summary>
	void OnGuildLoaded(object sender, EventArgs e)
	{
		if (sender == null) {
			return;
		}
		Packet packet = new GetGuildUpgradeDataPacket();
		ServerHandler.QueuePacket(packet);
	}
	void ItemSetMaxLife(object o, bool from_vars)
	{
		SetMaxLife(Convert.ToInt32(o));
	}
	/// <summary>
	/// Runs only when the server locale differs from the current one. The short name is parsed
	/// case-insensitively with English as the fallback, saved to PlayerPrefs and applied through
	/// Locale.InitLocale.
	/// </summary>
	void ItemSetLocale(object o, bool from_vars)
	{
		if (side == TargetKind.self && Locale.GetCurrentLocaleShortDescription() != o.ToString()) {
			if (World.UseDebugLog) {
				Debug.LogWarning("########## SetLocale = " + o.ToString());
			}
			SystemLanguageShort languageShort = SystemLanguageShort.en;
			try {
				languageShort = (SystemLanguageShort)((int)Enum.Parse(typeof(SystemLanguageShort), o.ToString(), true));
			}
			catch {
				languageShort = SystemLanguageShort.en;
			}
			Locale.m_Locale = (int)languageShort;
			PlayerPrefs.SetInt("Locale", (int)languageShort);
			PlayerPrefs.Save();
			Locale.InitLocale();
		}
	}
	/// <summary>
	/// Only one completion callback is kept; a second call before the response replaces the first.
	/// </summary>
	public void UpdateStatictics(EventHandler evnt)
	{
		statisticsLoaded = evnt;
		Packet packet = new StatisticsPacket();
		ServerHandler.QueuePacketWithCallback(packet, new EventHandler(OnStatistics));
	}
	/// <summary>
	/// Responses that are not a dictionary are ignored. For example, guard_spend_minutes 150 is
	/// stored as 2 by integer division by 60, and fight_spend_minutes is divided by 5.
	/// </summary>
	void OnStatistics(object sender, EventArgs e)
	{
		if (sender == null || !(sender is Dictionary<string, object>)) {
			return;
		}
		Dictionary<string, object> dictionary = (Dictionary<string, object>)sender;
		foreach (EStatistics item in Enum.GetValues(typeof(EStatistics))) {
			int num = 0;
			if (dictionary.ContainsKey(item.ToString())) {
				num = (int)dictionary[item.ToString()];
			}
			switch (item) {
			case EStatistics.guard_spend_minutes:
				num /= 60;
				break;
			case EStatistics.fight_spend_minutes:
				num /= 5;
				break;
			}
			if (Statistics.ContainsKey(item)) {
				Statistics[item] = num;
			}
			else {
				Statistics.Add(item, num);
			}
		}
		if (statisticsLoaded != null) {
			statisticsLoaded(null, null);
		}
	}
}
