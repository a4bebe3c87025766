public enum EFXflag {

	/// <summary>
	/// Event flag "none specific" 
	/// </summary>
	none,
	/// <summary>
	/// Event flag "skip if playing" hack may be removed
	/// </summary>
 	skipIfPlaing,

	/// <summary>
	/// Event flag (male/female)
	/// </summary>
	isMan,
	/// <summary>
	/// isMan is 2 and isWoman is 3.
	/// </summary>
	isWoman,

	/// <summary>
	/// Event flag "with win/lose"
	/// </summary>
	eventWithSex,
	/// <summary>
	/// eventWithSex is 4, eventWin is 5 and eventLose is 6.
	/// </summary>
	eventWin,
	eventLose
}
