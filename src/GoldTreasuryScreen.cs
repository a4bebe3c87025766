/*
 * Opens the gold treasury as a BuildingScreen window whose back click goes to OnBackClick. Init
 * also records the mansion as the previous screen and switches the transition off.
 */
using System;

internal class GoldTreasuryScreen : ScreenBase
{
	public GoldTreasuryScreen()
	{
	}
	
	internal override EScreenID ScreenID
	{
		get
		{
			return EScreenID.gold_treasury;
		}
	}
	
	protected override bool IsContainsHelpBtn()
	{
		return false;
	}
	
	internal override int GetStartStepTutorial(int step)
	{
		return -1;
	}
	
	internal override void Init(object state)
	{
		World.PreviousScreen = EScreenID.mansion;
		this.m_UpdateWnd = new BuildingScreen(this.ScreenID, new EventHandler(this.OnBackClick), -1, null);
		World.ToggleTransition(false);
	}
}
