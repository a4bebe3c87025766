/// <summary>
/// The ENotificationType id from "content/strings.xml". Used to build local notifications.
/// Must have entries in the R.id.title_ and R.id.body_ lists in "strings.xml"
/// and "Data.setClickableText" functions.
/// </summary>

public enum ENotificationType {
	/// <summary>
	/// Each name needs matching title_ and body_ entries, so add to both when extending.
	/// </summary>
	invalid,
	arena,
	quest,
	message,
	mining,
	guard,
    gift,
    friend,
	fortune,
	/// <summary>
	/// dragon is 9 and the last value.
	/// </summary>
	dragon
}
