/*
 * Shows the stable screen without a transition. Init makes the mansion the previous screen and
 * sets up a DirectInvoker for the PointStable interior, whose ShowBuildingWindow step opens a
 * BuildingScreen with back on the HUD. Closing and destroying the screen pass on to that window.
 */
using System;


internal partial class StableScreen : ScreenBase
{
	internal override EScreenID ScreenID
	{
		get
		{
			return EScreenID.stable;
		}
	}

	internal override int GetStartStepTutorial(int step)
	{
		return -1;
	}

	internal override bool IsUseTransition
	{
		get
		{
			return false;
		}
	}

	internal override void Init(object state)
	{
		// PreviousScreen ends up as mansion in every case; the check only skips writing the same
		// value.
		if (World.PreviousScreen != EScreenID.mansion)
		{
			World.PreviousScreen = EScreenID.mansion;
		}
		this.m_Interior = new DirectInvoker(new EventHandler(this.OnScreenGameObject), "PointStable", new EventHandler(this.ShowBuildingWindow));
	}

	/// <summary>
	/// The stable is shown as its building window, with back on the HUD.
	/// </summary>
	private void ShowBuildingWindow(object sender, EventArgs e)
	{
		if (World.GetHudHandler() != null)
		{
			World.GetHudHandler().SetHudState(HudMode.back);
		}
		this.m_UpdateWnd = new BuildingScreen(this.ScreenID, new EventHandler(this.OnBackClick), -1, null);
	}

	internal override void CloseDlg(bool escape)
	{
		base.CloseDlg(escape);
		// m_UpdateWnd is set only in ShowBuildingWindow, so CloseDlg expects that window to exist,
		// while OnDestroy checks for null.
		this.m_UpdateWnd.CloseDlg();
	}

	internal override bool IsShowBackGroundTxt()
	{
		return false;
	}

	protected override void OnDestroy()
	{
		if (this.m_UpdateWnd != null)
		{
			this.m_UpdateWnd.Delete();
		}
	}
}
