/// <summary>
/// Building kinds numbered up from invalid 0 and hero 1; no member takes 23, village is 24, and
/// count is 28.
/// </summary>
public enum EBuildings {
    invalid = 0,
    hero = 1,
	merchant,
	mansion,
	tavern,
	arena,
	guard,
	shrooms_cave,
	information_board,
	shrooms_dealer,
	market,
	forge,
	treasury,
	tower,
	wall,
	road,
	landscape,
	golden_mine,
	stable,
	gold_treasury,
	shrooms_treasury,
	cage,
	guild,
	village = 24,
	guild_wall,//25
	guild_hq,//26
	guild_barrack  = 27,
    count,
	
}
