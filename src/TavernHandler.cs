/*
 * Tavern hub screen showing four sprite animations: bartender, stranger, rat and slot machine.
 * Each setup method loads a clip and builds its scenario once the clip's atlas is available,
 * either at once or through the Loaded callback. Three of them are highlighted and, on click
 * release, route to a sub-screen through gated navigation methods, while the rat only plays. Start
 * also shows or hides the tooltips to match World.TooltipsEnabled and hands the animation GUIs to
 * their colliders.
 */
using System.Collections.Generic;
using GUIJalrizo;
using UnityEngine;

public class TavernHandler : BaseScreenHandler
{
	public Transform[] tooltips;

	private SpriteAnimationClip bartenderAnimationClip;

	private SpriteAnimationClip strangerAnimationClip;

	private SpriteAnimationClip ratAnimationClip;

	private SpriteAnimationClip slotMashineClip;

	private AnimationsGUI m_bartenderAnimationsGUI;

	private AnimationsGUI m_strangerAnimationsGUI;

	private AnimationsGUI m_ratAnimationsGUI;

	private AnimationsGUI m_SlotMashineAnimationsGUI;

	private CharacterInfo charInfo;

	public UIAnimationCollider AnimationsGUI_bartender_collider;

	public UIAnimationCollider AnimationsGUI_stranger_collider;

	public UIAnimationCollider AnimationsGUI_slot_collider;

	protected override void Start()
	{
		base.Start();
		charInfo = World.Instance.Character;
		for (int i = 0; i < tooltips.Length; i++)
		{
			tooltips[i].gameObject.SetActiveRecursively(World.TooltipsEnabled);
		}
		SetupAnimationsBartender();
		SetupRatAnimation();
		SetupAnimationsStranger();
		SetupSlotMashineAnimation();
		// Assigned after setup. The stranger and slot GUIs stay null if their clips are missing,
		// while the bartender GUI is created before its clip loads.
		AnimationsGUI_bartender_collider.AnimationTarget = m_bartenderAnimationsGUI;
		AnimationsGUI_stranger_collider.AnimationTarget = m_strangerAnimationsGUI;
		AnimationsGUI_slot_collider.AnimationTarget = m_SlotMashineAnimationsGUI;
	}

	private void GoToBartender()
	{
		// A running quest timer sends the player to the quest screen with tooltip 969 instead of
		// the bartender.
		if (World.Instance.TimerServiceInstance.GetRemainingTime(ETimer.quest_timer) <= 0f)
		{
			World.GoToScreenWithData(EScreenID.bartender, new ScreenState());
		}
		else
		{
			World.GoToScreenWithData(EScreenID.quest, new ScreenState());
			World.ShowLocalizedTooltip(969, ETimer.quest_timer);
		}
	}

	private void GoToStranger()
	{
		// An active quest timer always leads to the quest screen, with no tooltip here.
		if (World.Instance.TimerServiceInstance.GetRemainingTime(ETimer.quest_timer) > 0f)
		{
			World.GoToScreenWithData(EScreenID.quest, new ScreenState());
		}
		else if (!charInfo.InTutorial && (float)charInfo.GetLife() / (float)charInfo.GetMaxLife() * 100f < 3f)
		{
			// Reached outside the tutorial when life is under 3% of max, computed in floats: 2 of
			// 100 or 5 of 200 (2.5%) block, but 3 of 100 does not. A max life of 0 gives infinity
			// or NaN, which fails the test and lets the player through.
			Dlg.ShowDialogWindowNGUI(126);
		}
		else
		{
			World.GoToScreenWithData(EScreenID.suspicious_stranger, new ScreenState());
		}
	}

	private void GoToSlotMashine()
	{
		// Levels below 2 get a notice built from texts 1412 and 1413, with "level" mapped to the
		// required 2 in markup; level 2 and above open the slot machine.
		if (charInfo.GetLevel() < 2)
		{
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			dictionary.Add("level", "[fea388]2[-]");
			Dlg.ShowDialogWindowNGUI(new WrapWndParams
			{
				IconName = "ib_notice",
				Message = Locale.GetText(1412),
				Caption = Locale.GetText(1413),
				sound = EDialogSound.ui_negative,
				WindowId = 147,
				Values = dictionary
			});
		}
		else
		{
			World.GoToScreenWithData(EScreenID.slot_mashine, new ScreenState());
		}
	}

	private void SetupAnimationsBartender()
	{
		// Unlike the other setups, this one creates the GUI before the clip loads, so the GUI
		// exists even without a clip.
		m_bartenderAnimationsGUI = new AnimationsGUI(base.transform);
		m_bartenderAnimationsGUI.Rect = new Rect(0f, 0f, 100f, 100f);
		bartenderAnimationClip = SpriteAnimationUtility.LoadClipFromFile("tavern_s_bartender_clip");
		if (bartenderAnimationClip == null)
		{
			return;
		}
		if (bartenderAnimationClip.atlas == null)
		{
			bartenderAnimationClip.Loaded = loadedClip;
		}
		else
		{
			loadedClip(null, null);
		}
	}

