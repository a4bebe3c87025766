/*
 * Opens the 4x4 forge minigame dialog with the HUD in back mode and marks its
 * GUIGameForge4x4Handler as the player's own forge. The back action is passed to the dialog as an
 * OnBack message, replacing the base screen's Back.
 */
using System;

internal class ForgeMetalScreen : ScreenBase
{
    internal override EScreenID ScreenID
    {
        get
        {
            return EScreenID.game_forge_metal_man;
        }
    }

    internal override int GetStartStepTutorial(int step)
    {
        return -1;
    }

    internal override void Init(object state)
    {
        World.SendHudState(HudMode.back);
        this.m_ScreenGameObject = World.CreateDialog("GUIInterface/MiniGames/GUIGameForge4x4", ScreenOptions.GameForge4x4(), false);
        this.m_ScreenGameObject.GetComponent<GUIGameForge4x4Handler>().isMyForge = true;
    }

    protected override void Back(object sender, EventArgs eventData)
    {
        this.m_ScreenGameObject.SendMessage("OnBack");
    }
}
