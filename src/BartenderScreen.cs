/*
 * Opens the tavern bartender: Init puts the HUD in back mode, then creates the GUITavernBartender
 * dialog as the screen object.
 */
using UnityEngine;

class BartenderScreen : ScreenBase
{
	public BartenderScreen()
	{
	}

	internal override EScreenID ScreenID
	{
		get
		{
			return EScreenID.bartender;
		}
	}

	internal override int GetStartStepTutorial(int step)
	{
		return -1;
	}

	internal override void Init(object state)
	{
		World.SendHudState(HudMode.back);
		m_ScreenGameObject = World.CreateDialog("GUIInterface/GUITavernBartender", ScreenOptions.Bartender(), false);
	}
}
