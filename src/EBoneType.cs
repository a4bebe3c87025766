/// <summary>
/// Bones and parts of the hero skeleton
/// </summary>

public enum EBoneType {
	/// <summary>
	/// Value 0 is the unset part; values 17 and 18 are unused. Parts from background on take the hero's
	/// textures.
	/// </summary>
	unknow = 0,
	Head = 1,
	Body = 2,
	Arm1 = 3,
	Arm2 = 4,
	Forearm1 = 5,
	Forearm2 = 6,
	Leg1 = 7,
	Leg2 = 8,
	Thigh1 = 9,
	Thigh2 = 10,
	Head_angry = 11,
	Head_dead = 12,
	Head_hurt = 13,
	Head_glad = 14,
	Head_sad = 15,
	background = 16,
	starhit = 19,
	shadow = 20,
	Helmet = 21,
	Armor = 22,
	Shield = 23,
	Weapon = 24,
}
