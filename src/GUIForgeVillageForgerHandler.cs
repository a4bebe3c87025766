/*
 * Runs the forger screen, where an equipped hero item is chosen and upgraded. Start hides the
 * progress window, builds the forger animation and fills a swipeable grid with the hero's equipped
 * armor, helmet, shield and weapon. Ending a drag sets focus_i from the panel's current screen and
 * enables Upgrade when experience exceeds that item's Cost[1]. Upgrade shows a refusal dialog if
 * experience is short. Otherwise it puts the item's slot image into the clip, jumps the scenario
 * to "start" and shows a five-step progress bar. ForgerTuk advances that bar, and OnFinishCraft
 * opens the craft result dialog for the chosen item.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GUIJalrizo;

public class GUIForgeVillageForgerHandler : BaseScreenHandler
{
	SpriteAnimationClip spriteAnimationClip;
	AnimationsGUI AnimationTarget;
	
	public UIAnimationCollider AnimationsGUI_forger_collider;
	public ParticleSystem forgerParticle;
	public Transform craftProgressWindow;
	public UIProgressBarColored craftProgress;
	public UIButtonColored buttonUpgrade;
	
	public UIDraggablePanel itemsDragPanel;
	public UIGrid itemsGrid;
	public ForgerItemHandler itemBlank;
	List<Item> items;
	int focus_i;
	Item craftItem;
	public UILabel labelNoItems;

	protected override void Start()
	{
		base.Start();
		craftProgressWindow.gameObject.SetActiveRecursively(false);
		//АНИМАЦИЯ ПОМЕЩЕНИЯ
		InitForger();
		//ПРЕДМЕТЫ
		InitItemsLists();
	}

	void OnEndDragStep(string action)
	{
		if(action == "start")
		{
			// While a drag is in progress, Upgrade stays disabled until the drag ends and the
			// focused item is known.
			buttonUpgrade.SetEnable(false);
			return;
		}
		if(items == null)
			return;
		// Prev adds 1 and Next subtracts 1, and minStep is 1 - items.Count, so the screens count
		// down from 0 and Abs turns screen -2 into items[2].
		focus_i = Mathf.Abs(itemsDragPanel.CurrentScreen); 
		buttonUpgrade.IsLockDisable = false;
		// Enabling needs experience strictly above Cost[1], while OnUpgradeClick refuses only when
		// Cost[1] is greater, so an exact match leaves the button disabled.
		buttonUpgrade.IsEnable = (items[focus_i].Cost[1] < World.GetCharacter().GetExperience());
	}

	void OnPrevItemClick()
	{
		itemsDragPanel.SetCurrentScreen(itemsDragPanel.CurrentScreen + 1);
	}

	void OnNextItemClick()
	{
		itemsDragPanel.SetCurrentScreen(itemsDragPanel.CurrentScreen - 1);
	}


	void OnUpgradeClick()
	{
		if(items[focus_i].Cost[1] > World.GetCharacter().GetExperience())
		{
			WrapWndParams dialogParams = new WrapWndParams(2053);
			dialogParams.IconName = "ib_forge_smith_angry";
			dialogParams.Message = Locale.GetText(699);
			dialogParams.Caption = Locale.GetText(2053);
			dialogParams.sound = EDialogSound.ui_negative;
			dialogParams.Buttons = new ArrayList
			{
				EButton.Cave,
				EButton.Dealer,
				EButton.Back
			};
			Dlg.ShowDialogWindowNGUI(dialogParams);
		}
		else
		{
			string spriteName = string.Empty;
			Vector2 spritePivot = Vector2.zero;
			float spriteRotation = 0F;
			craftItem = items[focus_i];
			// Each equipment slot has its own atlas sprite, pivot and rotation; any other
			// placeholder leaves the name empty, the pivot at zero and the rotation at 0.
			switch(craftItem.PlaceHolder)
			{
				case EPlaceHolder.armor:
				spriteName = "forge_smith_armor";
				spritePivot = new Vector2(187, 46);
				spriteRotation = 0;
				break;
				case EPlaceHolder.weapon:
				spriteName = "forge_smith_weapon";
				spritePivot = new Vector2(54, 230);
				spriteRotation = 90;
				break;
				case EPlaceHolder.helmet:
				spriteName = "forge_smith_helmet";
				spritePivot = new Vector2(165, 72);
				spriteRotation = 0;
				break;
				case EPlaceHolder.shield:
				spriteName = "forge_smith_shield";
				spritePivot = new Vector2(41, 220);
				spriteRotation = 90;
				break;
			}
			List<Sprite> list = spriteAnimationClip.GetSpriteList();
			// Every sprite named forge_smith_shield in the clip gets the chosen slot's atlas
			// rectangle, pivot and rotation and is re-initialised, so the craft animation shows
			// the item type being upgraded.
			list.ForEach(s => 
				{
				if(s.name == "forge_smith_shield")
				{
					UIAtlas.Sprite atlasSprite = spriteAnimationClip.atlas.GetSprite(spriteName);
					s.imageRect = atlasSprite.inner;
					s.pivot = spritePivot;
					s.rotation = spriteRotation;
					s.Init();
				}
			});

			// Playback continues from "start" through three "craft" loops and "finish", then
			// returns to the looping idle step.
			spriteAnimationClip.scenario.JampToStep("start");
			craftProgressWindow.gameObject.SetActiveRecursively(true);
			// The bar starts at 0 of 5, and each ForgerTuk call adds one.
			craftProgress.MaxValue = 5;
			craftProgress.Value = 0;
		}
	}

	//ПРЕДМЕТЫ》
	void InitItemsLists()
	{
		itemBlank.gameObject.SetActiveRecursively(false);
		items = World.GetCharacter().GetInventory().GetItemsByPlaceHolder(ItemLocation.equip, ItemHolders.hero, new List<EPlaceHolder>
			{
				EPlaceHolder.armor,
				EPlaceHolder.helmet,
				EPlaceHolder.shield,
				EPlaceHolder.weapon
			});
		// With no equipped items, the empty-list label is shown and Upgrade is disabled; no grid
		// entries are made, and minStep is left unchanged.
		if(items.Count == 0)
		{
			labelNoItems.text = Locale.GetText(2036);
			buttonUpgrade.SetEnable(false);
			return;
		}
		items.ForEach(item => AddBlankItem(item));
		itemsGrid.repositionNow = true;
		// One panel step per item: with 4 items, minStep is -3, matching items[0..3] through the
		// Abs in OnEndDragStep.
		itemsDragPanel.minStep = 1 - items.Count;
	}

	void AddBlankItem(Item item)
	{
		GameObject newItem = Instantiate(itemBlank.gameObject) as GameObject;
		newItem.transform.parent = itemsGrid.transform;
		// The scale is reset after reparenting so the clone keeps unit scale under the grid.
		newItem.transform.localScale = Vector3.one;
		ForgerItemHandler forgerItemHandler = newItem.GetComponent<ForgerItemHandler>();
		forgerItemHandler.InitItem(item);
	}
	//ПРЕДМЕТЫ《

	//ANIMATION》

	void InitForger()
	{
		AnimationTarget = new AnimationsGUI("GUIForgeVillageForgerHandler");
		AnimationTarget.Rect = new Rect(0,0,100,100);
		spriteAnimationClip = SpriteAnimationUtility.LoadClipFromFile("forger_clip");
		if (spriteAnimationClip==null)
			return;
		
		if (spriteAnimationClip.atlas == null)
		{
			spriteAnimationClip.Loaded += new EventHandler(InitForgerStep2);
		}
		else
		{
			InitForgerStep2(null, null);
		}
	}
	
	void InitForgerStep2(object sender, EventArgs e)
	{
		SpriteAnimationScenario scenario = new SpriteAnimationScenario(spriteAnimationClip);
		
		SpriteAnimationScenarioStep startStep, finishStep = null;
		
		// Idle loops on its own here, and leaves only when OnUpgradeClick jumps to "start".
		startStep = scenario.AddStep("idle", "idle", ESpriteAnimationScenarioAction.Loop);
		
		scenario.CurrentStep = startStep;
		
		scenario.AddStep ("start", "start", ESpriteAnimationScenarioAction.Play);
		scenario.AddStep ("craft", "craft", ESpriteAnimationScenarioAction.LoopCount, 3);
		finishStep = scenario.AddStep("finish", "finish", ESpriteAnimationScenarioAction.Play);
		finishStep.action = ESpriteAnimationScenarioAction.PlayAndJamp;
		finishStep.nextStepName="idle";
		
		spriteAnimationClip.scenario = scenario;
		// Sets this transform as the clip's event receiver; ForgerTuk and OnFinishCraft are the
		// handlers here that take a SpriteAnimationEvent.
		spriteAnimationClip.eventReciever = transform;
		
		AnimationTarget.HiLight = true;
		AnimationTarget.clickEventUp = new EventHandler(OnForgerRentClick);
		AnimationTarget.Visible = true;
		AnimationTarget.SpriteClip = spriteAnimationClip;
		AnimationTarget.Init(transform, new System.EventHandler(OnInitForgerTaregtCompleteStep));
	}
	//ANIMATION》

	//ANIMATION ACTION》
	void ForgerTuk(SpriteAnimationEvent evnt)
	{
		if(forgerParticle != null)
			forgerParticle.Emit(70);
		craftProgress.Value++;
		World.PlayFx("sfx_blacksmith_craft");
	}

	void OnFinishCraft(SpriteAnimationEvent evnt)
	{
		// craftItem is set only by a successful upgrade click, so a finish before any upgrade
		// opens no dialog.
		if(craftItem == null)
			return;
		GameObject showResultDialog = World.CreateDialog("GUIInterface/Forge/GUICraftResultDialog", ScreenOptions.CraftResultDialog(), true);
		GUICraftResultDialogHandler craftDialogHandler = showResultDialog.GetComponent<GUICraftResultDialogHandler>();
		craftDialogHandler.Init(craftItem);
	}
	//ANIMATION ACTION《

	void OnInitForgerTaregtCompleteStep(object sender, EventArgs e)
	{
		AnimationTarget.Start(0); 
	}

	void OnForgerRentClick(object sender, EventArgs e)
	{
		World.GoToScreenWithData(EScreenID.forge_village_rent, new ScreenState());
	}

	void OnDestroy()
	{
		if (AnimationTarget != null)
			AnimationTarget.Delete ();
		Camera.mainCamera.SendMessage("ResetCamera2D");
		SpriteAnimationUtility.ClearCache();
	}
}
