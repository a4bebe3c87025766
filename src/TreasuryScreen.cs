/*
 * Init creates the treasury view, keeps its TreHandler, sets the HUD to back and subscribes to
 * CharacterUpdateAction.SecondLoaded. OnDestroy removes that subscription.
 */
using System;
using UnityEngine;

partial class TreasuryScreen : ScreenBase
{
	private TreHandler treasuryHandler;

	public TreasuryScreen()
	{
	}

	internal override int GetStartStepTutorial(int step)
	{
		return -1;
	}

	internal override EScreenID ScreenID
	{
		get
		{
			return EScreenID.treasury;
		}
	}

	internal override void Init(object state)
	{
		// The view name is the literal "Treasury", not a ScreenOptions name.
		m_ScreenGameObject = World.CreateDialog("GUIInterface/GUITreasury", "Treasury", false);
		if (m_ScreenGameObject != null)
		{
			treasuryHandler = m_ScreenGameObject.GetComponent<TreHandler>();
		}
		if (World.GetHudHandler() != null)
		{
			World.GetHudHandler().SetHudState(HudMode.back);
		}
		CharacterUpdateAction.SecondLoaded += OnSecondLoaded;
		// The previous screen is set to the mansion on every Init, whatever screen opened this
		// one.
		World.PreviousScreen = EScreenID.mansion;
	}

	/// <summary>
	/// New building levels change the doors of the view.
	/// </summary>
	private void OnSecondLoaded(object sender, EventArgs e)
	{
		if (treasuryHandler != null)
		{
			treasuryHandler.UpdateTextures();
		}
	}

	protected override void OnDestroy()
	{
		CharacterUpdateAction.SecondLoaded -= OnSecondLoaded;
		UnityEngine.Object.Destroy(m_ScreenGameObject);
	}
}
