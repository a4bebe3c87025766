/// <summary>
/// Intro actions, invalid at 0; transition, fadeout and fadein each have zoom forms.
/// </summary>
public enum EIntroAction {
	invalid,
	top,
	bottom,
	left,
	right,
	transition,
	fadeout,
	fadein,
	transition_zoom,
	fadeout_zoom,
	fadein_zoom
}
