/*
 * Alchemy screen that keeps the player from leaving by accident while the alchemy timer runs. Back
 * asks a Yes/No question when time remains and otherwise leaves at once. Init switches the HUD to
 * back mode and builds the GUIAlchemy dialog.
 */
using System;
using System.Collections;

partial class AlchemyScreen : ScreenBase
{
	public AlchemyScreen()
	{
	}

	internal override bool IsSendBlank()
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

	protected override void Back(object sender, EventArgs e)
	{
		// The remaining time is checked again in OnBackConfirmed, because the timer can run out
		// while the dialog is open.
		if (World.Instance.TimerServiceInstance.GetRemainingTime(ETimer.alchemy_timer) > 0f)
		{
			WrapWndParams a = new WrapWndParams(2098);
			a.Message = Locale.GetText(688);
			a.sound = EDialogSound.ui_pop_up;
			a.Caption = Locale.GetText(2098);
			WrapWndParams c = a;
			ArrayList b = new ArrayList();
			b.Add(EButton.Yes);
			b.Add(EButton.No);
			c.Buttons = b;
			a.IconName = "ib_confirm";
			a.ResultHandler = new ButtonResultHandler(this.OnBackConfirmed);
			Dlg.ShowDialogWindowNGUI(a);
		}
		else
		{
			World.GoBackScreen();
		}
	}

	/// <summary>
	/// Yes stops the running game: the moves so far are sent and the player goes back.
	/// </summary>
	private bool OnBackConfirmed(object sender, EButton btn)
	{
		if (btn == EButton.Yes && World.Instance.TimerServiceInstance.GetRemainingTime(ETimer.alchemy_timer) > 0f)
		{
			World.Instance.TimerServiceInstance.RemoveTimer(ETimer.alchemy_timer);
			ServerHandler.QueuePacket(new AlchemyPlayPacket(AlchemyGameController.itemsWay));
			World.GoBackScreen();
		}
		// True is returned for every button. On No, or once the timer has run out, nothing else
		// happens.
		return true;
	}

	internal override EScreenID ScreenID
	{
		get
		{
			return EScreenID.alchemy;
		}
	}

	internal override void Init(object state)
	{
		World.SendHudState(HudMode.back);
		this.m_ScreenGameObject = World.CreateDialog("GUIInterface/GUIAlchemy", ScreenOptions.GetDefault(), false);
	}
}
