/*
 * Init registers InitWin and ResetWin in m_CallFuncs, then opens the slot machine dialog with the
 * HUD in back mode. The screen can be set only while the character is in the tutorial. Its start
 * and only accepted tutorial step is 44, and Reinit goes back to the previous screen instead of
 * rebuilding.
 */
using System;

internal partial class SlotMachineScreen : ScreenBase
{
	internal override bool IsSendBlank()
	{
		return false;
	}

	internal override bool CanSetScreen()
	{
		// Outside the tutorial, CanSetScreen returns false.
		if (World.GetCharacter().InTutorial)
		{
			return true;
		}
		return false;
	}

	internal override EScreenID ScreenID
	{
		get
		{
			return EScreenID.slot_mashine;
		}
	}

	internal override void Init(object state)
	{
		m_CallFuncs.Add("InitWin", OnInitWin);
		m_CallFuncs.Add("ResetWin", OnResetWin);
		World.SendHudState(HudMode.back);
		m_ScreenGameObject = World.CreateDialog("GUIInterface/GUISlotMashine", ScreenOptions.SlotMashine(), false);
	}

	/// <summary>
	/// The tutorial lights the winning combination of the view, and ResetWin puts it out.
	/// </summary>
	private void OnInitWin(object sender, EventArgs e)
	{
		this.SendMessage("InitWin");
	}

	private void OnResetWin(object sender, EventArgs e)
	{
		this.SendMessage("ResetWin");
	}

	protected override void Back(object sender, EventArgs e)
	{
		base.Back(sender, e);
	}

	internal override void Reinit()
	{
		World.GoBackScreen();
	}

	internal override int GetStartStepTutorial(int step)
	{
		return 44;
	}

	protected override bool IsPossibleTutorStep(int step)
	{
		return step == 44;
	}
}
