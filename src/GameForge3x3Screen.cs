/*
 * Runs the 3x3 forge ore mini-game: Init opens its dialog with the HUD in back mode. Back sends
 * OnBack to that dialog instead of running the base behaviour.
 */
using System;

internal class GameForge3x3Screen : ScreenBase
{
	internal override EScreenID ScreenID
	{
		get
		{
			return EScreenID.game_forge_ore;
		}
	}

	internal override int GetStartStepTutorial(int step)
	{
		return -1;
	}

	internal override void Init(object state)
	{
		World.SendHudState(HudMode.back);
		m_ScreenGameObject = World.CreateDialog("GUIInterface/MiniGames/GUIGameForge3x3", ScreenOptions.GameForge3x3(), false);
	}

	protected override void Back(object sender, EventArgs eventData)
	{
		m_ScreenGameObject.SendMessage("OnBack");
	}
}
