/*
 * Shows the chat dialog with a back HUD. A System.Timers timer sets ChatHandler.needsRefresh every
 * 12 seconds until the screen is destroyed.
 */
using System.Timers;
using UnityEngine;

internal class ChatScreen : ScreenBase
{
    private Timer m_Timer;

    private ChatHandler m_ChatHandler;

    public ChatScreen()
    {
    }

    internal override EScreenID ScreenID
    {
        get
        {
            return EScreenID.chat;
        }
    }

    internal override bool IsUseTransition
    {
        get
        {
            return false;
        }
    }

    internal override int GetStartStepTutorial(int step)
    {
        return -1;
    }

    internal override bool IsPossibleLongBack()
    {
        return false;
    }

    internal override bool IsSendBlank()
    {
        return false;
    }

    protected override bool IsContainsBackBtn()
    {
        return true;
    }

    protected override bool IsContainsHelpBtn()
    {
        return false;
    }

    internal override void Init(object state)
    {
        World.SendHudState(HudMode.back);
        this.m_ScreenGameObject = World.CreateDialog("GUIInterface/GUIChat", ScreenOptions.Chat(), false);
        // The interval is 12000 ms. With Timer's default AutoReset, Elapsed fires repeatedly, on a
        // thread-pool thread rather than Unity's main thread.
        this.m_Timer = new Timer(12000.0);
        this.m_Timer.Elapsed += new ElapsedEventHandler(this.OnTimeElasped);
        this.m_Timer.Start();
    }

    public void OnTimeElasped(object sender, ElapsedEventArgs e)
    {
        // Runs on a timer thread and does nothing beyond setting a static flag.
        ChatHandler.needsRefresh = true;
    }

    protected override void OnDestroy()
    {
        if (this.m_Timer != null)
        {
            // Detaching the handler and stopping the timer ends the periodic refresh flag once the
            // screen closes.
            this.m_Timer.Elapsed -= new ElapsedEventHandler(this.OnTimeElasped);
            this.m_Timer.Stop();
        }
        Object.Destroy(this.m_ScreenGameObject);
    }
}
