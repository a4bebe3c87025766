/// <summary>
/// The EGameType (Dragon, Pirates) id from "content/main.xml".
/// </summary>

public enum EGameType {
	/// <summary>
	/// The ids are fixed at 0 and 1.
	/// </summary>
	dragon = 0,
	pirates = 1,
}
