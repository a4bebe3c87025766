/*
 * Opens the fair challenges dialog with the HUD in back mode. The screen has no help button, is
 * left out of the dragon intro and reports no tutorial start step (-1).
 */
using UnityEngine;

internal class FairChallengesScreen : ScreenBase
{
    internal override EScreenID ScreenID
    {
        get
        {
            return EScreenID.fair_challenges;
        }
    }

    internal override bool IsPossibleScreenForDragonIntro()
    {
        return false;
    }

    protected override bool IsContainsHelpBtn()
    {
        return false;
    }

    internal override int GetStartStepTutorial(int step)
    {
        return -1;
    }

    internal override void Init(object state)
    {
        World.SendHudState(HudMode.back);
        this.m_ScreenGameObject = World.CreateDialog("GUIInterface/GUIFairChallenges", ScreenOptions.FairChallenges(), false);
    }
}
