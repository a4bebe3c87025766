/*
 * Runs the cave mining screen. Init registers two named callbacks, sets the back HUD, may check a
 * tutorial step, then creates the mining dialog and keeps its CaveHandler. The InitAlchemy and
 * CloseAlchemy callbacks set and clear TutorialHandler.pendingStep. OnDestroy removes the dialog
 * and silences the second effects audio source.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

internal class CaveScreen : ScreenBase
{
    private CaveHandler m_CaveHandler;

    public CaveScreen()
    {
    }

    internal override EScreenID ScreenID
    {
        get
        {
            return EScreenID.cave;
        }
    }

    internal override int GetStartStepTutorial(int step)
    {
        // The step argument is ignored; this screen always starts tutorials at 30.
        return 30;
    }

    protected override bool IsPossibleTutorStep(int step)
    {
        switch (step)
        {
            case 30:
            case 52:
                return true;
        }
        return false;
    }

    internal override void Init(object state)
    {
        this.m_CallFuncs.Add("InitAlchemy", new EventHandler(this.OnInitAlchemy));
        this.m_CallFuncs.Add("CloseAlchemy", new EventHandler(this.OnCloseAlchemy));
        World.GetHudHandler().SetHudState(HudMode.back);
        // While the CAVE progression flag is clear, tutorial step 31 is checked.
        if (World.Progression.IsFlagClear("CAVE"))
        {
            World.CheckTutorialStep(31u);
        }
        this.m_ScreenGameObject = World.CreateDialog("GUIInterface/GUImining", ScreenOptions.Mining(), false);
        this.m_CaveHandler = this.m_ScreenGameObject.GetComponent<CaveHandler>();
    }

    private void OnInitAlchemy(object sender, EventArgs e)
    {
        if (World.UseDebugLog)
        {
            Debug.Log("OnInitAlchemy");
        }
        // Marks step 52, one of the two steps IsPossibleTutorStep accepts, as pending while
        // alchemy is open; CloseAlchemy resets it to -1.
        TutorialHandler.pendingStep = 52;
    }

    private void OnCloseAlchemy(object sender, EventArgs e)
    {
        if (World.UseDebugLog)
        {
            Debug.Log("OnCloseAlchemy");
        }
        TutorialHandler.pendingStep = -1;
    }

    protected override void OnDestroy()
    {
        Object.Destroy(this.m_ScreenGameObject);
        // Stopping the source and clearing its clip keeps cave audio from carrying on after the
        // screen is gone.
        World.AudioSourceFx2.Stop();
        World.AudioSourceFx2.clip = null;
    }
}
