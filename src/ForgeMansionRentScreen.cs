/*
 * Opens the forge mansion rent dialog with the HUD in back mode and sets its
 * GUIForgeVillageRentHandler's isMyForge to true; Init throws if the prefab lacks that component.
 */
using UnityEngine;

internal class ForgeMansionRentScreen : ScreenBase
{
    internal override EScreenID ScreenID
    {
        get
        {
            return EScreenID.forge_mansion_rent;
        }
    }

    internal override int GetStartStepTutorial(int step)
    {
        return -1;
    }

    internal override void Init(object state)
    {
        World.SendHudState(HudMode.back);
        this.m_ScreenGameObject = World.CreateDialog("GUIInterface/Forge/GUIForgeMansionRent", ScreenOptions.ForgeVillageRent(), false);
        this.m_ScreenGameObject.GetComponent<GUIForgeVillageRentHandler>().isMyForge = true;
    }
}
