/// <summary>
/// Color keys counted from 0: back is 10, yellow 21 and level 22, then ten ingredient and potion
/// entries from 23 to 32.
/// </summary>
public enum EColor {
	playerName = 0,
	elf,
	human,
	orc,
	shrooms,
	gold,
	minions,
	buks,
	energy,
	exp,
	back,//10
	disabled,
	black,
	blue,
	cyan,
	gray,
	green,
	grey,
	magenta,
	red,
	white,
	yellow,//21
	level,

	root_of_power,
	guarding_herbs,
	frog_legs,
	fortunate_berries,
	vitality_snail,
	potion_of_Power,
	guarding_mixture,
	dexterity_potion,
	fortunate_mixture,	
	vitality_mixture,
}
