public enum EScreenID {
    invalid				= 0,	// Not set
    /// <summary>
    /// Ids step by 5, leaving room between screens.
    /// </summary>
    init				= 5,	//EI_INIT
    craft_hero			= 10,	//EI_CRAFT_HERO
    intro				= 15,	//EI_INTRO
    arena				= 20,	//EI_ARENA
    village				= 25,	//EI_VILLAGE
    mansion				= 30,	//EI_MANSION
    tower				= 35,	//EI_TOWER
    cage				= 40,	//EI_CAGE
    stable				= 45,	//EI_STABLE
    road				= 50,	//EI_ROAD
    wall				= 55,	//EI_WALL
	/// <summary>
	/// forge_village is 120 and declared out of numeric order; 60 is unused.
	/// </summary>
	forge_village		= 120,
    golden_mine			= 65,	//EI_GOLDEN_MINE
    gold_treasury		= 70,	//EI_GOLD_TREASURY
    shrooms_treasury	= 75,	//EI_SHROOMS_TREASURY
    landscape			= 80,	//EI_LANDSCAPE
    treasury			= 85,	//EI_TREASURY
    tavern				= 90,	//EI_TAVERN
    merchant			= 95,	//EI_MERCHANT
    market				= 100,	//EI_MARKET
    guard				= 105,	//EI_GUARD
    inf_board			= 110,	//EI_INF_BOARD
    hero				= 115,	//EI_HERO
    shrooms				= 125,	//EI_SHROOMS
    battlefield_quest	= 130,	//EI_BATTLEFIELD_QUEST // отвечает за пункт 2.2000: Задача ГУИ: Дорога
    facebook_synch		= 135,	//EI_FACEBOOK_SYNCH
    details				= 140,	//EI_DETAILS
    table_cost			= 145,	//EI_TABLE_COST    
    guild				= 150,	//EI_GUILD
    battle_debriefing	= 155,	//EI_BATTLE_DEBRIEFING // bd
    shroomsmine			= 160,	//EI_SHROOMSMINE
    cave				= 165,	//EI_SHROOMS // пещора грибников
    bartender			= 170,	//EI_BARTENDER // таверна
    suspicious_stranger = 175,	//EI_SUSPICIOUS_STRANGER // EI_SUSPICIOUS_STRANGER
    hero_edit			= 180,	//EI_HERO_EDIT
    battlefield			= 185,	//EI_BATTLEFIELD
    quest				= 190,	//EI_QUEST
	chat				= 195,	//EI_CHAT
	tasks				= 200,	//EI_TASKS
    guarding			= 210,	//EI_GUARDING
	slot_mashine		= 215,	//EI_SLOT_MASHINE
	online				= 220,	//EI_ONLINE

	alchemy_room		= 225,
	alchemy				= 230,
	alchemy_cauld		= 235,

	guild_barracks		= 245,	//EI_GUILD_BARRACKS
	guild_treasury		= 250,	//EI_GUILD_TREASURY
	guild_walls			= 255,	//EI_GUILD_WALLS
	guild_hq			= 260,	//EI_GUILD_HQ
	/// <summary>
	/// guild_falg_editor is 205 and declared out of order between 200 and 210.
	/// </summary>
	guild_falg_editor	= 205,	//EI_GUILD_FALG_EDITOR
	guild_merchant		= 265,	//EI_GUILD_MERCHANT

	fair				= 270,	//EI_FAIR
	fair_games			= 275,	//EI_FAIR_GAMES
	fair_challenges		= 280,	//EI_FAIR_CHALLENGES
    game_shell			= 285,	//EI_GAME_SHELL
    game_bow			= 290,	//EI_GAME_BOW
    game_fortune		= 295,	//EI_GAME_FORTUNE
    game_dragon			= 300,	//EI_GAME_DRAGON
    forge_village_forger		= 305,	//EI_FORGE_FORGER
    forge_village_rent			= 310,	//EI_FORGE_RENT
    game_forge_ore				= 315,	//EI_GAME_FORGE_ORE
    game_forge_metal			= 320,	//EI_GAME_FORGE_GAMETAL
    forge_village_stithy		= 325,	//EI_FORGE_STITHY

    forge_mansion_rent			= 330,	//EI_MANSION_RENT
    game_forge_ore_man			= 335,	//EI_GAME_MANSION_ORE
    game_forge_metal_man		= 340,	//EI_GAME_MANSION_GAMETAL
    forge_mansion_stithy		= 345,	//EI_MANSION_STITHY

    forge_mansion_table			= 350,	//EI_FORGE_TABLE
    forge_mansion_board			= 355,	//EI_MANSION_BOARD
	tower_defence		= 360,	//EI_TOWER_DEFENCE

	minig_game			= 365,	//EI_MINIG_GAME


	/// <summary>
	/// used is implicitly 366, one past minig_game.
	/// </summary>
	used			, // screens used and releated resourses, don't depends on build
    /// <summary>
    /// last is 367, just above used.
    /// </summary>
    last				= 367,
}
