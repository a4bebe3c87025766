/*
 * Opens the tavern: Init sets the HUD to back, checks tutorial step 27 while the TAVERN flag is
 * clear, and creates the GUITavern dialog.
 */
using UnityEngine;

class TavernScreen : ScreenBase
{
	public TavernScreen()
	{
	}

	internal override EScreenID ScreenID
	{
		get
		{
			return EScreenID.tavern;
		}
	}

	internal override int GetStartStepTutorial(int step)
	{
		return 27;
	}

	protected override bool IsPossibleTutorStep(int step)
	{
		int tutorStep = step;
		// Steps 27, 28 and 29 are allowed here, and the tutorial always starts at 27.
		if (tutorStep != 27)
		{
			if (tutorStep == 28)
			{
				return true;
			}
			if (tutorStep == 29)
			{
				return true;
			}
		}
		else
		{
			return true;
		}
		return false;
	}

	internal override void WakeUp()
	{
	}

	internal override void Init(object state)
	{
		World.SendHudState(HudMode.back);
		if (World.Progression.IsFlagClear("TAVERN"))
		{
			World.CheckTutorialStep(27u);
		}
		m_ScreenGameObject = World.CreateDialog("GUIInterface/GUITavern", ScreenOptions.Tavern(), false);
	}
}
