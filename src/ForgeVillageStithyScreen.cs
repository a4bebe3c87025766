/// <summary>
/// Opens the forge village stithy dialog with the HUD in back mode; GetStartStepTutorial returns -1
/// for any step.
/// </summary>
internal class ForgeVillageStithyScreen : ScreenBase
{
	internal override EScreenID ScreenID
	{
		get
		{
			return EScreenID.forge_village_stithy;
		}
	}

	internal override int GetStartStepTutorial(int step)
	{
		return -1;
	}

	internal override void Init(object state)
	{
		World.SendHudState(HudMode.back);
		m_ScreenGameObject = World.CreateDialog("GUIInterface/Forge/GUIForgeVillageStithy", ScreenOptions.ForgeVillageStithy(), false);
	}
}
