/// <summary>
/// Screen that opens the alchemy cauldron dialog: Init switches the HUD to back mode and keeps the
/// created dialog object, while the overrides turn off blank sending, tutorial steps and the dragon
/// intro here.
/// </summary>
class AlchemyCauldronScreen : ScreenBase
{
    internal override bool IsSendBlank()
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

    internal override bool IsPossibleScreenForDragonIntro()
    {
        return false;
    }

    internal override EScreenID ScreenID
    {
        get { return EScreenID.alchemy_cauld; }
    }

    internal override void Init(System.Object state)
    {
        World.SendHudState(HudMode.back);
        m_ScreenGameObject =
            World.CreateDialog("GUIInterface/GUIAlchemyCauld", ScreenOptions.AlchemyCauld(), false);
    }
}
