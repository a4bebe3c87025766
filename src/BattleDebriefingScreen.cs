/*
 * Shows the after-battle debriefing dialog with the HUD hidden. The screen has no back or help
 * button, allows no dragon intro, refuses CanSetScreen and starts no tutorial step.
 */
using System;

internal class BattleDebriefingScreen : ScreenBase
{
	private FightResult m_FightResult;
	
	public BattleDebriefingScreen()
	{
	}
	
	internal override EScreenID ScreenID
	{
		get
		{
			return EScreenID.battle_debriefing;
		}
	}
	
	internal override int GetStartStepTutorial(int step)
	{
		return -1;
	}
	
	protected override bool IsContainsBackBtn()
	{
		return false;
	}
	
	protected override bool IsContainsHelpBtn()
	{
		return false;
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
		base.Back(sender, e);
	}
	
	internal override void Init(object state)
	{
		World.GetHudHandler().SetHudState(HudMode.hide);
		// Unlike the other screens here, this dialog is created with true as its last argument.
		this.m_ScreenGameObject = World.CreateDialog("GUIInterface/GUIDebriefing", ScreenOptions.Debriefing(), true);
	}
}
