/*
 * Screen that switches the HUD to back mode and builds the forge village rent dialog;
 * GetStartStepTutorial returns -1 for every step.
 */
using UnityEngine;

internal class ForgeRentScreen : ScreenBase
	{
		internal override EScreenID ScreenID
		{
			get
			{
				return EScreenID.forge_village_rent;
			}
		}
		
		internal override int GetStartStepTutorial(int step)
		{
			return -1;
		}
		
		internal override void Init(object state)
		{
			World.SendHudState(HudMode.back);
			this.m_ScreenGameObject = World.CreateDialog("GUIInterface/Forge/GUIForgeVillageRent", ScreenOptions.ForgeVillageRent(), false);
		}
	}
