/// <summary>
/// animation names from Runtime/content/Dragon.anc
/// </summary>

public enum EDragonAnim {
	/// <summary>
	/// Starts at 1, so fireball is 2 and takeoff is 9.
	/// </summary>
	idle = 1,
	fireball ,
	idle_hurt ,
	idle_napalm ,
	idle_turn ,
	landing ,
	landing_idle ,
	landing_napalm ,
	takeoff,
}
