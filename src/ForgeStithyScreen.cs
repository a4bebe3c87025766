
/// <summary>
/// Opens the forge village stithy dialog with the HUD in back mode and sets its
/// GUIForgeVillageStithyHandler's isMyForge to true; Init throws if the prefab lacks that
/// component.
/// </summary>
internal class ForgeStithyScreen : ScreenBase
{
    internal override EScreenID ScreenID
    {
        get
        {
            return EScreenID.forge_mansion_stithy;
        }
    }

    internal override int GetStartStepTutorial(int step)
    {
        return -1;
    }

    internal override void Init(object state)
    {
        World.SendHudState(HudMode.back);
        this.m_ScreenGameObject = World.CreateDialog("GUIInterface/Forge/GUIForgeVillageStithy", ScreenOptions.ForgeVillageStithy(), false);
        this.m_ScreenGameObject.GetComponent<GUIForgeVillageStithyHandler>().isMyForge = true;
    }
}
