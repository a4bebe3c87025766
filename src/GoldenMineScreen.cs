/*
 * Shows the golden mine through a BuildingScreen window. The constructor subscribes OnLevelChanged
 * to the character's level changes, and OnDestroy unsubscribes it. On each change the window is
 * rebuilt by Init, with the HUD in back mode.
 */
using System;
using UnityEngine;

partial class GoldenMineScreen : ScreenBase
{
	internal GoldenMineScreen()
	{
		this.m_Char.AddLevelChanged(new IntCallback(this.OnLevelChanged));
	}

	protected override void OnDestroy()
	{
		// A new delegate on the same method and instance equals the subscribed one, so it
		// identifies that subscription.
		this.m_Char.RemoveLevelChanged(new IntCallback(this.OnLevelChanged));
		if (this.m_UpdateWnd != null)
		{
			this.m_UpdateWnd.Delete();
		}
	}

	/// <summary>
	/// A new character level changes what the mine can be upgraded to, so the building window is
	/// built again.
	/// </summary>
	private void OnLevelChanged(int level)
	{
		// The old window is deleted first, because Init only creates a window and never removes
		// one.
		if (this.m_UpdateWnd != null)
		{
			this.m_UpdateWnd.Delete();
		}
		this.Init(null);
	}

	internal override EScreenID ScreenID
	{
		get
		{
			return EScreenID.golden_mine;
		}
	}

	internal override int GetStartStepTutorial(int step)
	{
		return -1;
	}

	internal override void CloseDlg(bool escape)
	{
		base.CloseDlg(escape);
		this.m_UpdateWnd.CloseDlg();
	}

	internal override void Init(object state)
	{
		if (World.GetHudHandler() != null)
		{
			World.GetHudHandler().SetHudState(HudMode.back);
		}
		this.m_UpdateWnd = new BuildingScreen(this.ScreenID, new EventHandler(this.OnBackClick), -1, null);
	}
}
