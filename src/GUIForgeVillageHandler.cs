/*
 * Runs the village forge screen. A forger animation loops through idle, start, a random number of
 * craft loops and finish. Each hammer event emits particles and plays a sound, with a cough every
 * fifth strike. Clicking the animation opens the forger screen. GoToForgeClick opens the rent
 * dialog, and the rent screen opens only when that dialog reports success. OnDestroy deletes the
 * animation target, resets the 2D camera and clears the sprite cache.
 */
using System;
using UnityEngine;
using GUIJalrizo;

/// <summary>
/// GUI forge village screen
/// </summary>
public class GUIForgeVillageHandler : BaseScreenHandler
{
	SpriteAnimationClip spriteAnimationClip;
	AnimationsGUI AnimationTarget;
	
	public UIAnimationCollider AnimationsGUI_forger_collider;
	public ParticleSystem forgerParticle;

	GUIForgeRentDialogHandler forgeRentDialog;

	float timeToSnd;
	int forgerTukCount;


	//-----------------------------------------------------------------------------------------------------------
	protected override void Start()
	{
		base.Start();
		InitForger();

		// InitForger assigns AnimationTarget before loading the clip, so the collider gets it even
		// if the atlas arrives later.
		AnimationsGUI_forger_collider.AnimationTarget = AnimationTarget; 
	}
	//-----------------------------------------------------------------------------------------------------------
	void GoToForgeClick()
	{
		GameObject rentDialog = World.CreateDialog("GUIInterface/Forge/GUIForgeRentDialog", ScreenOptions.ForgeRentDialog(), true);	
		forgeRentDialog = rentDialog.GetComponent<GUIForgeRentDialogHandler>();
		forgeRentDialog.DialogClosed = new EventHandler(OnRespondRentDialog);
	}
	void OnRespondRentDialog(object sender, System.EventArgs e)
	{
		// The rent dialog passes its result as a boxed bool sender: true means the rental was paid
		// for, and false or null means it was closed without renting.
		if(sender == null)
			return;
		if(sender is bool &&(bool)sender == true)
		{
			World.GoToScreenWithData(EScreenID.forge_village_rent, new ScreenState());
		}
	}
	//-----------------------------------------------------------------------------------------------------------
	void InitForger()
	{
		AnimationTarget = new AnimationsGUI("GUIForgeVillageHandler");
		
		AnimationTarget.Rect = new Rect(0,0,100,100);
		
		spriteAnimationClip = SpriteAnimationUtility.LoadClipFromFile("forger_clip");
		if (spriteAnimationClip == null)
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

		startStep = scenario.AddStep("idle", "idle", ESpriteAnimationScenarioAction.Play);
		
		scenario.CurrentStep = startStep;
		
		scenario.AddStep ("start", "start", ESpriteAnimationScenarioAction.Play);
		// The integer overload excludes the upper bound, so each scenario crafts 5 to 9 loops.
		scenario.AddStep ("craft", "craft", ESpriteAnimationScenarioAction.LoopCount, UnityEngine.Random.Range(5,10));
		finishStep = scenario.AddStep("finish", "finish", ESpriteAnimationScenarioAction.Play);
		finishStep.action = ESpriteAnimationScenarioAction.PlayAndJamp;
		finishStep.nextStepName="idle";
		
		spriteAnimationClip.scenario = scenario;
		spriteAnimationClip.eventReciever = transform;

		AnimationTarget.HiLight = true;
		AnimationTarget.clickEventUp = new EventHandler(OnForgerClick);
		AnimationTarget.Visible = true;

		AnimationTarget.SpriteClip = spriteAnimationClip;
		AnimationTarget.Init(transform, new System.EventHandler(OnInitForgerTaregtCompleteStep));
    }

	void ForgerTuk(SpriteAnimationEvent evnt)
	{
		if(forgerParticle != null)
				forgerParticle.Emit(70);
		World.PlayFx("sfx_blacksmith_craft");
		//add sound
		forgerTukCount ++;
		// The counter lives as long as the screen, so the cough plays on the 5th, 10th, 15th
		// strike and so on, across scenario repeats.
		if(forgerTukCount % 5 == 0)
			World.PlayFx("sfx_blacksmith_cough");
	}

	void OnInitForgerTaregtCompleteStep(object sender, EventArgs e)
	{
		AnimationTarget.Start(0); 
	}

	void OnForgerClick(object sender, EventArgs e)
	{
		World.GoToScreenWithData(EScreenID.forge_village_forger, new ScreenState());
	}

	void OnForgerTooltipClick()
	{
		World.GoToScreenWithData(EScreenID.forge_village_forger, new ScreenState());

	}
	
	void OnDestroy()
	{
		if (AnimationTarget != null)
			AnimationTarget.Delete ();
		Camera.mainCamera.SendMessage("ResetCamera2D");
		SpriteAnimationUtility.ClearCache();
	}
}
