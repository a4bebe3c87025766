/*
 * Runs the 4x4 forge metal mini-game: Init opens its dialog with the HUD in back mode. Back sends
 * OnBack to that dialog instead of running the base behaviour.
 */
using System;

internal class GameForge4x4Screen : ScreenBase
{
	internal override EScreenID ScreenID
	{
		get
		{
			return EScreenID.game_forge_metal;
		}
	}

	internal override int GetStartStepTutorial(int step)
	{
		return -1;
	}

	internal override void Init(object state)
	{
		World.SendHudState(HudMode.back);
		m_ScreenGameObject = World.CreateDialog("GUIInterface/MiniGames/GUIGameForge4x4", ScreenOptions.GameForge4x4(), false);
	}

	protected override void Back(object sender, EventArgs eventData)
	{
		m_ScreenGameObject.SendMessage("OnBack");
	}
}
