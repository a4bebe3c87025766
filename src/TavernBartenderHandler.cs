/*
 * Bartender screen: Start disables the drink button and asks the server for the drink list, and
 * the reply fills rounds and the round selector and enables the button. Selecting a round updates
 * the cost label and Price. The drink button checks energy and funds before sending an order for
 * the selected index. A bartender sprite animation runs alongside and jumps to its "ale" step when
 * pressed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GUIJalrizo;
using UnityEngine;

public class TavernBartenderHandler : BaseScreenHandler
{
	internal class RoundInfo
	{
		internal string DrinkName;

		internal int MoneyCost;

		internal int EnergyCost;

		public RoundInfo()
		{
			DrinkName = string.Empty;
		}
	}

	public UIRoundAboutBox roundBox;

	public UILabel LabelCost;

	public Transform buttonDrink;

	private int selected;

	private int Price;

	private AnimationsGUI m_AnimationsGUI;

	private SpriteAnimationClip m_animationClip;

	internal List<RoundInfo> rounds;

	public UIAnimationCollider AnimationsGUI_collider;

	public TavernBartenderHandler()
	{
		rounds = new List<RoundInfo>();
	}

	protected override void Start()
	{
		base.Start();
		SetDrinkButtonEnabled(false);
		SetupCharSlider();
		SetupAnimations();
		AnimationsGUI_collider.AnimationTarget = m_AnimationsGUI;
	}

	private void SetupCharSlider()
	{
		Packet packet = new BartenderPacket();
		ServerHandler.QueuePacketWithCallback(packet, OnGetBartenderAliases);
	}

	private void OnGetBartenderAliases(object sender, EventArgs e)
	{
		// Unity's overloaded null check: if the screen was destroyed before the reply arrived, the
		// callback does nothing.
		if (this == null)
		{
			return;
		}
		// Sender is a list of dictionaries read by the keys "name", "energy" and "money2", and the
		// old rounds are replaced.
		ArrayList arrayList = (ArrayList)sender;
		rounds = new List<RoundInfo>();
		foreach (object current in arrayList)
		{
			Dictionary<string, object> dictionary = (Dictionary<string, object>)current;
			RoundInfo round = new RoundInfo();
			round.DrinkName = Convert.ToString(dictionary["name"]);
			round.EnergyCost = Convert.ToInt32(dictionary["energy"]);
			round.MoneyCost = Convert.ToInt32(dictionary["money2"]);
			rounds.Add(round);
		}
		selected = 0;
		FillUpData();
		SetDrinkButtonEnabled(true);
	}

	private void OnRoundSelected(int _selected)
	{
		selected = _selected;
		AskPrice();
	}

	/// <summary>
	/// A MoneyCost of 5, for example, shows text 610 followed by "[dc66c2]5[-] [i:i_shroo]", and
	/// Price becomes 5.
	/// </summary>
	private void AskPrice()
	{
		LabelCost.text = Locale.GetText(610) + " [dc66c2]" + rounds[selected].MoneyCost + "[-] [i:i_shroo]";
		Price = rounds[selected].MoneyCost;
	}

	private void FillUpData()
	{
		for (int i = 0; i < rounds.Count; i++)
		{
			string text = TextureManager.GetTexture(EDrinkType.ale);
			string text2 = "0%";
			// Only "shot", "cocktail" and "beer" show their energy percent; any other name keeps
			// the ale texture and "0%".
			switch (rounds[i].DrinkName)
			{
			case "shot":
				text = TextureManager.GetTexture(EDrinkType.shot);
				text2 = rounds[i].EnergyCost + "%";
				break;
			case "cocktail":
				text = TextureManager.GetTexture(EDrinkType.cocktail);
				text2 = rounds[i].EnergyCost + "%";
				break;
			case "beer":
				text = TextureManager.GetTexture(EDrinkType.beer);
				text2 = rounds[i].EnergyCost + "%";
				break;
			}
			// Rounds beyond the selector's sprite count get no sprite. The percent goes to the
			// first label under the sprite's parent.
			if (i < roundBox.sprites.Length)
			{
				roundBox.sprites[i].TextureName = text;
				roundBox.sprites[i].transform.parent.GetComponentInChildren<UILabel>().text = text2;
			}
		}
		// The selector reaches OnRoundSelected by its name as a string, so that method's name must
		// stay in step with this value.
		roundBox.eventReciever = base.transform;
		roundBox.callWhenSelected = "OnRoundSelected";
		roundBox.Init();
	}

	private void SetDrinkButtonEnabled(bool isEnable)
	{
		buttonDrink.GetComponent<UIButtonColored>().IsEnable = isEnable;
	}

	private void OnDrinkClick()
	{
		// At full energy a notice is shown and the button stays enabled.
		if (World.GetCharacter().GetEnergy() == World.GetCharacter().MaxEnergy)
		{
			Dlg.ShowDialogWindowNGUI(162);
			return;
		}
		// The button stays disabled until the order reply arrives or the dialog closes, which
		// blocks repeat orders.
		SetDrinkButtonEnabled(false);
		if (World.UseDebugLog)
		{
			Debug.LogWarning(World.GetCharacter().GetExperience() + "  " + Price + "  " + selected);
		}
		// GetExperience is compared with Price, and falling short opens dialog 37 instead of
		// ordering.
		if (World.GetCharacter().GetExperience() < Price)
		{
			Dlg.ShowDialogWindowNGUI(37, new ButtonResultHandler(ShowLackOfMoney));
		}
		else
		{
			Packet packet = new DrinkOrderPacket(selected);
			ServerHandler.QueuePacketWithCallback(packet, OnDrink);
		}
	}

	private bool ShowLackOfMoney(object sender, EButton but)
	{
		// Any button re-enables drinking; only Add_shrooms also leaves for the shrooms screen.
		if (but == EButton.Add_shrooms)
		{
			World.GoToScreenWithData(EScreenID.shrooms, new ScreenState());
		}
		SetDrinkButtonEnabled(true);
		return true;
	}

	private void OnDrink(object sender, EventArgs e)
	{
		if (this == null)
		{
			return;
		}
		World.PlayFx("ui_drink");
		if (World.UseDebugLog)
		{
			Debug.LogWarning("OnDrink");
		}
		SetDrinkButtonEnabled(true);
	}

	private void SetupAnimations()
	{
		m_animationClip = SpriteAnimationUtility.LoadClipFromFile("tavern_bartender_clip");
		// Without a clip no GUI is created, so m_AnimationsGUI and the collider target stay null.
		if (m_animationClip == null)
		{
			return;
		}
		m_AnimationsGUI = new AnimationsGUI(base.transform);
		m_AnimationsGUI.Rect = new Rect(0f, 0f, 100f, 100f);
		if (m_animationClip.atlas == null)
		{
			m_animationClip.Loaded = loadedClip;
		}
		else
		{
			loadedClip(null, null);
		}
	}

	private void loadedClip(object sender, System.EventArgs e)
	{
		SpriteAnimationScenario spriteAnimationScenario = new SpriteAnimationScenario(m_animationClip);
		// The integer Random.Range excludes its maximum, so num is 3 or 4. A num of 3 gives idle,
		// ale, finger, ale, finger, ale, finger, and the last finger jumps back to idle. Because
		// num is at least 3, lastStep is never null.
		int num = UnityEngine.Random.Range(3, 5);
		SpriteAnimationScenarioStep lastStep = null;
		SpriteAnimationScenarioStep spriteAnimationScenarioStep = spriteAnimationScenario.AddStep("idle", "idle", ESpriteAnimationScenarioAction.Play);
		spriteAnimationScenario.CurrentStep = spriteAnimationScenarioStep;
		for (int i = 0; i < num; i++)
		{
			spriteAnimationScenario.AddStep("ale", "ale", ESpriteAnimationScenarioAction.Play);
			lastStep = spriteAnimationScenario.AddStep("finger", "finger", ESpriteAnimationScenarioAction.Play);
		}
		lastStep.action = ESpriteAnimationScenarioAction.PlayAndJamp;
		lastStep.nextStepName = "idle";
		m_animationClip.scenario = spriteAnimationScenario;
		m_AnimationsGUI.clickEventDown = switchLayerClicked;
		m_AnimationsGUI.Visible = true;
		m_AnimationsGUI.SpriteClip = m_animationClip;
		m_AnimationsGUI.Init(base.transform, start);
	}

	private void switchLayerClicked(object sender, System.EventArgs e)
	{
		// Skips the jump while "ale" is already playing, so repeated presses don't restart it.
		if (m_AnimationsGUI.SpriteClip.scenario._currentStep.name != "ale")
		{
			m_AnimationsGUI.SpriteClip.scenario.JampToStep("ale");
		}
	}

	private void start(object sender, System.EventArgs e)
	{
		m_AnimationsGUI.Start(0);
	}

	private void OnDestroy()
	{
		// Resets the 2D camera and then calls ClearCache when the screen is torn down.
		Camera.mainCamera.SendMessage("ResetCamera2D");
		// Null when the clip failed to load.
		if (m_AnimationsGUI != null)
		{
			m_AnimationsGUI.Delete();
		}
		SpriteAnimationUtility.ClearCache();
	}
}
