internal class GuildFlagEditorScreen : ScreenBase
{
    /// <summary>
    /// The guild flag editor is a dialog with only a back button on the HUD.
    /// </summary>
    public GuildFlagEditorScreen()
    {
    }

    internal override EScreenID ScreenID
    {
        get
        {
            return EScreenID.guild_falg_editor;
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

    /// <summary>
    /// Opens the editor on the flag of a guild being created.
    /// </summary>
    internal void SetFlag(string flag)
    {
        this.SendMessage("SetFlag", flag);
    }

    /// <summary>
    /// Opens the editor on the flag of the player's guild.
    /// </summary>
    internal void SetEditedFlag(string flag)
    {
        this.SendMessage("SetEditedFlag", flag);
    }

    internal override void Init(object state)
    {
        World.SendHudState(HudMode.back);
        // The final false argument matches the other dialog screens created here.
        this.m_ScreenGameObject = World.CreateDialog("GUIInterface/guild/GUIGuildFlagEditor", ScreenOptions.GuildFlagEditor(), false);
    }
}
