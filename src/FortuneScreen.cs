/*
 * Wheel of fortune screen whose Init switches the HUD to back mode and builds the wheel dialog.
 * Overrides return false for blank sending, setting the screen, any tutorial step and the dragon
 * intro, with -1 as the tutorial start.
 */
using UnityEngine;

internal class FortuneScreen : ScreenBase
	{
		internal override bool IsSendBlank()
		{
			return false;
		}
		
		internal override bool CanSetScreen()
		{
			return false;
		}
		
		internal override int GetStartStepTutorial(int step)
		{
			return -1;
		}
		
		protected override bool IsPossibleTutorStep(int step)
		{
			return false;
		}
		
		internal override bool IsPossibleScreenForDragonIntro()
		{
			return false;
		}
		
		internal override EScreenID ScreenID
		{
			get
			{
				return EScreenID.game_fortune;
			}
		}
		
		internal override void Init(object state)
		{
			World.SendHudState(HudMode.back);
			this.m_ScreenGameObject = World.CreateDialog("GUIInterface/MiniGames/WheelOfFortune", ScreenOptions.WheelOfFortune(), false);
		}
	}
