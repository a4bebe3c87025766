/*
 * Screen shown while a guard timer runs: a progress bar tracks the remaining time, and a cancel
 * button asks the server to stop. Two looping sprite animations, a knight and a dragon, are built
 * the same way: load the clip, wait for its atlas if needed, build a scenario with a random number
 * of cycles, then init and start the animation. Only the knight is wired to clicks. When the timer
 * reaches zero, Update returns to the guard screen.
 */
using System;
using GUIJalrizo;
using UnityEngine;

public class GuardingHandler : BaseScreenHandler
{
	public UIProgressBarColored progressbar;

	/// <summary>
	/// Remaining guard time, refreshed every frame.
	/// </summary>
	private float lastTimer;

	private SpriteAnimationClip clipGuard;

	private SpriteAnimationClip clipDragon;

	private AnimationsGUI animationGUI_guard;

	private AnimationsGUI animationGUI_dragon;

	public UIAnimationCollider AnimationsGUI_collider;

	public GuardingHandler()
	{
	}

	protected override void Start()
	{
		base.Start();
		LoadKnightGuardAnimationClip();
		LoadMakonuAnimationClip();
		AnimationsGUI_collider.AnimationTarget = animationGUI_guard;
	}

	private void OnCancelClick()
	{
		// Nothing changes locally here; the screen switches once the timer service reports no time
		// left.
		var packet = new CancelGuardPacket();
		ServerHandler.QueuePacket(packet);
	}

	private void Update()
	{
		lastTimer = World.Instance.TimerServiceInstance.GetRemainingTime(ETimer.guard_timer);
		if (lastTimer <= 0f)
		{
			World.AssignScreenSimple(EScreenID.guard);
		}
		else
		{
			// Fill is remaining over total time, e.g. 30 of 120 minutes left gives 0.25.
			progressbar.sliderValue = lastTimer / World.Instance.TimerServiceInstance.GetMaxTime(ETimer.guard_timer);
			progressbar.SetCustomText(World.Instance.TimerServiceInstance.GetRemainingTimeText(ETimer.guard_timer));
		}
	}

	private void OnKnightClick(object sender, EventArgs e)
	{
		// Clicking while idle jumps to lean, and clicking while asleep jumps to wake; other steps
		// ignore clicks.
		if (animationGUI_guard.SpriteClip.scenario._currentStep.name == "idle")
		{
			animationGUI_guard.SpriteClip.scenario.JampToStep("lean");
		}
		if (animationGUI_guard.SpriteClip.scenario._currentStep.name == "sleep")
		{
			animationGUI_guard.SpriteClip.scenario.JampToStep("wake");
		}
	}

	private void LoadKnightGuardAnimationClip()
	{
		animationGUI_guard = new AnimationsGUI(base.transform);
		animationGUI_guard.Rect = new Rect(0f, 0f, 100f, 100f);
		clipGuard = SpriteAnimationUtility.LoadClipFromFile("guarding_knight_clip");
		if (clipGuard == null)
		{
			return;
		}
		// The atlas is still loading, so scenario setup waits for the clip's Loaded callback.
		if (clipGuard.atlas == null)
		{
			clipGuard.Loaded = SetupAnimations;
		}
		else
		{
			SetupAnimations(null, null);
		}
	}

