/// <summary>
/// Screen for the alchemy room: Init puts the HUD into back mode and stores the dialog built from
/// the room prefab path and options, while the overrides disable blank sending, the help button and
/// every tutorial step.
/// </summary>
class AlchemyRoomScreen : ScreenBase
{
    internal override bool IsSendBlank()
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
    
    protected override bool IsPossibleTutorStep(int step)
    {
        return false;
    }

    internal override EScreenID ScreenID
    {
        get { return EScreenID.alchemy_room; }
    }

    internal override void Init(System.Object state)
    {
        World.SendHudState(HudMode.back);
        m_ScreenGameObject =
            World.CreateDialog("GUIInterface/GUIAlchemyRoom", ScreenOptions.AlchemyRoom(), false);
    }
}