	private void loadedClip(object sender, System.EventArgs e)
	{
		SpriteAnimationScenario spriteAnimationScenario = new SpriteAnimationScenario(bartenderAnimationClip);
		// The integer Random.Range excludes its maximum, so num is 3 or 4. Each cycle is
		// start_wash, then wash looped 5 to 9 times, then end_wash, and the last end_wash jumps
		// back to idle. Because num is at least 3, lastStep is never null.
		int num = Random.Range(3, 5);
		SpriteAnimationScenarioStep lastStep = null;
		SpriteAnimationScenarioStep spriteAnimationScenarioStep = spriteAnimationScenario.AddStep("idle", "idle", ESpriteAnimationScenarioAction.Play);
		spriteAnimationScenario.CurrentStep = spriteAnimationScenarioStep;
		for (int i = 0; i < num; i++)
		{
			spriteAnimationScenario.AddStep("start_wash", "start_wash", ESpriteAnimationScenarioAction.Play);
			spriteAnimationScenario.AddStep("wash", "wash", ESpriteAnimationScenarioAction.LoopCount, Random.Range(5, 10));
			lastStep = spriteAnimationScenario.AddStep("end_wash", "end_wash", ESpriteAnimationScenarioAction.Play);
		}
		lastStep.action = ESpriteAnimationScenarioAction.PlayAndJamp;
		lastStep.nextStepName = "idle";
		bartenderAnimationClip.scenario = spriteAnimationScenario;
		m_bartenderAnimationsGUI.HiLight = true;
		// Fires on click release and leads to GoToBartender's gated navigation.
		m_bartenderAnimationsGUI.clickEventUp = bartenderClicked;
		m_bartenderAnimationsGUI.Visible = true;
		m_bartenderAnimationsGUI.SpriteClip = bartenderAnimationClip;
		m_bartenderAnimationsGUI.Init(base.transform, start);
	}

	/// <summary>
	/// These click handlers adapt the event-handler signature to the navigation methods.
	/// </summary>
	private void bartenderClicked(object sender, System.EventArgs e)
	{
		GoToBartender();
	}

	private void strangerClicked(object sender, System.EventArgs e)
	{
		GoToStranger();
	}

	private void slotClicked(object sender, System.EventArgs e)
	{
		GoToSlotMashine();
	}

	/// <summary>
	/// Each start callback is handed to Init and starts only its own GUI.
	/// </summary>
	private void start(object sender, System.EventArgs e)
	{
		m_bartenderAnimationsGUI.Start(0);
	}

	private void SetupAnimationsStranger()
	{
		// The clip is loaded before the GUI is made, so a missing clip leaves
		// m_strangerAnimationsGUI null.
		strangerAnimationClip = SpriteAnimationUtility.LoadClipFromFile("tavern_s_stranger_clip");
		if (strangerAnimationClip == null)
		{
			return;
		}
		m_strangerAnimationsGUI = new AnimationsGUI(base.transform);
		m_strangerAnimationsGUI.Rect = new Rect(0f, 0f, 100f, 100f);
		if (strangerAnimationClip.atlas == null)
		{
			strangerAnimationClip.Loaded = loadedStranger;
		}
		else
		{
			loadedStranger(null, null);
		}
	}

	private void loadedStranger(object sender, System.EventArgs e)
	{
		SpriteAnimationScenario spriteAnimationScenario = new SpriteAnimationScenario(strangerAnimationClip);
		// Each of the 3 or 4 cycles loops idle 5 to 9 times and then plays ale, and the final ale
		// jumps back to the opening idle step.
		int num = Random.Range(3, 5);
		SpriteAnimationScenarioStep lastStep = null;
		SpriteAnimationScenarioStep spriteAnimationScenarioStep = spriteAnimationScenario.AddStep("idle", "idle", ESpriteAnimationScenarioAction.Play);
		spriteAnimationScenario.CurrentStep = spriteAnimationScenarioStep;
		for (int i = 0; i < num; i++)
		{
			spriteAnimationScenario.AddStep("idle", "idle", ESpriteAnimationScenarioAction.LoopCount, Random.Range(5, 10));
			lastStep = spriteAnimationScenario.AddStep("ale", "ale", ESpriteAnimationScenarioAction.Play);
		}
		lastStep.action = ESpriteAnimationScenarioAction.PlayAndJamp;
		lastStep.nextStepName = "idle";
		strangerAnimationClip.scenario = spriteAnimationScenario;
		m_strangerAnimationsGUI.HiLight = true;
		m_strangerAnimationsGUI.clickEventUp = strangerClicked;
		m_strangerAnimationsGUI.Visible = true;
		m_strangerAnimationsGUI.SpriteClip = strangerAnimationClip;
		m_strangerAnimationsGUI.Init(base.transform, startStranger);
	}

