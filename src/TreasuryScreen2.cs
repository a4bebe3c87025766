/*
 * Treasury screen built as a BuildingScreen with OnBackClick as the back handler. Init sets the
 * previous screen to mansion first and turns the transition off afterwards.
 */
using System;
using UnityEngine;

internal class TreasuryScreen2 : ScreenBase
	{
		protected override bool IsContainsHelpBtn()
		{
			return false;
		}
		
		internal override EScreenID ScreenID
		{
			get
			{
				return EScreenID.shrooms_treasury;
			}
		}
		
		internal override int GetStartStepTutorial(int step)
		{
			return -1;
		}
		
		internal override void Init(object state)
		{
			World.PreviousScreen = EScreenID.mansion;
			if (World.UseDebugLog)
			{
				Debug.Log("TODO -----  -1");
			}
			this.m_UpdateWnd = new BuildingScreen(this.ScreenID, new EventHandler(this.OnBackClick), -1, null);
			World.ToggleTransition(false);
		}
		
		protected override void OnDestroy()
		{
			// Closing the screen removes dialog 93 through Dlg.
			Dlg.RemoveDialog(93);
		}
	}
