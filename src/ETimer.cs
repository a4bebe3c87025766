/// <summary>
/// Timer identifiers: zero to thirteen are contiguous, so count is fourteen, while timetime sits at
/// 1000, outside that counted range.
/// </summary>
public enum ETimer {
	guard_timer				= 0,
	shrooms_cave_timer		= 1,
	quest_timer				= 2,
	fight_timer				= 3,
    dragon_timer            = 4,
	exit					= 5,
	slot_timer				= 6,
    treasury_shroom         = 7,
    treasury_gold           = 8,
    popup                   = 9,
    boost                   = 10,
    ingridient              = 11,
    minigame_timer          = 12,
	alchemy_timer			= 13,
	count,

	timetime					= 1000
}