	private void SetupAnimations(object sender, EventArgs e)
	{
		// Skips setup if the screen was destroyed before the atlas finished loading.
		if (this == null)
		{
			return;
		}
		var sas = new SpriteAnimationScenario(clipGuard);
		// Gives 3 or 4 cycles of idle (looped 3 or 4 times), lean, sleep (looped 3 or 4 times),
		// wake and idle.
		var num = UnityEngine.Random.Range(3, 5);
		SpriteAnimationScenarioStep spriteAnimationScenarioStep = null;
		var spriteAnimationScenarioStep2 = sas.AddStep("idle", "idle_begin", ESpriteAnimationScenarioAction.Play);
		sas.CurrentStep = spriteAnimationScenarioStep2;
		var num2 = 0;
		while (num2 < num)
		{
			sas.AddStep("idle", "idle", ESpriteAnimationScenarioAction.LoopCount, UnityEngine.Random.Range(3, 5));
			sas.AddStep("lean", "lean", ESpriteAnimationScenarioAction.Play);
			sas.AddStep("sleep", "sleep", ESpriteAnimationScenarioAction.LoopCount, UnityEngine.Random.Range(3, 5));
			sas.AddStep("wake", "wake", ESpriteAnimationScenarioAction.Play);
			spriteAnimationScenarioStep = sas.AddStep("idle", "idle", ESpriteAnimationScenarioAction.Play);
			num2++;
		}
		// The final idle step jumps back to idle_begin, so the sequence restarts.
		spriteAnimationScenarioStep.action = ESpriteAnimationScenarioAction.PlayAndJamp;
		spriteAnimationScenarioStep.nextStepName = "idle_begin";
		clipGuard.scenario = sas;
		// Click handling is attached only after the scenario exists, because OnKnightClick reads
		// its current step.
		animationGUI_guard.clickEventDown = OnKnightClick;
		animationGUI_guard.Visible = true;
		animationGUI_guard.SpriteClip = clipGuard;
		animationGUI_guard.Init(base.transform, FinishInitInit);
	}

	private void FinishInitInit(object sender, EventArgs e)
	{
		if (this == null)
		{
			return;
		}
		animationGUI_guard.Start(0);
	}

	private void LoadMakonuAnimationClip()
	{
		animationGUI_dragon = new AnimationsGUI(base.transform);
		animationGUI_dragon.Rect = new Rect(0f, 0f, 100f, 100f);
		clipDragon = SpriteAnimationUtility.LoadClipFromFile("guarding_dragon_clip");
		if (clipDragon == null)
		{
			return;
		}
		if (clipDragon.atlas == null)
		{
			clipDragon.Loaded = SetupAnimations_makonu;
		}
		else
		{
			SetupAnimations_makonu(null, null);
		}
	}

	private void SetupAnimations_makonu(object sender, EventArgs e)
	{
		var sas = new SpriteAnimationScenario(clipDragon);
		// Dragon cycles: 3 or 4 rounds of idle looped 2 to 4 times, each followed by the ear
		// animation.
		var num = UnityEngine.Random.Range(3, 5);
		SpriteAnimationScenarioStep spriteAnimationScenarioStep = null;
		var spriteAnimationScenarioStep2 = sas.AddStep("idle", "idle_begin", ESpriteAnimationScenarioAction.Play);
		sas.CurrentStep = spriteAnimationScenarioStep2;
		var num2 = 0;
		while (num2 < num)
		{
			sas.AddStep("idle", "idle", ESpriteAnimationScenarioAction.LoopCount, UnityEngine.Random.Range(2, 5));
			sas.AddStep("ear", "ear", ESpriteAnimationScenarioAction.Play);
			spriteAnimationScenarioStep = sas.AddStep("idle", "idle", ESpriteAnimationScenarioAction.Play);
			num2++;
		}
		// As with the knight, the last idle step jumps back to idle_begin to restart the sequence.
		spriteAnimationScenarioStep.action = ESpriteAnimationScenarioAction.PlayAndJamp;
		spriteAnimationScenarioStep.nextStepName = "idle_begin";
		clipDragon.scenario = sas;
		animationGUI_dragon.SpriteClip = clipDragon;
		animationGUI_dragon.Init(base.transform, FinishInit_makonu);
	}

	private void FinishInit_makonu(object sender, EventArgs e)
	{
		if (this == null)
		{
			return;
		}
		animationGUI_dragon.Start(0);
	}

	private void OnDestroy()
	{
		// Resets the 2D camera, frees both animations and clears the sprite clip cache when the
		// screen goes away.
		Camera.mainCamera.SendMessage("ResetCamera2D");
		if (animationGUI_dragon != null)
		{
			animationGUI_dragon.Delete();
		}
		if (animationGUI_guard != null)
		{
			animationGUI_guard.Delete();
		}
		SpriteAnimationUtility.ClearCache();
	}
}
