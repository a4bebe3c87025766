/*
 * Screen where the player picks how many hours to guard, sees the gold cost, and starts guarding
 * through a server packet. The chosen hours live in a static field, so other code can read them
 * through GetCurrentHoursCount. An animated clerk plays a random writing loop and turns to look
 * when clicked. While the guard timer has time left, Update hands over to the guarding screen.
 */
using System;
using GUIJalrizo;
using UnityEngine;

public class GuardHandler : BaseScreenHandler
{
	public UISlider guardSlider;

	public UILabel labelCost;

	/// <summary>
	/// Hours chosen, from 1 up; both the static constructor and Start reset it to 1.
	/// </summary>
	public static int _curHours;

	private SpriteAnimationClip clipGuard;

	private AnimationsGUI animationGUI;

	public UIAnimationCollider AnimationsGUI_collider;

	public UIButtonColored buttonGuard;

	public GuardHandler()
	{
	}

	static GuardHandler()
	{
		GuardHandler._curHours = 1;
	}

	public static int GetCurrentHoursCount()
	{
		return GuardHandler._curHours;
	}

	protected override void Start()
	{
		base.Start();
		guardSlider.NumberOfSteps = 8;
		guardSlider.currentStep = 0;
		_curHours = 1;
		RefreshLabels();
		LoadGuardAnimationClip();
		AnimationsGUI_collider.AnimationTarget = animationGUI;
	}

	private void OnSliderChange(UISlider sender)
	{
		// Slider steps count from zero, so with eight steps the hours run from 1 to 8.
		_curHours = sender.currentStep + 1;
		RefreshLabels();
	}

	private void RefreshLabels()
	{
		var pi = (GuardRewardPrice)PriceRegistry.GetPrice(ConfigKey.guard_reward_per_unit);
		var arg = "0-" + _curHours + " [i:i_exper]";
		var text = Locale.GetText(667);
		// Cost is hours times the per-unit guard price, e.g. 3 hours at 10 gold shows 30; the
		// experience part reads 0 up to the hour count.
		labelCost.text = Locale.GetText(666) + "\n [F4C340]" + _curHours + "[-] " + text + " [F4C340]" + (_curHours * pi.cost) + "[-] [i:i_gold] " + arg;
	}

	private void OnGoGuardingClick()
	{
		// Ignored while a guard timer already runs; the button stays disabled until the server
		// callback re-enables it.
		if (!World.Instance.TimerServiceInstance.IsTimerRunning(ETimer.guard_timer))
		{
			buttonGuard.IsEnable = false;
			var packet = new GuardingStartPacket(_curHours);
			ServerHandler.QueuePacketWithCallback(packet, SendMessage);
		}
	}

	private void SendMessage(object sender, EventArgs e)
	{
		// Unity reports a destroyed object as null, so a reply arriving after the screen has
		// closed does nothing.
		if (this == null)
		{
			return;
		}
		buttonGuard.IsEnable = true;
	}

	private void OnMouseDown(object sender, EventArgs e)
	{
		// Clicks during any other step jump to the look step; clicks during look are ignored.
		if (animationGUI.SpriteClip.scenario._currentStep.name != "look")
		{
			animationGUI.SpriteClip.scenario.JampToStep("look");
		}
	}

	private void LoadGuardAnimationClip()
	{
		animationGUI = new AnimationsGUI(base.transform);
		animationGUI.Rect = new Rect(0f, 0f, 100f, 100f);
		animationGUI.clickEventDown = OnMouseDown;
		clipGuard = SpriteAnimationUtility.LoadClipFromFile("guarding_clerk_clip");
		if (clipGuard == null)
		{
			return;
		}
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
		if (this == null)
		{
			return;
		}
		var sas = new SpriteAnimationScenario(clipGuard);
		// The integer Random.Range excludes its upper bound, so this gives 3 or 4 writing cycles,
		// and each write step loops 5 to 9 times.
		var num = UnityEngine.Random.Range(3, 5);
		SpriteAnimationScenarioStep spriteAnimationScenarioStep = null;
		var spriteAnimationScenarioStep2 = sas.AddStep("idle_blink", "idle_blink", ESpriteAnimationScenarioAction.Play);
		sas.CurrentStep = spriteAnimationScenarioStep2;
		sas.AddStep("look", "look", ESpriteAnimationScenarioAction.Play);
		var num2 = 0;
		while (num2 < num)
		{
			sas.AddStep("begin_write", "begin_write", ESpriteAnimationScenarioAction.Play);
			sas.AddStep("write", "write", ESpriteAnimationScenarioAction.LoopCount, UnityEngine.Random.Range(5, 10));
			spriteAnimationScenarioStep = sas.AddStep("end_write", "end_write", ESpriteAnimationScenarioAction.Play);
			num2++;
		}
		// The last end_write step jumps back to idle_blink to close the loop; since the loop runs
		// at least three times, this step is never null.
		spriteAnimationScenarioStep.action = ESpriteAnimationScenarioAction.PlayAndJamp;
		spriteAnimationScenarioStep.nextStepName = "idle_blink";
		clipGuard.scenario = sas;
		animationGUI.Visible = true;
		animationGUI.SpriteClip = clipGuard;
		animationGUI.Init(base.transform, FinishInit);
	}

	private void FinishInit(object sender, EventArgs e)
	{
		if (this == null)
		{
			return;
		}
		animationGUI.Start(0);
	}

	private void OnDestroy()
	{
		if (animationGUI != null)
		{
			animationGUI.Delete();
			clipGuard = null;
			animationGUI = null;
		}
		Camera.mainCamera.SendMessage("ResetCamera2D");
		SpriteAnimationUtility.ClearCache();
	}

	private void Update()
	{
		var num = World.Instance.TimerServiceInstance.GetRemainingTime(ETimer.guard_timer);
		if (num > 0f)
		{
			World.AssignScreenSimple(EScreenID.guarding);
			return;
		}
	}
}
