/*
 * Opens the shrooms dealer dialog with the HUD in back mode.
 */
using System;
using UnityEngine;

class ShroomsDealerScreen : ScreenBase
{
	public ShroomsDealerScreen()
	{
	}

	internal override EScreenID ScreenID
	{
		get
		{
			return EScreenID.shrooms;
		}
	}

	internal override int GetStartStepTutorial(int step)
	{
		return -1;
	}

	internal override void Init(object state)
	{
		World.SendHudState(HudMode.back);
		m_ScreenGameObject = World.CreateDialog("GUIInterface/GUIShroomsDealer", ScreenOptions.ShroomsDealer(), false);
	}

	protected override void OnDestroy()
	{
		// StopCoroutine with a name stops only a coroutine that was started by that name on the
		// same behaviour, here World.Instance.
		World.Instance.StopCoroutine("CheckBalance");
		UnityEngine.Object.Destroy(m_ScreenGameObject);
	}
}
