/*
 * Opens the forge village: Init puts the HUD in back mode, then creates the GUIForgeVillage dialog
 * and stores it as the screen object.
 */
using UnityEngine;

class ForgeVillageScreen : ScreenBase
{
	public ForgeVillageScreen()
	{
	}

	internal override EScreenID ScreenID
	{
		get
		{
			return EScreenID.forge_village;
		}
	}

	internal override int GetStartStepTutorial(int step)
	{
		return -1;
	}

	internal override void Init(object state)
	{
		World.SendHudState(HudMode.back);
		m_ScreenGameObject = World.CreateDialog("GUIInterface/Forge/GUIForgeVillage", ScreenOptions.ForgeVillage(), false);
	}
}
