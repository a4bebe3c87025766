/*
 * Hosts the arena battle view. Init fires the static m_BattleFieldInited hook, hides the HUD and
 * creates the battle dialog. AddCombatLogEntry then passes a BattleLog to that dialog's
 * ArenaBattleFieldHandler, so it needs Init to have run first.
 */
using System;

internal class BattleFieldScreen : ScreenBase
{
	/// <summary>
	/// Static hook raised with a null sender and null args each time a battle field screen
	/// initializes; handlers stay attached across screens until removed.
	/// </summary>
	public static EventHandler m_BattleFieldInited = null;
	
	public BattleFieldScreen()
	{
	}
	
	internal override EScreenID ScreenID
	{
		get
		{
			return EScreenID.battlefield;
		}
	}
	
	internal override bool IsUseDeviceBackBtn()
	{
		return false;
	}
	
	internal override int GetStartStepTutorial(int step)
	{
		return -1;
	}
	
	protected override bool IsContainsBackBtn()
	{
		return false;
	}
	
	internal override bool IsSendBlank()
	{
		return false;
	}
	
	internal override bool CanSetScreen()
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
	
	/// <summary>
	/// Hands the fight to replay to the battle view.
	/// </summary>
	internal void AddCombatLogEntry(BattleLog log)
	{
		this.m_ScreenGameObject.GetComponent<ArenaBattleFieldHandler>().Init(log);
	}
	
	internal override void Init(object state)
	{
		if (BattleFieldScreen.m_BattleFieldInited != null)
		{
			BattleFieldScreen.m_BattleFieldInited(null, null);
		}
		World.SendHudState(HudMode.hide);
		this.m_ScreenGameObject = World.CreateDialog("GUIInterface/GUIArenaBattle", ScreenOptions.BattleField(), false);
	}
}
