/*
 * Shows the quest battle dialog with the HUD hidden and, when Init gets a state dictionary, queues
 * a FightLogPacket for its fight_log_id with OnFightLogLoaded as the callback. That callback turns
 * a dictionary sender into a BattleLog and passes it to ApplyFightLog, which hands it to the
 * QuestBattleFieldHandler on the dialog. Init must run first, because it creates the dialog object
 * that the log is applied to.
 */
using System;

internal partial class BattlefieldQuestScreen : ScreenBase
{
    internal static bool IsOpen;

    protected override bool IsContainsHelpBtn()
    {
        return false;
    }

    internal override bool IsPossibleScreenForDragonIntro()
    {
        return false;
    }

    protected override bool IsContainsBackBtn()
    {
        return false;
    }

    internal override bool IsUseDeviceBackBtn()
    {
        return true;
    }

    internal override bool Close(EventHandler clb, bool exit)
    {
        return false;
    }

    internal override bool IsSendBlank()
    {
        return false;
    }

    internal override bool CanSetScreen()
    {
        return false;
    }

    internal override EScreenID ScreenID
    {
        get
        {
            return EScreenID.battlefield_quest;
        }
    }

    internal override int GetStartStepTutorial(int step)
    {
        return -1;
    }

    internal void ApplyFightLog(BattleLog log)
    {
        // If the dialog object has been destroyed or lacks a QuestBattleFieldHandler, the log is
        // dropped.
        if (this != null && !(this.m_ScreenGameObject == null))
        {
            QuestBattleFieldHandler component = this.m_ScreenGameObject.GetComponent<QuestBattleFieldHandler>();
            if (component != null)
            {
                // The static activeCount takes the log's FightLogID before Init receives the log.
                QuestBattleFieldHandler.activeCount = log.FightLogID;
                component.Init(log);
            }
        }
    }

    /// <summary>
    /// The fight log of the quest has arrived; it is replayed in quest mode.
    /// </summary>
    private void OnFightLogLoaded(object sender, EventArgs e)
    {
        // Any sender that is not a string-keyed dictionary is ignored.
        if (sender is System.Collections.Generic.Dictionary<string, object>)
        {
            this.ApplyFightLog(new AttackResultParser((System.Collections.Generic.Dictionary<string, object>)sender, true, true).GetBattleLog());
        }
    }

    internal override void Init(object state)
    {
        World.SendHudState(HudMode.hide);
        this.m_ScreenGameObject = World.CreateDialog("GUIInterface/GUIQuestBattle", ScreenOptions.BattlefieldQuest(), false);
        if (state != null)
        {
            System.Collections.Generic.Dictionary<string, object> dictionary = (System.Collections.Generic.Dictionary<string, object>)state;
            // The direct cast needs the value to be a boxed int, so a missing key or another type
            // throws.
            int num = (int)dictionary["fight_log_id"];
            Packet packet = new FightLogPacket(num.ToString());
            ServerHandler.QueuePacketWithCallback(packet, new EventHandler(this.OnFightLogLoaded));
            // A current quest that already exists is kept, and only a null one is built from this
            // state.
            if (World.CurrentQuest == null)
            {
                World.CurrentQuest = new QuestInfo(dictionary);
            }
        }
    }
}
