/*
 * Screen whose Init builds a BuildingScreen for its own screen ID, with OnBackClick as the back
 * handler, and stores it in m_UpdateWnd.
 */
using System;
using UnityEngine;

internal class CageScreen : ScreenBase
	{
		internal override EScreenID ScreenID
		{
			get
			{
				return EScreenID.cage;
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
	}
