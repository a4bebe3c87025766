/*
 * Runs the fair screen's animated characters. The girl leads to the fair games screen when
 * clicked; a matching boy setup leads to the challenges screen. Each character creates its
 * AnimationsGUI and loads a sprite clip. It waits for the clip's Loaded event if the atlas is not
 * ready yet. It then builds a looping scenario, attaches the clip and calls Init with a callback
 * that starts playback. Start sets up only the girl and hands her target to her collider.
 * OnDestroy deletes whichever targets exist, sends ResetCamera2D to the main camera and clears the
 * sprite cache.
 */
using System;
using UnityEngine;
using GUIJalrizo;


/// <summary>
/// Monobehaviour script handling fair screen
/// </summary>
public class GUIFairHandler : BaseScreenHandler
{
	SpriteAnimationClip spriteAnimationClipGirl;
	SpriteAnimationClip spriteAnimationClipBoy;
	AnimationsGUI AnimationTargetGirl;
	AnimationsGUI AnimationTargetBoy;
	
	public UIAnimationCollider AnimationsGUI_girl_collider;
	public UIAnimationCollider AnimationsGUI_boy_collider;


	//-----------------------------------------------------------------------------------------------------------
	protected override void Start()
	{
		base.Start();
		InitFairGirl();
		// InitFairGirl creates the AnimationsGUI before loading anything, so the collider gets a
		// non-null target even while the atlas is still loading or after the clip failed to load.
		AnimationsGUI_girl_collider.AnimationTarget = AnimationTargetGirl; 
	}

	void OnGoToGamesClick()
	{
		World.GoToScreenWithData(EScreenID.fair_games, new ScreenState());
	}

	void OnEnterGames()
	{
		OnGoToGamesClick();
	}

	void OnClickGameFair(object sender, EventArgs e)
	{
		OnGoToGamesClick();
	}


	void OnGoToChallengesClick()
	{
		World.GoToScreenWithData(EScreenID.fair_challenges, new ScreenState());
	}

	void OnClickChallangesFair(object sender, EventArgs e)
	{
		OnGoToChallengesClick();
	}

	void InitFairGirl()
	{
		AnimationTargetGirl = new AnimationsGUI("GUIFairHandler");

		AnimationTargetGirl.Rect = new Rect(0,0,100,100);
		
		spriteAnimationClipGirl = SpriteAnimationUtility.LoadClipFromFile("fair_girl_clip");
		if (spriteAnimationClipGirl==null)
			return;
		
		// A missing atlas means the clip is still loading, so step 2 is deferred to the Loaded
		// event; otherwise it runs at once with null arguments.
		if (spriteAnimationClipGirl.atlas == null)
		{
			spriteAnimationClipGirl.Loaded += new EventHandler(InitFairGirlStep2);
		}
		else
		{
			InitFairGirlStep2(null, null);
		}
	}
	
	void InitFairGirlStep2(object sender, EventArgs e)
	{
		SpriteAnimationScenario scenario = new SpriteAnimationScenario(spriteAnimationClipGirl);
		// The integer overload excludes the upper bound, so the greeting sequence repeats 3 or 4
		// times.
		int wellcomeCount = UnityEngine.Random.Range(3, 5);

		SpriteAnimationScenarioStep startStep, finishStep = null;
		
		startStep = scenario.AddStep("idle", "idle", ESpriteAnimationScenarioAction.Play);
		
		scenario.CurrentStep = startStep;

		for (int i = 0; i < wellcomeCount; i++)
		{
			scenario.AddStep ("wellcome", "wellcome", ESpriteAnimationScenarioAction.Play);
			scenario.AddStep ("idle", "idle", ESpriteAnimationScenarioAction.LoopCount, 2);

			finishStep = scenario.AddStep ("oppa", "oppa", ESpriteAnimationScenarioAction.Play);
		}
		// finishStep is the last "oppa" added; the loop runs at least three times, so it is set.
		// Switching it to PlayAndJamp with "idle" as the next step sends the scenario back to the
		// first idle step, so the whole sequence loops.
		finishStep.action = ESpriteAnimationScenarioAction.PlayAndJamp;
		finishStep.nextStepName="idle";
		
		spriteAnimationClipGirl.scenario = scenario;
		
		AnimationTargetGirl.HiLight = true;
		AnimationTargetGirl.clickEventUp = new EventHandler(OnClickGameFair);
		AnimationTargetGirl.Visible = true;
		
		AnimationTargetGirl.SpriteClip = spriteAnimationClipGirl;
		// Playback starts only from the Init completion callback, which calls Start(0).
		AnimationTargetGirl.Init(transform, new System.EventHandler(OnInitFairGirlTaregtCompleteStep));
	}
	
	void OnInitFairGirlTaregtCompleteStep(object sender, EventArgs e)
	{
		AnimationTargetGirl.Start(0); 
	}

	void InitFairBoy()
	{
		AnimationTargetBoy = new AnimationsGUI("fair_boy_clip");
		
		AnimationTargetBoy.Rect = new Rect(0,0,100,100);
		
		spriteAnimationClipBoy = SpriteAnimationUtility.LoadClipFromFile("fair_boy_clip");
		if (spriteAnimationClipBoy==null)
			return;
		
		if (spriteAnimationClipBoy.atlas == null)
		{
			spriteAnimationClipBoy.Loaded += new EventHandler(InitFairBotStep2);
		}
		else
		{
			InitFairBotStep2(null, null);
		}
	}
	
	void InitFairBotStep2(object sender, EventArgs e)
	{
		SpriteAnimationScenario scenario = new SpriteAnimationScenario(spriteAnimationClipBoy);
		int wellcomeCount = UnityEngine.Random.Range(3, 5);
		
		SpriteAnimationScenarioStep startStep, finishStep = null;
		
		startStep = scenario.AddStep("idle", "idle", ESpriteAnimationScenarioAction.Play);

		scenario.CurrentStep = startStep;
		
		for (int i = 0; i < wellcomeCount; i++)
		{
			// Unlike the girl, each repetition here is only idle then "oppa", with no greeting
			// step.
			scenario.AddStep ("idle", "idle", ESpriteAnimationScenarioAction.Play);
			finishStep = scenario.AddStep ("oppa", "oppa", ESpriteAnimationScenarioAction.Play);
		}
		finishStep.action = ESpriteAnimationScenarioAction.PlayAndJamp;
		finishStep.nextStepName="idle";
		
		spriteAnimationClipBoy.scenario = scenario;
		
		AnimationTargetBoy.HiLight = true;
		AnimationTargetBoy.clickEventUp = new EventHandler(OnClickChallangesFair);
		AnimationTargetBoy.Visible = true;
		
		AnimationTargetBoy.SpriteClip = spriteAnimationClipBoy;
		AnimationTargetBoy.Init(transform, new System.EventHandler(OnInitFairBotTaregtCompleteStep));
	}
	
	void OnInitFairBotTaregtCompleteStep(object sender, EventArgs e)
	{
		AnimationTargetBoy.Start(0); 
	}



	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	void OnDestroy()
	{
		if (AnimationTargetBoy != null)
			AnimationTargetBoy.Delete();
		if (AnimationTargetGirl != null)
			AnimationTargetGirl.Delete ();
		Camera.mainCamera.SendMessage("ResetCamera2D");
		SpriteAnimationUtility.ClearCache();
	}
}
