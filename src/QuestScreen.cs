/*
 * Shows the current quest, loading it first when World.CurrentQuest is null. In that case
 * CurrentQuestPacket is queued, and OnCurrentQuestLoaded parses the reply, then either builds the
 * quest dialog or goes back. Back pops the suspicious stranger screen if it is on top before going
 * back. Close with exit set takes that same back path instead of the base close.
 */
using System;

internal partial class QuestScreen : ScreenBase
{
    public QuestScreen()
    {
    }

    internal override EScreenID ScreenID
    {
        get
        {
            return EScreenID.quest;
        }
    }

    internal override int GetStartStepTutorial(int step)
    {
        return -1;
    }

    internal override bool IsSendBlank()
    {
        return false;
    }

    internal override bool CanSetScreen()
    {
        return false;
    }

    internal override bool IsPossibleScreenForDragonIntro()
    {
        return false;
    }

    protected override void Back(object sender, EventArgs e)
    {
        World.PopScreenIfTop(EScreenID.suspicious_stranger);
        World.GoBackScreen();
    }

    internal override bool Close(EventHandler clb, bool exit)
    {
        if (exit)
        {
            this.Back(null, null);
            // Returns false after Back, so base.Close isn't run as well.
            return false;
        }
        return base.Close(clb, exit);
    }

    internal override void Init(object state)
    {
        World.SendHudState(HudMode.back_chat);
        if (World.CurrentQuest != null)
        {
            this.InitView();
        }
        else
        {
            // The HUD state is already set before the reply arrives.
            Packet packet = new CurrentQuestPacket();
            ServerHandler.QueuePacketWithCallback(packet, new EventHandler(this.OnCurrentQuestLoaded));
        }
    }

    /// <summary>
    /// The current quest has arrived; without one the player goes back.
    /// </summary>
    private void OnCurrentQuestLoaded(object sender, EventArgs e)
    {
        // A reply that isn't a string-keyed dictionary leaves CurrentQuest unchanged, so a quest
        // that is still null sends the player back.
        if (sender is System.Collections.Generic.Dictionary<string, object>)
        {
            World.CurrentQuest = QuestUtils.ParseQuest((System.Collections.Generic.Dictionary<string, object>)sender);
        }
        if (World.CurrentQuest != null)
        {
            this.InitView();
        }
        else
        {
            this.Back(null, null);
        }
    }

    private void InitView()
    {
        this.m_ScreenGameObject = World.CreateDialog("GUIInterface/GUIQuest", ScreenOptions.GetDefault(), false);
    }

    protected override bool IsContainsBackBtn()
    {
        return true;
    }
}
