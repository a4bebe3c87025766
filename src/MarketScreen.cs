/*
 * Builds the snapped GUIMarketBase view and passes Init's state to its MarketBaseHandler. GetState
 * returns that handler's current location, and Back forwards the click to the view.
 */
using System;
using UnityEngine;

class MarketScreen : ScreenBase
{
	MarketBaseHandler marketHandler;

	public MarketScreen()
	{
	}

	internal override EScreenID ScreenID
	{
		get
		{
			return EScreenID.market;
		}
	}

	internal override object GetState()
	{
		// marketHandler is set in Init, so calling this before Init throws a
		// NullReferenceException.
		PositionedLocation location = marketHandler.GetState();
		return location;
	}

	internal override int GetStartStepTutorial(int step)
	{
		return -1;
	}

	internal override void Init(object state)
	{
		if (World.GetHudHandler() != null)
		{
			World.GetHudHandler().SetHudState(HudMode.back);
		}
		m_ScreenGameObject = World.CreateDialogSnapped("GUIInterface/GUIMarketBase", ScreenOptions.Market(), false, false);
		marketHandler = m_ScreenGameObject.GetComponent<MarketBaseHandler>();
		marketHandler.Init(state);
	}

	protected override void Back(object sender, EventArgs eventData)
	{
		m_ScreenGameObject.SendMessage("OnClickBackBtn");
	}
}
