/// <summary>
/// Screen-wide GUI state: the tree of in-game GUI elements and the HUD keys of the current screen.
/// </summary>
class ScreenManager
{
	internal GUIJalrizo.ElementBase guiScreensInGame = new GUIJalrizo.ElementBase();

	/// <summary>
	/// The HUD help key is shown only on screens that have help.
	/// </summary>
	internal void RefreshHotKeys(bool help)
	{
		if (World.GetHudHandler() != null)
		{
			World.GetHudHandler().SetHelpButtonVisible(help);
		}
	}

	/// <summary>
	/// Screens fade in and out when they use the transition.
	/// </summary>
	internal bool UseFading()
	{
		return ScreenHandler.CurrentScreen != null && ScreenHandler.CurrentScreen.IsUseTransition;
	}
}
