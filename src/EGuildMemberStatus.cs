/// <summary>
/// Роли в гильдии
/// </summary>

public enum EGuildMemberStatus {
	/// <summary>
	/// member is 0, so it is the default role.
	/// </summary>
	member = 0,
	leader,
	viceleader
}
