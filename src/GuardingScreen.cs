/// <summary>
/// Opens the guarding dialog with the HUD in back mode. It returns false from IsSendBlank and
/// CanSetScreen, and both its start tutorial step and its only accepted tutorial step are 31.
/// </summary>
internal class GuardingScreen : ScreenBase
{
	internal override bool IsSendBlank()
	{
		return false;
	}

	internal override bool CanSetScreen()
	{
		return false;
	}

	internal override EScreenID ScreenID
	{
		get
		{
			return EScreenID.guarding;
		}
	}

	internal override int GetStartStepTutorial(int step)
	{
		return 31;
	}

	protected override bool IsPossibleTutorStep(int step)
	{
		return step == 31;
	}

	internal override void Init(object state)
	{
		World.SendHudState(HudMode.back);
		m_ScreenGameObject = World.CreateDialog("GUIInterface/GUIGuarding", ScreenOptions.Guarding(), false);
	}
}
