/*
 * Opens the fair dialog with the HUD in back mode and reports no tutorial start step (-1) for any
 * step.
 */
using UnityEngine;

internal class FairScreen : ScreenBase
{
    internal override EScreenID ScreenID
    {
        get
        {
            return EScreenID.fair;
        }
    }

    internal override int GetStartStepTutorial(int step)
    {
        return -1;
    }

    internal override void Init(object state)
    {
        World.SendHudState(HudMode.back);
        this.m_ScreenGameObject = World.CreateDialog("GUIInterface/GUIFair", ScreenOptions.Fair(), false);
    }
}
