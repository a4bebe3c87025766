/*
 * Shows the market screen's animated merchant logo and opens the market dialog from it. Init can
 * store a PositionedLocation before Start runs. Start builds the logo animation and, when that
 * state points at ingredients, opens the dialog at once. Opening the dialog hides the tooltip,
 * mutes the logo clip and passes the state to the dialog's MarketHandler, which GetState later
 * reads from. The back button closes an open dialog and restores sound and tooltip, and leaves the
 * screen only when no dialog is open.
 */
using UnityEngine;
using GUIJalrizo;
using System;
public class MarketBaseHandler : BaseScreenHandler
{
	private GameObject m_MarketObject;
	private SpriteAnimationClip m_AlchMerchantLogoClip;
	private AnimationsGUI m_AlchMerchantLogoAnimation;
	public UIAnimationCollider AnimationsGUI_alch_merchant_collider = null;
	private PositionedLocation m_State;
	private MarketHandler m_MarketHandler = null;

	[SerializeField]
	private Transform m_Tooltip = null;
	/// <summary>
	/// Returns null until the market dialog has been opened, because only OnMarketEnter sets the
	/// handler.
	/// </summary>
	internal PositionedLocation GetState()
	{
		if (m_MarketHandler != null)
		{
			return m_MarketHandler.GetState();
		}
		return null;
	}
	/// <summary>
	/// Ignores null and any object that is not a PositionedLocation, leaving m_State unchanged; it
	/// must run before Start for the ingredient auto-open to happen.
	/// </summary>
	internal void Init(object state)
	{
		if (state != null)
		{
			if (state is PositionedLocation)
			{
				m_State = (PositionedLocation)state;
			}
		}
	}
	protected override void Start()
	{
		base.Start();
		PlayAlchMerchantAnimation();
		// создание и запуск анимации алхимика
		AnimationsGUI_alch_merchant_collider.AnimationTarget = m_AlchMerchantLogoAnimation;

		if (m_State != null)
		{
			if (m_State.location == RecipeKind.ingridients)
			{
				OnAlchMerchantClick(null, null);
			}
		}
	}
	
	void PlayAlchMerchantAnimation()
  {
	// Создание(инициализация) анимации алхимика	
	m_AlchMerchantLogoAnimation = new AnimationsGUI();
    m_AlchMerchantLogoAnimation.Rect = new Rect(0, 0, 100, 100);
	m_AlchMerchantLogoClip = SpriteAnimationUtility.LoadClipFromFile("market_alch_merchant_clip");
   
	// With no clip, the animation object still exists but never gets a clip or click handler.
	if(m_AlchMerchantLogoClip == null)
	{
		return;
	}
	
	// A clip whose atlas is still loading builds its scenario later from the Loaded event;
	// otherwise it is built right away.
	if(m_AlchMerchantLogoClip.atlas == null)
	{
		m_AlchMerchantLogoClip.Loaded += MarketAlchMerchantLogoAnimation;
	}
	else
	{
		MarketAlchMerchantLogoAnimation(null, null);
	}
  }

	void MarketAlchMerchantLogoAnimation (object sender, EventArgs e)
	{
		SpriteAnimationScenario m_scenario = new SpriteAnimationScenario(m_AlchMerchantLogoClip);
   
		// Unity's integer Range excludes the upper bound, so this is 3 or 4 and the loop always
		// assigns st_sugar.
		int m_idleRepeat = UnityEngine.Random.Range(3, 5);

		SpriteAnimationScenarioStep st = null;
		SpriteAnimationScenarioStep st_sugar = null;

		st = m_scenario.AddStep("idle", "idle", ESpriteAnimationScenarioAction.Play);
		m_scenario.CurrentStep = st;

		for (int i = 0; i < m_idleRepeat; i++)
		{
			m_scenario.AddStep("idle", "idle", ESpriteAnimationScenarioAction.Play);
			m_scenario.AddStep("tail", "tail", ESpriteAnimationScenarioAction.Play);
			m_scenario.AddStep("idle", "idle", ESpriteAnimationScenarioAction.Play);
			st_sugar = m_scenario.AddStep("sugar", "sugar", ESpriteAnimationScenarioAction.Play);
		}

		// Example with 3 repeats: the scenario has 1 + 3×4 = 13 steps, and this last sugar step
		// jumps back to the step named idle so the sequence loops instead of ending.
		st_sugar.action = ESpriteAnimationScenarioAction.PlayAndJamp;
		st_sugar.nextStepName = "idle";

		m_AlchMerchantLogoClip.scenario = m_scenario;

		m_AlchMerchantLogoAnimation.HiLight = true;
		m_AlchMerchantLogoAnimation.clickEventUp = OnAlchMerchantClick;
		m_AlchMerchantLogoAnimation.Visible = true;

		m_AlchMerchantLogoAnimation.SpriteClip = m_AlchMerchantLogoClip;
		// Playback starts from frame 0 only once Init calls back.
		m_AlchMerchantLogoAnimation.Init(transform, MarketAlchMerchantLogoAnimationPlay);
	}


	void MarketAlchMerchantLogoAnimationPlay(object sender, EventArgs e)
	{
		m_AlchMerchantLogoAnimation.Start(0);
	}
	
	void OnAlchMerchantClick(object sender, EventArgs e)
	{
    	OnMarketEnter();
	}
	
	void Update()
	{
	}
	
	// ----------------- ПЕРЕХОДЫ -------------------------------
	void OnMarketEnter() // Вход на рынок
	{
		if(m_Tooltip != null)
		{
			m_Tooltip.gameObject.SetActiveRecursively(false);
		}

		// The logo clip stays silent while the dialog is open; OnClickBackBtn turns sound back on.
		m_AlchMerchantLogoClip.SoundEnable = false;
		m_MarketObject = World.CreateDialogSnapped("GUIInterface/GUIMarket", ScreenOptions.GetClip(), false, false);
		m_MarketHandler = m_MarketObject.GetComponent<MarketHandler>();
		m_MarketHandler.Init(m_State);
	}
	
	void OnClickBackBtn()
	{
		if (m_MarketObject != null)
		{
			Destroy(m_MarketObject);
			m_AlchMerchantLogoClip.SoundEnable = true;

			if(m_Tooltip != null)
			{
				m_Tooltip.gameObject.SetActiveRecursively(true);
			}
		}
		else
		{
			World.GoBackScreen();
		}
	}
	
	void OnDestroy()
	{
		Destroy(m_MarketObject);
	}
}
