/// <summary>
/// REferer is a server id of external portal
/// </summary>
public enum EReferer {
	invalid = 0,
	tegos = 1
}
