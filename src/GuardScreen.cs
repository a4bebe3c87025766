/*
 * Opens guard duty. Init stops if CheckTimerBlocking on the guard timer returns false, and hands
 * over to the guarding screen while that timer has time left. Otherwise it shows the guard dialog,
 * after checking tutorial step 32 when the GUARDING flag is clear.
 */
using UnityEngine;

class GuardScreen : ScreenBase
{
	public GuardScreen()
	{
	}

	internal override EScreenID ScreenID
	{
		get
		{
			return EScreenID.guard;
		}
	}

	internal override int GetStartStepTutorial(int step)
	{
		return 31;
	}

	protected override bool IsPossibleTutorStep(int step)
	{
		if (step == 31)
		{
			return true;
		}
		return false;
	}

	internal override void Init(object state)
	{
		if (!World.Instance.TimerServiceInstance.CheckTimerBlocking(ETimer.guard_timer, false))
		{
			return;
		}
		World.SendHudState(HudMode.back);
		float timeLeft = World.Instance.TimerServiceInstance.GetRemainingTime(ETimer.guard_timer);
		// With time left, the guarding screen is assigned instead and no guard dialog is made; the
		// HUD is already in back mode by then.
		if (timeLeft > 0f)
		{
			World.AssignScreenSimple(EScreenID.guarding);
			return;
		}
		if (World.Progression.IsFlagClear("GUARDING"))
		{
			World.CheckTutorialStep(32u);
		}
		m_ScreenGameObject = World.CreateDialog("GUIInterface/GUIGuard", ScreenOptions.Guard(), false);
	}
}
