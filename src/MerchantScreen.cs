/*
 * Runs the merchant screen: Init sets the HUD to tutorial or back mode, registers
 * OnSwitchTabSkills as a callable function, creates the GUIMerchant dialog and initialises its
 * MerchantHandler. Back presses and tab switches reach the dialog through SendMessage, and Close
 * hands closing to the handler.
 */
using System;


internal class MerchantScreen : ScreenBase
{
	private MerchantHandler merchantHandler;

	internal override bool IsPossibleLongBack()
	{
		return false;
	}

	internal override EScreenID ScreenID
	{
		get
		{
			return EScreenID.merchant;
		}
	}

	/// <summary>
	/// The tutorial here starts at step 4 whatever step is passed.
	/// </summary>
	internal override int GetStartStepTutorial(int step)
	{
		return 4;
	}

	internal override bool IsSendBlank()
	{
		return false;
	}

	internal override void Sleep()
	{
		base.Sleep();
		// While the tutorial is shown, dialog 83 is removed so it does not stay over the sleeping
		// screen.
		if (World.IsTutorialShown)
		{
			Dlg.RemoveDialog(83);
		}
	}

	/// <summary>
	/// Only tutorial steps 4, 5 and 6 can run on this screen.
	/// </summary>
	protected override bool IsPossibleTutorStep(int step)
	{
		switch (step)
		{
		case 4:
			return true;
		case 5:
			return true;
		case 6:
			return true;
		default:
			return false;
		}
	}

	internal override void Init(object state)
	{
		if (World.GetHudHandler() != null)
		{
			if (this.m_Char.InTutorial)
			{
				World.GetHudHandler().SetHudState(HudMode.tutor);
			}
			else
			{
				World.GetHudHandler().SetHudState(HudMode.back);
			}
		}
		this.m_CallFuncs.Add("OnSwitchTabSkills", new EventHandler(OnSwitchTabSkills));
		this.m_ScreenGameObject = World.CreateDialog("GUIInterface/GUIMerchant", ScreenOptions.Merchant(), false);
		this.merchantHandler = this.m_ScreenGameObject.GetComponent<MerchantHandler>();
		this.merchantHandler.Init();
	}

	private void OnSwitchTabSkills(object sender, EventArgs e)
	{
		if (this.merchantHandler != null)
		{
			this.merchantHandler.SendMessage("OnSwitchTabSkills");
		}
	}

	protected override void Back(object sender, EventArgs eventData)
	{
		this.m_ScreenGameObject.SendMessage("OnBack");
	}

	/// <summary>
	/// With a handler, its OnClose receives clb and false is returned; without one, true is
	/// returned and clb goes unused.
	/// </summary>
	internal override bool Close(EventHandler clb, bool exit)
	{
		if (this.merchantHandler != null)
		{
			this.merchantHandler.OnClose(clb);
			return false;
		}
		return true;
	}
}
