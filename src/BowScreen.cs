/*
 * Screen for the bow mini-game. Init switches the HUD to back mode and builds the bow dialog. Back
 * checks the dialog's FairGameBowHandler for a pending request before leaving. With a request
 * pending, leaving goes through a Yes/No dialog whose answer handler, OnLeaveAnswer, calls
 * World.GoBackScreen only on Yes.
 */
using System;
using System.Collections;
using UnityEngine;

internal class BowScreen : ScreenBase
	{
		internal override EScreenID ScreenID
		{
			get
			{
				return EScreenID.game_bow;
			}
		}
		
		internal override int GetStartStepTutorial(int step)
		{
			return -1;
		}
		
		internal override bool IsPossibleScreenForDragonIntro()
		{
			return false;
		}
		
		internal override bool CanSetScreen()
		{
			return false;
		}
		
		protected override void Back(object sender, EventArgs e)
		{
			// Each link must be non-null before isRequestPending is read; without a screen object
			// or a handler, Back leaves at once.
			if (this.m_ScreenGameObject != null && this.m_ScreenGameObject.GetComponent<FairGameBowHandler>() != null && this.m_ScreenGameObject.GetComponent<FairGameBowHandler>().isRequestPending)
			{
				ArrayList arrayList = new ArrayList();
				arrayList.Add(EButton.Yes);
				arrayList.Add(EButton.No);
				Dlg.ShowDialogWindowNGUI(new WrapWndParams(2086)
				{
					IconName = "ib_fairgirl",
					Message = Locale.GetText(688),
					Caption = Locale.GetText(2086),
					sound = EDialogSound.ui_pop_up,
					Buttons = arrayList,
					ResultHandler = new ButtonResultHandler(this.OnLeaveAnswer)
				});
			}
			else
			{
				World.GoBackScreen();
			}
		}
		
		/// <summary>
		/// Any answer other than Yes keeps the player on the screen, and the handler returns true
		/// for every button.
		/// </summary>
		private bool OnLeaveAnswer(object sender, EButton btn)
		{
			if (btn == EButton.Yes)
			{
				World.GoBackScreen();
			}
			return true;
		}
		
		internal override void Init(object state)
		{
			World.SendHudState(HudMode.back);
			this.m_ScreenGameObject = World.CreateDialog("GUIInterface/MiniGames/GUIGameBow", ScreenOptions.GameBow(), false);
		}
	}
