/// <summary>
/// The EWinner id from "content/strings.xml". 
/// </summary>

public enum EWinner {
	/// <summary>
	/// Values are ids from 904; opponent is 905 and draw is 906.
	/// </summary>
	user = 904,
	opponent,
	draw,
}
