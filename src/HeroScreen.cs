/*
 * Hosts the GUIHero view and its HeroHandler. Init first raises the static OnInit hook and the
 * cached callback, then sets the HUD to back, builds the view and registers CanLeaveScreen with
 * World; OnDestroy removes that listener. Close and CanLeaveScreen keep the screen while a popup
 * or window of the handler is open, closing it instead. Back raises OnBack and forwards to the
 * handler.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

partial class HeroScreen : ScreenBase
{
	/// <summary>
	/// Static hooks shared by every instance; this class only reads them and invokes each one only
	/// when it is not null.
	/// </summary>
	internal static CallbackWrap cachedState;

	internal static EventHandler OnInit;

	internal static EventHandler OnBack;

	private List<Item> items;

	private HeroHandler heroHandler;

	private Vector2 itemsScroll;

	private Vector2 skillsScroll;

	private ItemHolders currentHolder;

	internal HeroScreen()
	{
		this.items = new List<Item>();
		this.itemsScroll = Vector2.zero;
		this.skillsScroll = Vector2.zero;
		this.m_Char.ResetPending();
	}

	static HeroScreen()
	{
	}

	internal override bool IsSendBlank()
	{
		return false;
	}

	internal override bool IsPossibleLongBack()
	{
		return false;
	}

	internal override bool Close(EventHandler clb, bool exit)
	{
		// With a popup or window open, "Close" is broadcast and false keeps the screen.
		// BroadcastMessage calls every matching method on the handler's GameObject and its
		// children.
		if (this.heroHandler != null && (this.heroHandler.HasOpenPopup() || this.heroHandler.HasOpenWindow()))
		{
			this.heroHandler.BroadcastMessage("Close");
			return false;
		}
		return true;
	}

	private ItemHolders CurrentHolder
	{
		get
		{
			return this.currentHolder;
		}
	}

	internal override EScreenID ScreenID
	{
		get
		{
			return EScreenID.hero;
		}
	}

	internal override int GetStartStepTutorial(int step)
	{
		return 13;
	}

	internal override void Sleep()
	{
		base.Sleep();
		// The name-confirmation dialog is removed only while the tutorial is shown.
		if (World.IsTutorialShown)
		{
			Dlg.RemoveDialog(EDialogID.hero_accept_name);
		}
	}

	protected override bool IsPossibleTutorStep(int step)
	{
		int tutorStep = step;
		// Steps 12 and 13 are allowed; any other step returns false.
		if (tutorStep != 12)
		{
			if (tutorStep == 13)
			{
				return true;
			}
		}
		else
		{
			return true;
		}
		return false;
	}

	internal override void Reload()
	{
	}

	protected override void OnDestroy()
	{
		// A fresh ConditionCheck on the same method and instance equals the one registered in
		// InitView.
		World.RemoveCanLeaveScreenListener(new ConditionCheck(this.CanLeaveScreen));
		UnityEngine.Object.Destroy(m_ScreenGameObject);
	}

	private string GetUpgradeCostText(SkillID id, int e)
	{
		// Formats with one decimal, then cuts at the current culture's decimal separator,
		// e.g. "1,250.0" gives "1,250".
		string cost = this.m_Char.GetSkillWithLevel(id, this.m_Char.GetSkill(id) + 1).ToString("N1");
		cost = cost.Substring(0, cost.IndexOf(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, StringComparison.Ordinal));
		return cost;
	}

	internal override void Init(object state)
	{
		if (OnInit != null)
		{
			OnInit(null, null);
		}
		// The village hands its "IntoScreenHero" callback here: entering the hero screen is that event.
		if (cachedState != null && cachedState.Handler != null)
		{
			cachedState.Handler(cachedState.CallbackState, null);
		}
		if (World.GetHudHandler() != null)
		{
			World.GetHudHandler().SetHudState(HudMode.back);
		}
		this.InitView();
	}

	private void InitView()
	{
		this.m_ScreenGameObject = World.CreateDialog("GUIInterface/GUIHero", ScreenOptions.GetDefault(), false);
		this.heroHandler = this.m_ScreenGameObject.GetComponent<HeroHandler>();
		this.heroHandler.Init();
		World.AddCanLeaveScreenListener(new ConditionCheck(this.CanLeaveScreen));
	}

	/// <summary>
	/// The back key only shuts an open popup or window of the hero view, as Close does.
	/// </summary>
	private bool CanLeaveScreen()
	{
		return this.Close(null, true);
	}

	private void OnDialogButton(object sender, EButton rez)
	{
	}

	protected override void Back(object sender, EventArgs eventData)
	{
		if (OnBack != null)
		{
			OnBack(null, null);
		}
		// heroHandler is set only in InitView, so Back before Init throws a
		// NullReferenceException.
		this.heroHandler.gameObject.SendMessage("OnBack", true);
	}

	private bool CanAffordUpgrade(SkillID id)
	{
		int cost = this.m_Char.GetSkillWithLevel(id, this.m_Char.GetSkill(id) + 1);
		// Equal cost and gold counts as affordable: a next level costing 120 with 120 gold returns
		// true.
		return cost <= this.m_Char.GetGold();
	}
}
