/*
 * Opens the tower as a BuildingScreen window. Closing the dialog runs the base close first and
 * then closes that window, which Init must already have created.
 */
using System;

internal class TowerScreen : ScreenBase
{
	public TowerScreen()
	{
	}
	
	internal override EScreenID ScreenID
	{
		get
		{
			return EScreenID.tower;
		}
	}
	
	internal override int GetStartStepTutorial(int step)
	{
		return -1;
	}
	
	internal override void Init(object state)
	{
		this.m_UpdateWnd = new BuildingScreen(this.ScreenID, new EventHandler(this.OnBackClick), -1, null);
	}
	
	internal override void CloseDlg(bool escape)
	{
		base.CloseDlg(escape);
		this.m_UpdateWnd.CloseDlg();
	}
}