	private void startStranger(object sender, System.EventArgs e)
	{
		m_strangerAnimationsGUI.Start(0);
	}

	private void SetupRatAnimation()
	{
		ratAnimationClip = SpriteAnimationUtility.LoadClipFromFile("tavern_rat_clip");
		if (ratAnimationClip == null)
		{
			return;
		}
		m_ratAnimationsGUI = new AnimationsGUI(base.transform);
		m_ratAnimationsGUI.Rect = new Rect(0f, 0f, 100f, 100f);
		if (ratAnimationClip.atlas == null)
		{
			ratAnimationClip.Loaded = loadedRat;
		}
		else
		{
			loadedRat(null, null);
		}
	}

	private void loadedRat(object sender, System.EventArgs e)
	{
		SpriteAnimationScenario spriteAnimationScenario = new SpriteAnimationScenario(ratAnimationClip);
		// Built like the stranger, but idle loops 3 or 4 times before each wake. No highlight or
		// click handler is set, so the rat only plays.
		int num = Random.Range(3, 5);
		SpriteAnimationScenarioStep lastStep = null;
		SpriteAnimationScenarioStep spriteAnimationScenarioStep = spriteAnimationScenario.AddStep("idle", "idle", ESpriteAnimationScenarioAction.Play);
		spriteAnimationScenario.CurrentStep = spriteAnimationScenarioStep;
		for (int i = 0; i < num; i++)
		{
			spriteAnimationScenario.AddStep("idle", "idle", ESpriteAnimationScenarioAction.LoopCount, Random.Range(3, 5));
			lastStep = spriteAnimationScenario.AddStep("wake", "wake", ESpriteAnimationScenarioAction.Play);
		}
		lastStep.action = ESpriteAnimationScenarioAction.PlayAndJamp;
		lastStep.nextStepName = "idle";
		ratAnimationClip.scenario = spriteAnimationScenario;
		m_ratAnimationsGUI.Visible = true;
		m_ratAnimationsGUI.SpriteClip = ratAnimationClip;
		m_ratAnimationsGUI.Init(base.transform, startRat);
	}

	private void startRat(object sender, System.EventArgs e)
	{
		m_ratAnimationsGUI.Start(0);
	}

	private void SetupSlotMashineAnimation()
	{
		slotMashineClip = SpriteAnimationUtility.LoadClipFromFile("tavern_slotmachine");
		if (slotMashineClip == null)
		{
			return;
		}
		m_SlotMashineAnimationsGUI = new AnimationsGUI(base.transform);
		m_SlotMashineAnimationsGUI.Rect = new Rect(0f, 0f, 100f, 100f);
		if (slotMashineClip.atlas == null)
		{
			slotMashineClip.Loaded = loadedSlotMashine;
		}
		else
		{
			loadedSlotMashine(null, null);
		}
	}

	/// <summary>
	/// Unlike the other three, no scenario is built here; the GUI only gets highlight, the click
	/// route to GoToSlotMashine and the clip.
	/// </summary>
	private void loadedSlotMashine(object sender, System.EventArgs e)
	{
		m_SlotMashineAnimationsGUI.HiLight = true;
		m_SlotMashineAnimationsGUI.clickEventUp = slotClicked;
		m_SlotMashineAnimationsGUI.Visible = true;
		m_SlotMashineAnimationsGUI.SpriteClip = slotMashineClip;
		m_SlotMashineAnimationsGUI.Init(base.transform, startSlotMashine);
	}

	private void startSlotMashine(object sender, System.EventArgs e)
	{
		m_SlotMashineAnimationsGUI.Start(0);
	}

	/// <summary>
	/// Deletes each GUI that was created before resetting the 2D camera and calling ClearCache.
	/// </summary>
	private void OnDestroy()
	{
		if (m_bartenderAnimationsGUI != null)
		{
			m_bartenderAnimationsGUI.Delete();
		}
		if (m_strangerAnimationsGUI != null)
		{
			m_strangerAnimationsGUI.Delete();
		}
		if (m_ratAnimationsGUI != null)
		{
			m_ratAnimationsGUI.Delete();
		}
		if (m_SlotMashineAnimationsGUI != null)
		{
			m_SlotMashineAnimationsGUI.Delete();
		}
		Camera.mainCamera.SendMessage("ResetCamera2D");
		SpriteAnimationUtility.ClearCache();
	}
}
