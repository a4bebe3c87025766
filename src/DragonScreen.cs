/*
 * Screen for the dragon game, tracked by the static isOpen flag, which is set when Init builds the
 * dialog and cleared by OnDestroy. Init checks, in order, the dragon timer, a timer threshold,
 * minimum health and feature availability, and it stops at the first check that fails. Back, the
 * device back button and OnGlobalBackClick all depend on DragonMapHandler.CanDragonShoot.
 */
using System;
using UnityEngine;

internal class DragonScreen : ScreenBase
	{
		internal static bool isOpen;
		
		internal override EScreenID ScreenID
		{
			get
			{
				return EScreenID.game_dragon;
			}
		}
		
		internal override int GetStartStepTutorial(int step)
		{
			return 0;
		}
		
		protected override void Back(object sender, EventArgs e)
		{
			if (this.IsUseDeviceBackBtn())
			{
				World.GoBackScreen();
			}
		}
		
		internal override bool IsUseDeviceBackBtn()
		{
			return DragonMapHandler.CanDragonShoot();
		}
		
		internal override bool IsSendBlank()
		{
			return false;
		}
		
		internal override bool CanSetScreen()
		{
			return false;
		}
		
		internal void DragonAway()
		{
			// Needs the screen object from Init, which assigns m_ScreenGameObject only when every
			// check passes.
			this.m_ScreenGameObject.SendMessage("DragonAway");
		}
		
		internal override void Init(object state)
		{
			World.GetHudHandler().RemoveNotification(ENotificationType.dragon);
			// A failed timer check leaves the screen empty and marks the dragon handler inactive.
			if (!World.Instance.TimerServiceInstance.CheckTimerBlocking(ETimer.dragon_timer, false))
			{
				DragonMapHandler.IsInstanceActive = false;
				return;
			}
			if (World.IsDragonTimerBelowThreshold())
			{
				World.GoBackScreen();
				DragonMapHandler.IsInstanceActive = false;
				return;
			}
			if (!DragonMapHandler.HasMinimumHealth())
			{
				World.AssignScreenSimple(EScreenID.village);
				return;
			}
			// When the feature is unavailable, nothing is built and isOpen keeps its previous
			// value.
			if (World.IsFeatureAvailable())
			{
				DragonScreen.isOpen = true;
				World.SendHudState(HudMode.back);
				this.m_ScreenGameObject = World.CreateDialog("GUIInterface/GUIDragon", ScreenOptions.Dragon(), false);
			}
		}
		
		private void OnGlobalBackClick()
		{
			if (this.IsUseDeviceBackBtn())
			{
				this.OnBackClick(null, null);
			}
		}
		
		internal override bool IsPossibleLongBack()
		{
			return false;
		}
		
		protected override void OnDestroy()
		{
			DragonScreen.isOpen = false;
			UnityEngine.Object.Destroy(this.m_ScreenGameObject);
		}
	}
