/*
 * Opens the minig game dialog with the HUD in back mode. The static IsActive flag stays true from
 * Init until OnDestroy, which also destroys the dialog object. Long back is turned off, and the
 * tutorial start step is 0 for any step.
 */
using System;
using UnityEngine;

internal class MinigGameScreen : ScreenBase
{
    internal static bool IsActive;

    internal override EScreenID ScreenID
    {
        get
        {
            return EScreenID.minig_game;
        }
    }

    internal override int GetStartStepTutorial(int step)
    {
        return 0;
    }

    internal override void Init(object state)
    {
        MinigGameScreen.IsActive = true;
        World.SendHudState(HudMode.back);
        this.m_ScreenGameObject = World.CreateDialog("GUIInterface/Minig/GUIMinigGame", ScreenOptions.MinigGame(), false);
    }

    /// <summary>
    /// Forwards a global back click to OnBackClick with no sender and no event data.
    /// </summary>
    private void OnGlobalBackClick()
    {
        this.OnBackClick(null, null);
    }

    internal override bool IsPossibleLongBack()
    {
        return false;
    }

    protected override void OnDestroy()
    {
        MinigGameScreen.IsActive = false;
        UnityEngine.Object.Destroy(this.m_ScreenGameObject);
    }
}
