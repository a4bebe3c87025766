/*
 * Drives hero creation. Init creates the HUD dialog if none exists and otherwise hides the
 * existing HUD, then creates the hero-create dialog, whose handler calls OnHeroCreated to open the
 * village. Close doesn't close the screen: it reactivates the dialog when inactive, asks it to
 * InitData, sends CloseLogin and returns false. OnDestroy drops the dialog and clears the sprite
 * animation cache.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

internal partial class CraftHeroScreen : ScreenBase
{
	private Vector2 m_ScrollPanelPosition;
	
	private string heroName_;
	
	internal static int Counter;
	
	private Dictionary<ERace, List<int>> m_CharItemIDs;
	
	private int[] AvatarIndex;
	
	public CraftHeroScreen()
	{
		this.m_CharItemIDs = new Dictionary<ERace, List<int>>();
		this.m_ScrollPanelPosition = Vector2.zero;
		this.heroName_ = string.Empty;
	}
	
	protected override bool IsContainsHelpBtn()
	{
		return false;
	}
	
	internal override void Reinit()
	{
	}
	
	internal virtual bool IsPossibleScreenForDragonIntro()
	{
		return false;
	}
	
	internal override bool Close(EventHandler clb, bool exit)
	{
		// If the dialog was deactivated, it and its children are switched back on and
		// re-initialised before CloseLogin is sent to it.
		if (!this.m_ScreenGameObject.active)
		{
			this.m_ScreenGameObject.SetActiveRecursively(true);
			this.m_ScreenGameObject.SendMessage("InitData");
		}
		this.m_ScreenGameObject.SendMessage("CloseLogin");
		return false;
	}
	
	protected override bool IsContainsBackBtn()
	{
		return false;
	}
	
	protected override float GetTimeFadeIn()
	{
		return 3f;
	}
	
	internal override EScreenID ScreenID
	{
		get
		{
			return EScreenID.craft_hero;
		}
	}
	
	internal override void Draw()
	{
		base.Draw();
	}
	
	internal override int GetStartStepTutorial(int step)
	{
		return -1;
	}
	
	internal override void Init(object state)
	{
		if (World.GetHudHandler() == null)
		{
			World.CreateDialog("GUIInterface/GUIHud", ScreenOptions.ScreenHud(), false);
		}
		else
		{
			World.GetHudHandler().SetHudState(HudMode.hide);
		}
		this.InitView();
		// heroName_ is read after InitView, from the character's current player name.
		this.heroName_ = this.m_Char.GetPlayerName();
		int num = 5;
		// Five avatar slots are created, all starting at 0, and the dictionary set in the
		// constructor is replaced with a fresh empty one.
		this.AvatarIndex = new int[num];
		this.m_CharItemIDs = new Dictionary<ERace, List<int>>();
	}
	
	/// <summary>
	/// The hero view in create mode; a created hero goes on to the village.
	/// </summary>
	private void InitView()
	{
		this.m_ScreenGameObject = World.CreateDialog("GUIInterface/GUIHeroCreate", ScreenOptions.GetDefault(), false);
		this.m_ScreenGameObject.GetComponent<HeroCreateHandler>().Init(true, new EventHandler(this.OnHeroCreated));
	}
	
	private void OnHeroCreated(object sender, EventArgs e)
	{
		StartupScreen.OpenScreen(EScreenID.village);
	}
	
	protected override void OnDestroy()
	{
		Object.Destroy(this.m_ScreenGameObject);
		this.m_ScreenGameObject = null;
		SpriteAnimationUtility.ClearCache();
	}
}
