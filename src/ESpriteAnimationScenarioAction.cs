/// <summary>
/// Scenario action for sprite animation
/// </summary>
public enum ESpriteAnimationScenarioAction {
	/// <summary>
	/// Play is 0, the default action.
	/// </summary>
	Play,
	PlayAndJamp,
	PlayAndStop,
	PlayAndStopEvent,
	Loop,
	LoopCount,
	LoopCountAndJamp,
};
