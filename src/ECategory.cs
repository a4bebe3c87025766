/// <summary>
/// The ECategories id from "content/strings.xml".
/// </summary>

public enum ECategory {
    weapon = 1,
	armor = 2,
	helmet = 3,
	shield = 4,
	shovel = 5,
	potion = 6,
	amulet = 7,
	ring = 8,
	boost = 9,
	good = 10,
	bad = 11,
	rare = 12,
	discounts = 13,
	outfit = 14,
    special_boost = 15,
	ingredient = 16,
	essence = 17,
	gift = 18,
	minerals = 19,
    /// <summary>
    /// Here invalid is 20 rather than 0, and no member takes 0, so default(ECategory) matches no
    /// name.
    /// </summary>
    invalid = 20,
}
