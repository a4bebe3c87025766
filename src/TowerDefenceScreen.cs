/*
 * Runs the tower defence screen and keeps the static IsTowerDefenceActive flag in step with it:
 * Init sets the flag and opens the dialog. OnDestroy clears the flag and destroys the dialog.
 */
using System;

internal class TowerDefenceScreen : ScreenBase
{
	internal static bool IsTowerDefenceActive;

	internal override EScreenID ScreenID
	{
		get
		{
			return EScreenID.tower_defence;
		}
	}

	internal override int GetStartStepTutorial(int step)
	{
		// Returns 0 for any step.
		return 0;
	}

	internal override void Init(object state)
	{
		IsTowerDefenceActive = true;
		World.SendHudState(HudMode.back);
		m_ScreenGameObject = World.CreateDialog("GUIInterface/GUITowerDefence", ScreenOptions.TowerDefence(), false);
	}

	private void OnGlobalBackClick()
	{
		// A global back click is forwarded with no sender or button.
		OnBackClick(null, null);
	}

	internal override bool IsPossibleLongBack()
	{
		return false;
	}

	protected override void OnDestroy()
	{
		IsTowerDefenceActive = false;
		UnityEngine.Object.Destroy(m_ScreenGameObject);
	}
}
