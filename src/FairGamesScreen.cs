/*
 * Screen listing the fair games. Init shows the HUD back button, builds the selector dialog and
 * passes it a screen ID taken from state.
 */
using UnityEngine;

internal class FairGamesScreen : ScreenBase
	{
		internal override EScreenID ScreenID
		{
			get
			{
				return EScreenID.fair_games;
			}
		}
		
		protected override bool IsContainsHelpBtn()
		{
			return false;
		}
		
		internal override bool IsPossibleScreenForDragonIntro()
		{
			return false;
		}
		
		internal override int GetStartStepTutorial(int step)
		{
			return -1;
		}
		
		internal override void Init(object state)
		{
			World.SendHudState(HudMode.back);
			this.m_ScreenGameObject = World.CreateDialog("GUIInterface/GUIFairGames", ScreenOptions.FairGames(), false);
			// -2 is used whenever state is null or not a boxed int.
			int num = -2;
			if (state != null && state is int)
			{
				num = (int)state;
			}
			this.m_ScreenGameObject.GetComponent<FairGameSelectorHandler>().currScrId = num;
		}
		
		private bool CanLeaveScreen()
		{
			this.Back(null, null);
			// The listener removes itself after one call, so the back step runs once per
			// registration, and returning false reports that the screen cannot be left.
			World.RemoveCanLeaveScreenListener(new ConditionCheck(this.CanLeaveScreen));
			return false;
		}
	}
