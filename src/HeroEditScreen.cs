/*
 * Lets the player edit the hero. Init saves the current body, race, gender and name once, clears
 * the sprite clip cache and builds the edit view. It also makes sure a HUD exists and puts it in
 * back mode. Back and OnDestroy clear the cache again and destroy the view.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

partial class HeroEditScreen : ScreenBase
{
	private Vector2 scrollPosition;

	private int maxNameLength;

	private Dictionary<string, object> savedData;

	private static bool wasShown;

	public HeroEditScreen()
	{
		this.scrollPosition = Vector2.zero;
		this.maxNameLength = 25;
	}

	static HeroEditScreen()
	{
	}

	protected override bool IsContainsHelpBtn()
	{
		return false;
	}

	internal override EScreenID ScreenID
	{
		get
		{
			return EScreenID.hero_edit;
		}
	}

	internal override int GetStartStepTutorial(int step)
	{
		return -1;
	}

	internal override void Init(object state)
	{
		// The backup is made only when none exists, so re-entering while a backup is held does not
		// overwrite it.
		if (this.m_Char.m_BackUpChar == null)
		{
			BackUpCharacterInfo backup = new BackUpCharacterInfo();
			backup.UserBodyIndex = this.m_Char.GetBody();
			backup.UserRace = this.m_Char.CurrRace;
			backup.UserGender = this.m_Char.CurrGender;
			backup.UserName = this.m_Char.GetPlayerName();
			this.m_Char.m_BackUpChar = backup;
		}
		SpriteAnimationUtility.ClearCache();
		this.CreateEditView();
		// A HUD dialog is created when missing, because SetHudState below is called on the handler
		// without a null check.
		if (World.GetHudHandler() == null)
		{
			World.CreateDialog("GUIInterface/GUIHud", ScreenOptions.Hud(), false);
		}
		World.GetHudHandler().SetHudState(HudMode.back);
	}

	protected override void Back(object sender, EventArgs eventData)
	{
		this.Cleanup();
		UnityEngine.Object.Destroy(m_ScreenGameObject);
		World.GoBackScreen();
	}

	/// <summary>
	/// The hero view in edit mode: race, gender, look and name, paid with gold.
	/// </summary>
	private void CreateEditView()
	{
		this.m_ScreenGameObject = World.CreateDialog("GUIInterface/GUIHeroCreate", ScreenOptions.GetDefault(), false);
		this.m_ScreenGameObject.GetComponent<HeroCreateHandler>().Init(false, null);
	}

	/// <summary>
	/// Frees the hero preview clips.
	/// </summary>
	private void Cleanup()
	{
		SpriteAnimationUtility.ClearCache();
	}

	internal void HandleMessage(string msg)
	{
	}

	protected override void OnDestroy()
	{
		this.Cleanup();
		// Object.Destroy in Unity takes effect at the end of the current frame, not at once.
		UnityEngine.Object.Destroy(m_ScreenGameObject);
	}
}
