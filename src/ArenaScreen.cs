/// <summary>
/// Arena screen that opens its dialog only after the fight timer check passes, starts from and
/// accepts tutorial step 23 alone, and forwards tutorial close to the dialog.
/// </summary>
class ArenaScreen : ScreenBase
{
    internal override bool IsSendBlank()
    {
        return false;
    }

    internal override EScreenID ScreenID
    {
        get { return EScreenID.arena; }
    }

    internal override void OnTutorClose()
    {
        // The dialog can be missing, since Init returns early when the timer check fails.
        if (m_ScreenGameObject != null)
        {
            m_ScreenGameObject.SendMessage("OnTutorClose");
        }
    }

    internal override int GetStartStepTutorial(int step)
    {
        return 23;
    }

    protected override bool IsPossibleTutorStep(int step)
    {
        if (step == 23)
        {
            return true;
        }
        return false;
    }

    internal override void Init(System.Object state)
    {
        // On a failed check, neither the dialog nor the HUD change happens.
        if (!World.Instance.TimerServiceInstance.CheckTimerBlocking(ETimer.fight_timer, false))
        {
            return;
        }
        World.SendHudState(HudMode.back);
        m_ScreenGameObject =
            World.CreateDialog("GUIInterface/GUIArena", ScreenOptions.Arena(), false);
        m_ScreenGameObject.GetComponent<ArenaHandler>().Init();
        World.SendHudState(HudMode.back);
    }
}
