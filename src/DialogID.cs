/// <summary>
/// Names of the dialogs the back button checks for, as window ids.
/// </summary>
static class DialogID
{
	internal const int forge_village = 300;
	internal const int dragon_unavailable = 301;
	internal const int guild_in_progress = 302;
	internal const int session_defense_store = 303;
	internal const int marauder_summon = 304;
	internal const int CTC_framework_previewer = 305;
	internal const int CTC_video_hero_hat = 306;
	internal const int _menu = 307;
}
