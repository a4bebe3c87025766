/*
 * Runs a three-reel slot machine screen: the player picks a currency and a bet from a slider whose
 * steps come from their balance, a spin sends the bet to the server, and the reply sets where each
 * reel stops, the winning combination and any jackpot or mini-game. Control moves from clicks to
 * SpinProcess, then OnSlotsSpinSuccess, then the reel-stop callbacks, and ends in
 * CheckAllSlotsStopAndSetCombination. A pending win (currentWinCount above zero) holds back the
 * next action: the first click sends a finish request, and SpinEnd replays that action, as
 * recorded in curentSoundType, once the server answers. Auto mode chains spins through TweenValue
 * timers that call OnSlotsStopAuto.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GUIJalrizo;

/// <summary>
/// Screen handler for the slot machine; the public fields are wired in the inspector and most
/// private state is reset per spin in OnSlotsSpinSuccess.
/// </summary>
public class SlotMashineHandler : BaseScreenHandler
{
	// =============================================
	// SET IN INSPECTOR

	public SlotBarabanHandler spin1;
	public SlotBarabanHandler spin2;
	public SlotBarabanHandler spin3;
	
	public UICheckBoxTwoUITextures stopBtn1;
	public UICheckBoxTwoUITextures stopBtn2;
	public UICheckBoxTwoUITextures stopBtn3;

	public UISlider moneySlider;
	public UIButton moneyPrevBtn;
	public UIButton moneyNextBtn;
	public UICheckbox checkBoxGold;
	public UICheckbox checkBoxShrooms;
		
	public Transform winCombinations;
	public UILabel  labelJackpot;
	public UILabel  labelNoTokens;
	public UILabel  labelWin;
	public UILabel  labelTokens;
	public UILabel  labelBet;
	
	public UICheckBoxTwoUITextures spinBtn;

	public UICheckBoxTwoUITextures spinBtnAuto;
	
	public float autoModeTime 			= 0.5f;
	public float autoModeTimeWin 		= 0.1f;
	public float autoModeTimeGambling 	= 5f;
	/// <summary>
	/// Turning auto mode off also destroys any running TweenValue, so a pending timer can no longer
	/// call OnSlotsStopAuto and start another spin.
	/// </summary>
	public bool AutoMode
	{
		get { return _autoMode; }
		set
		{			
			if( World.UseDebugLog )
				UnityEngine.Debug.LogWarning( "Auto = " + value );

			_autoMode = value;
			spinBtnAuto.SetChecked( _autoMode , false );
			if( _autoMode == false )
			{
				TweenValue tw = gameObject.GetComponent<TweenValue>();
				if( tw != null )
				{
					Destroy( tw );
				}
			}
		}
	}

	public GamblingHandler gamblingHandler;
	public ParticleSystem ParticlesGetMoney;
	
	// =============================================
	// PRIVATE MEMBERS
	
	// валюта на которую ставят
	Currency   scroll_type  = Currency.gold;
	/// <summary>
	/// Current bet amount in the selected currency, taken from gold_moneys or shrooms_moneys at the
	/// slider's step; 0 when that balance is empty.
	/// </summary>
	int  			  moneyStep	   = 0;
	CharacterInfo	  fCharInfo;
		
	/// <summary>
	/// Bet amounts offered on the slider for each currency, rebuilt from the balance by
	/// GetStepsMoney each time the slider is recalculated.
	/// </summary>
	List<int> 		  gold_moneys = new List<int>();
	List<int>		  shrooms_moneys = new List<int>();
	
	/// <summary>
	/// Last control the player used; SpinEnd reads it to replay that action after a pending win has
	/// been closed on the server.
	/// </summary>
	ClickSource curentSoundType;
	string Locale_PhoenixFix;
	/// <summary>
	/// Set only for winning combinations numbered 9 or lower other than comb_01, fired once all
	/// reels stop, and cleared by Slot4StarHandler itself.
	/// </summary>
	private EventHandler ev_4star;
	bool _autoMode;
	
	/// <summary>
	/// Target slot for each reel, overwritten from the server "result" list; the stop buttons stop
	/// the reels on these too.
	/// </summary>
	int s1 = 1, s2 = 2, s3 = 3;
	
	/// <summary>
	/// Coefficient of comb_01 from the server, multiplied by the bet for the jackpot label.
	/// </summary>
	int JackpotWinning = 0;
	int money1 = 0;
	int money2 = 0;
	int min_bet_money1 = 0;
	int min_bet_money2 = 0;
	bool canMiniBonusGame = false;
	/// <summary>
	/// Name of the winning combination object from the last spin, or empty when there was none.
	/// </summary>
	string WinCombination = string.Empty;
	/// <summary>
	/// True from a winning reply until the first click after it, which clears it in
	/// SlotWindowClicked while the finish request is pending.
	/// </summary>
	bool win = false;
	bool jackpotWon = false;
	bool haveJackpotBonus = false;
	/// <summary>
	/// Win sum of the pending win, taken from the combination handler's sum and doubled by each won
	/// gamble; above zero it blocks all controls through SlotWindowClicked.
	/// </summary>
	int currentWinCount = 0;
	/// <summary>
	/// Tokens won on the last spin ("won_money4"), shown as a bonus in the win message when above
	/// zero.
	/// </summary>
	int Winning = 0;

	/// <summary>
	/// Number of the last winning combination, shared with other code through the static helpers
	/// below; -1 until a win is parsed.
	/// </summary>
	internal static int lastCombinationNumber = -1;
 	/// <summary>
 	/// Static hooks raised with null arguments when the bet changes, a spin starts, all reels stop
 	/// and a spin ends.
 	/// </summary>
 	internal static EventHandler onBetChanged;
 	internal static EventHandler onSpinStarted;
 	internal static EventHandler onReelsStopped;
 	internal static EventHandler onSpinEnded;
 	internal static bool isSlotActive = false;

 	/// <summary>
 	/// Formats the last combination number as the object name, e.g. 7 gives "comb_07" and 11 gives
 	/// "comb_11".
 	/// </summary>
 	internal static string BuildCombinationId()
 	{
		return "comb_" + lastCombinationNumber.ToString().PadLeft(2, '0');
 	}
		
	internal static string[] GetCombinationNames()
 	{
 		return new[] { "Arrow", BuildCombinationId() };
 	}
	
	/// <summary>
	/// Subscribes to balance changes, selects gold, then leaves the spin controls blocked until
	/// RequestForJackpotInfo gets its reply and OnSlotInfoReceived re-runs OnScrollSliderChange.
	/// </summary>
	protected override void Start()
	{
		World.GetCharacter().AddGoldChanged( new ProgressCallback(OnGoldChanged) );
		World.GetCharacter().AddExperienceChanged( new ProgressCallback(OnExperienceChanged) );
		isSlotActive = true;
		base.Start();
		fCharInfo = World.Instance.Character;
		checkBoxGold.SetChecked(true, false);
		
		OnScrollSliderChange();
		ClickCheckBoxMoneyGold();
		
		SetActiveSlotPanel(false);
		RefreshBlockSlotPanel(false);
		
		// The reply fills the combination coefficients and jackpot thresholds that the jackpot
		// label and win sums depend on.
		RequestForJackpotInfo();
		Locale_PhoenixFix = Locale.GetText(1273);

        World.ToggleTransition(false);
        // Tutorial branch: with both gold and tokens available it moves to tutorial step 44; the
        // shrooms checkbox is blocked when the shrooms balance (GetExperience) is zero.
        if (World.Progression.IsFlagClear("FIRST_PART_SLOTMACHINE") && !World.Progression.IsFlagClear(TutorialFlag.TUTOR_CANCEL))
        {
            if (!fCharInfo.InTutorial)
            {
                if (fCharInfo.GetGold() > 0 && fCharInfo.GetMoney4() > 0)
                {
                    AutoMode = false;
                    World.CheckTutorialStep(44u);
                }
            }
            checkBoxShrooms.GetComponent<BoxCollider>().isTrigger = (fCharInfo.GetExperience() == 0);
        }
	}
	
	// =============================================
	// LOGIC
	
	void OnScrollSliderChange()
	{
		// Enables the panel first and then blocks it again in each case that forbids betting; the
		// enable call has no effect while a reel is spinning.
		RefreshBlockSlotPanel(true);
		CalcCoinsOnSliderNotify();
		
		if(fCharInfo.GetMoney4()==0) AutoMode = false;
		
		labelNoTokens.gameObject.active = fCharInfo.GetMoney4()==0;
		winCombinations.gameObject.SetActiveRecursively(!(fCharInfo.GetMoney4()==0));
		
		// если нельзя ставить на голд но тип ставки выбран на голд
		if(fCharInfo.GetGold() == 0 && scroll_type == Currency.gold)
		{ 
			moneyStep = 0;
			RefreshBlockSlotPanel(false);
			AutoMode = false;
		}
		
		// если нельзя ставить на шрумы но тип ставки выбра на шрумы
		if(fCharInfo.GetExperience() == 0 && scroll_type == Currency.shrooms)
		{ 
			moneyStep = 0;
			RefreshBlockSlotPanel(false);
			AutoMode = false;
		}
		
		RefreshTokensLabel();
		
		//если жетонов нет то нельзя жать спин
		if(fCharInfo.GetMoney4()==0)
		{ 
			RefreshBlockSlotPanel(false);
		}
		
		CheckExtraBtns();
	}
	
	/// <summary>
	/// Empties the slider to zero steps and blocks the spin controls.
	/// </summary>
	void ResetSlider()
	{
		moneySlider.SetValue(0f);
		moneySlider.currentStep = 0;
		moneySlider.NumberOfSteps = 0;
		RefreshBlockSlotPanel(false);
	}
	
	/// <summary>
	/// Setting a collider to trigger is how controls are blocked here, so the widgets keep drawing
	/// but stop receiving clicks.
	/// </summary>
	void RefreshBlockSlotPanel(bool _enable)
	{
		// Re-enabling is ignored while any reel is still spinning, so a mid-spin refresh cannot
		// unlock the controls.
		if( _enable && (spin1.isPlaying || spin2.isPlaying || spin3.isPlaying) )
			return;
		
		spinBtn.SetEnable(_enable);
		spinBtnAuto.SetEnable(_enable);
		
		// Disabled buttons are dimmed by setting the RGB of every child sprite to 0.5, keeping
		// alpha; enabling restores 1.
		UISprite[] sprites = spinBtn.GetComponentsInChildren<UISprite>();
		for (int i = 0; i < sprites.Length; i++)
		{
			Color c = sprites[i].color;	
			c.r = _enable ? 1f : 0.5f;
			c.g = _enable ? 1f : 0.5f;
			c.b = _enable ? 1f : 0.5f;
			sprites[i].color = c;
		}
		
		UISprite[] sprites2 = spinBtnAuto.GetComponentsInChildren<UISprite>();
		for (int i = 0; i < sprites2.Length; i++)
		{
			Color c = sprites2[i].color;	
			c.r = _enable ? 1f : 0.5f;
			c.g = _enable ? 1f : 0.5f;
			c.b = _enable ? 1f : 0.5f;
			sprites2[i].color = c;
		}
		
		// Unchecks the spin button so it looks released again after a spin.
		if(_enable==true) spinBtn.SetChecked(false, false);
		
		// блокировка и колбека и рисования, выглядит не красиво если сделать рисование не активным
		moneySlider.thumb.GetComponent<BoxCollider>().isTrigger = !_enable;
		// The slider body, its thumb and both step buttons are blocked together with the spin
		// buttons.
		moneySlider.GetComponent<BoxCollider>().isTrigger = !_enable;
		moneyPrevBtn.GetComponent<BoxCollider>().isTrigger = !_enable;
		moneyNextBtn.GetComponent<BoxCollider>().isTrigger = !_enable;
		// When enabling, a currency checkbox stays blocked if the player has none of that
		// currency, so an empty currency cannot be chosen.
		if(_enable==false)
		{
			checkBoxGold.GetComponent<BoxCollider>().isTrigger = !_enable;
			checkBoxShrooms.GetComponent<BoxCollider>().isTrigger = !_enable;
		}
		else
		{
			checkBoxGold.GetComponent<BoxCollider>().isTrigger = World.GetCharacter().GetGold()==0;
			checkBoxShrooms.GetComponent<BoxCollider>().isTrigger = World.GetCharacter().GetExperience()==0;
		}
	}
	
	/// <summary>
	/// Only unblocks the currency checkboxes whose balance is above zero; it never blocks them.
	/// </summary>
	void CheckExtraBtns()
	{
		if(fCharInfo.GetGold() > 0)
			checkBoxGold.GetComponent<BoxCollider>().isTrigger = false;
		if(fCharInfo.GetExperience() > 0)
			checkBoxShrooms.GetComponent<BoxCollider>().isTrigger = false;
	}
	
	/// <summary>
	/// Stop buttons are clickable and white when enabled, and blocked and gray otherwise; enabling
	/// also unchecks them.
	/// </summary>
	void SetActiveSlotPanel(bool _enable)
	{
		stopBtn1.collider.isTrigger = !_enable;
		if(_enable==true) stopBtn1.SetChecked(false, false);
		stopBtn1.normalSprite.color = _enable ? Color.white : Color.gray;
		
		stopBtn2.collider.isTrigger = !_enable;
		if(_enable==true) stopBtn2.SetChecked(false, false);
		stopBtn2.normalSprite.color = _enable ? Color.white : Color.gray;
		
		stopBtn3.collider.isTrigger = !_enable;
		if(_enable==true) stopBtn3.SetChecked(false, false);
		stopBtn3.normalSprite.color = _enable ? Color.white : Color.gray;
	}
	/// <summary>
	/// Blocks clicks on all three stop buttons without changing their colors.
	/// </summary>
	void DisabledStopBtn()
	{
		stopBtn1.collider.isTrigger = true;
		stopBtn2.collider.isTrigger = true;
		stopBtn3.collider.isTrigger = true;
	}
		
	/// <summary>
	/// Every bet control first turns auto mode off and records itself as the last action; if a win
	/// is pending, SlotWindowClicked consumes the click and SpinEnd repeats it after the server
	/// answers.
	/// </summary>
	void ClickCheckBoxMoneyGold() // event if check box gold has checked
	{
		AutoMode = false;
		curentSoundType = ClickSource.toggleGold;
		if(SlotWindowClicked())
			return;
		World.PlayFx("bet");
		labelWin.UpdateLocale();
		scroll_type = Currency.gold;
		OnScrollSliderChange();
	}
	
	void ClickCheckBoxMoneyShroo() // event if check box Shroo has checked
	{
		AutoMode = false;
		curentSoundType = ClickSource.toggleShroo;
		if(SlotWindowClicked())
			return;
		World.PlayFx("bet");
		labelWin.UpdateLocale();
		scroll_type = Currency.shrooms;
		OnScrollSliderChange();
	}
	
	/// <summary>
	/// Rebuilds both bet lists from the current balances and resizes the slider for the selected
	/// currency, keeping the old step clamped into range.
	/// </summary>
	void CalcCoinsOnSlider()
	{
		GetStepsMoney( ref gold_moneys, fCharInfo.GetGold() );
		GetStepsMoney( ref shrooms_moneys, fCharInfo.GetExperience() );

		// The previous step is read before NumberOfSteps changes, so the chosen bet survives a
		// balance change when it is still in range.
		int last_step = moneySlider.currentStep;
	
		if(scroll_type==Currency.gold)
			moneySlider.NumberOfSteps = gold_moneys.Count;
		else
			moneySlider.NumberOfSteps = shrooms_moneys.Count;
		
		// Если слайдеры не нужны
		if(moneySlider.NumberOfSteps <= 1)
		{
			// With zero or one option the slider is locked on a single step; moneyStep becomes 0
			// when there are no options and 1 when the only option is the bet of 1 (a balance of
			// 1, 2 or 3).
			moneyStep = (moneySlider.NumberOfSteps == 0) ? 0 : 1;
			moneySlider.NumberOfSteps = 1;
			moneySlider.SetCurrentStep(0); // нужен для правильного отображения
			
			// закрываем ползунок от перемещения
			moneySlider.collider.isTrigger = true;
			//закрытия тумба слайдера
			moneySlider.thumb.collider.isTrigger = true;
		}
		else
		{
			moneySlider.SetCurrentStep(Mathf.Clamp(last_step, 0, moneySlider.NumberOfSteps - 1));
			moneySlider.collider.isTrigger = false;
			moneySlider.thumb.collider.isTrigger = false;
		}
	}

	/// <summary>
	/// Same calculation as CalcCoinsOnSlider, but it sets the step through SetCurrentStepMsg and
	/// refreshes the bet label afterwards.
	/// </summary>
	void CalcCoinsOnSliderNotify()
	{
		GetStepsMoney( ref gold_moneys, fCharInfo.GetGold() );
		GetStepsMoney( ref shrooms_moneys, fCharInfo.GetExperience() );

		int last_step = moneySlider.currentStep;
	
		if(scroll_type==Currency.gold)
			moneySlider.NumberOfSteps = gold_moneys.Count;
		else
			moneySlider.NumberOfSteps = shrooms_moneys.Count;
		
		// Если слайдеры не нужны
		if(moneySlider.NumberOfSteps <= 1)
		{
			moneyStep = (moneySlider.NumberOfSteps == 0) ? 0 : 1;
			moneySlider.NumberOfSteps = 1;
			moneySlider.SetCurrentStepMsg(0);
			
			moneySlider.collider.isTrigger = true;
			moneySlider.thumb.collider.isTrigger = true;
		}
		else
		{
			moneySlider.SetCurrentStepMsg(Mathf.Clamp(last_step, 0, moneySlider.NumberOfSteps - 1));
			moneySlider.collider.isTrigger = false;
			moneySlider.thumb.collider.isTrigger = false;
		}
		
		UpdateTextMoneyButton();
	}

	/// <summary>
	/// Returns early when the slider is locked, since its collider being a trigger means only one
	/// bet option exists.
	/// </summary>
	void ClickPrev()
	{
		AutoMode = false;
		curentSoundType = ClickSource.prevButton;
		if(SlotWindowClicked())
			return;
		World.PlayFx("bet");
		labelWin.UpdateLocale();
		if(moneySlider.collider.isTrigger)
			return;
		moneySlider.currentStep = moneySlider.currentStep - 1;
		OnSliderChange(moneySlider);
		if(onBetChanged != null)
			onBetChanged(null, null);
	}

	void ClickNext()
	{
		AutoMode = false;
		curentSoundType = ClickSource.nextButton;
		if(SlotWindowClicked())
			return;
		World.PlayFx("bet");
		labelWin.UpdateLocale();
		if(moneySlider.collider.isTrigger)
			return;
		moneySlider.currentStep = moneySlider.currentStep + 1;
		OnSliderChange(moneySlider);
		if(onBetChanged != null)
			onBetChanged(null, null);
	}

	/// <summary>
	/// Handles the end of a slider drag: a drag made by hand turns auto mode off, and listeners
	/// hear of the bet change before the bet is applied.
	/// </summary>
	void OnSliderChangeEnd(UISlider sender)
	{
		if(sender.handMadeClick)
		{
			AutoMode = false;
			sender.handMadeClick = false;
		}
		if(onBetChanged != null)
			onBetChanged(null, null);
		World.PlayFx("bet");
		OnSliderChange(sender);
	}

	/// <summary>
	/// Reads the bet at the slider's current step for the selected currency; moneyStep keeps its
	/// old value when the step is at or past the list's end.
	/// </summary>
	void OnSliderChange(UISlider sender)
	{
		if(sender.handMadeClick)
		{
			AutoMode = false;
			sender.handMadeClick = false;
		}
		curentSoundType = ClickSource.slider;
		if(SlotWindowClicked())
			return;
		labelWin.UpdateLocale();
		switch (scroll_type) 
		{
		case Currency.gold:
			if (gold_moneys.Count > sender.currentStep)
				moneyStep = gold_moneys[sender.currentStep];
			break;
		case Currency.shrooms:
			if (shrooms_moneys.Count > sender.currentStep)
				moneyStep = shrooms_moneys[sender.currentStep];
			break;
		}
		UpdateTextMoneyButton();
		RefreshWinMoneyColor();
	}
	
	/// <summary>
	/// Shows the bet in the currency's color with its icon and broadcasts it to child objects
	/// through "SetBet".
	/// </summary>
	void UpdateTextMoneyButton()
	{
		labelBet.text = Locale.GetText(1272) + " " + (scroll_type==Currency.gold ? ColorManager.GetColorHTML(EColor.gold) : ColorManager.GetColorHTML(EColor.shrooms)) + World.GetText(moneyStep) + "[-]" + (scroll_type==Currency.gold ? " [i:i_gold]" : " [i:i_shroo]");
		// Every child component with a SetBet method receives the new bet.
		gameObject.BroadcastMessage("SetBet", (object)moneyStep);
	}

	void RefreshTokensLabel()
	{
		labelTokens.text = "[i:i_token] " + fCharInfo.GetMoney4().ToString();
	}
	
	/// <summary>
	/// Sets haveJackpotBonus when the bet reaches the server's minimum for the selected currency,
	/// and adds that currency's extra jackpot amount to the label.
	/// </summary>
	void RefreshWinMoneyColor()
	{
		string ss = string.Empty;
        haveJackpotBonus = false;
		if(scroll_type==Currency.gold && moneyStep >= min_bet_money1)
		{
			ss = " + "+money1; // дополнительная награда в голде
            haveJackpotBonus  = true;
		}
		if(scroll_type==Currency.shrooms && moneyStep >= min_bet_money2)
		{
			ss = " + "+money2; // дополнительная награда в шрумах
            haveJackpotBonus  = true;
		}
		// Jackpot shown is coefficient times bet; e.g. a comb_01 coefficient of 100 with a bet of
		// 5 shows "500" plus the bonus when the minimum bet is met.
		labelJackpot.text = (JackpotWinning * moneyStep).ToString() + ss + "[-]" + (scroll_type==Currency.gold ? "[i:i_gold]" : "[i:i_shroo]");
	}
	
	/// <summary>
	/// Builds bet steps 1–5 times powers of ten up to half the balance, with the last step clamped
	/// to exactly half; a balance of 100 gives 1,2,3,4,5,10,20,30,40,50, a balance of 7 gives
	/// 1,2,3, and 0 gives an empty list.
	/// </summary>
	void GetStepsMoney(ref List<int> lst, int moneyCount)
	{
		lst = new List<int>();
		
		// A balance of 1 is handled apart because half of it is 0 in integer division, which the
		// loop could never reach.
		if(moneyCount == 0)
			return;
		
		if(moneyCount == 1)
		{
			lst.Add(1);
			return;
		}
		
		int de = 0;
		int mm = 1;
		bool stop = false;
		
		// Each pass tries five multiples of mm and stops as soon as one reaches half the balance;
		// otherwise mm grows tenfold.
		while(true)
		{
			for(int i = 1; i < 6; i++)
			{
				lst.Add((int)(i * mm));
			
				// A step that goes past half the balance is cut back to half, e.g. balance 9: 1,
				// 2, 3, 4 (4 equals 9/2 and ends the list).
				if(i * mm > moneyCount / 2)
				{
					lst[lst.Count - 1] = (int)moneyCount / 2;
					stop = true;
					break;
				}
				
				if(i * mm == moneyCount / 2)
				{
					lst[lst.Count - 1] = (int)moneyCount / 2;
					stop = true;
					break;
				}
					
				de++;
			}
			
			if(stop)
				break;
			
			// Moves to the next decade: 1..5, then 10..50, then 100..500.
			mm *= 10;
		}
		
	}

	/// <summary>
	/// Leaves all three stop buttons blocked, gray and unchecked, since the middle enabling pass is
	/// what unchecks them.
	/// </summary>
	void ResetStopButtons()
	{
		SetActiveSlotPanel(false);
		SetActiveSlotPanel(true);
		SetActiveSlotPanel(false);
	}

	/// <summary>
	/// Gate for every control: returns true when a win is pending and the click must not act now;
	/// on the first such click it closes any mini-game and sends the finish request whose reply
	/// runs SpinEnd.
	/// </summary>
	bool SlotWindowClicked()
	{
		// Win already cleared but still waiting for the finish reply, so further clicks are
		// swallowed.
		if(currentWinCount > 0 && !win)
			return true;
		
		if(currentWinCount > 0 && win)
		{
			win = false;
			if(canMiniBonusGame)
			{
				canMiniBonusGame = false;
				gamblingHandler.CloseMiniGame();
				gamblingHandler.DestroyDoubleSound();
			}
			RefreshBlockSlotPanel(false);
			// The click that dismissed the win is replayed by SpinEnd from curentSoundType once
			// the server confirms.
			Packet p = new SlotMachineFinishPacket();
			ServerHandler.QueuePacketWithCallback(p, new EventHandler(SpinEnd));
			return true;
		}
		return false;
	}
    
    /// <summary>
    /// A null sender marks a replay from SpinEnd, which keeps auto mode on; a real button click
    /// turns it off.
    /// </summary>
    private void SpinClick(object sender) 
    {
       if (sender != null) 
            AutoMode = false;
		
		if( onSpinStarted != null )
			onSpinStarted(null, null);
		
		curentSoundType = ClickSource.spin;
		if(SlotWindowClicked())
			return;
		
		SpinProcess();
	}
	
	/// <summary>
	/// Checking the auto button starts a spin at once; later spins come from the timers set in
	/// PauseInSeconds.
	/// </summary>
	void SpinAutoClick(bool isChecked)
	{
		if(isChecked)
		{
			AutoMode = true;
		
			if( onSpinStarted != null )
				onSpinStarted(null, null);
		
			curentSoundType = ClickSource.spin;
			if(SlotWindowClicked())
				return;
			
			SpinProcess();
		}
		else
		{
			AutoMode = false;
		}
	}

    /// <summary>
    /// Called by name as the TweenValue finish callback, and only spins again if auto mode is still
    /// on.
    /// </summary>
    private void OnSlotsStopAuto()
    {
        if (AutoMode == true)
        {
            SpinAutoClick(true);
        }
    }
	
	/// <summary>
	/// Starts the reel animation right away, before the server reply, then sends the bet as gold or
	/// shrooms with the other amount at zero.
	/// </summary>
	void SpinProcess()
	{
		World.IsSlotSpinning = true;
		labelWin.text = string.Empty; // сброс сообщения о выйгрыше!
		gameObject.BroadcastMessage( "ResetWinCombination" ); // Сброс светящихся комбинаций
		ResetStopButtons();
		
		RefreshBlockSlotPanel(false);
		//Анимация того что барабаны крутятся:D 
		spin1.Play();
		spin2.Play();
		spin3.Play();
		if(!World.GetCharacter().InTutorial) // если не в тутор
		{
			// Only the selected currency carries the bet, e.g. gold with moneyStep 10 sends (10,
			// 0).
			int g = scroll_type == Currency.gold ? moneyStep : 0;
			int s = scroll_type == Currency.shrooms ? moneyStep : 0;
			Packet p = new SlotMachineStartPacket(g , s); // отправка запроса на сервер как и остальные
            ServerHandler.QueuePacketWithCallback(p, new EventHandler(OnSlotsSpinSuccess));
		}
		else
		{
			//Симуляция ответа сервера для саиТутора:

			Dictionary<string, System.Object> test_params = new Dictionary<string, System.Object>();
 			// In the tutorial no request is sent; a fixed reply with result 8, 4, 4, a tutorial
 			// win and combination comb_11 is passed straight to OnSlotsSpinSuccess.
 			ArrayList test_result = new ArrayList(){
				8,
				4,
				4
			};
			test_params.Add("result", test_result);
			test_params.Add("tutorial_win", 1);
            test_params.Add("combination", "comb_11");            
			
			OnSlotsSpinSuccess(test_params, null);
		}
	}

	/// <summary>
	/// Reply to the finish request: clears the pending win, unblocks the panel, then repeats the
	/// action that dismissed the win.
	/// </summary>
	private void SpinEnd(object sender, EventArgs e) 
	{		
		// Unity's overloaded equality makes this true when the component was destroyed before the
		// reply arrived.
		if (this == null) return;
		// Запрос успешно отработал
		gameObject.BroadcastMessage( "ResetWinCombination" ); // Сброс светящихся комбинаций
		World.PlayFx( "cash" );
		// Must be reset before the replay, or SlotWindowClicked would block the repeated action
		// again.
		currentWinCount = 0;
		RefreshBlockSlotPanel(true);
		// The spinning flag is cleared for bet changes but not for a replayed spin, which starts a
		// new spin itself.
		switch (curentSoundType)
		{
		case ClickSource.nextButton:
			ClickNext();
			World.IsSlotSpinning = false;
			break;
		case ClickSource.prevButton:
			ClickPrev();
			World.IsSlotSpinning = false;
			break;
		case ClickSource.slider:
			OnSliderChange(moneySlider);
			World.IsSlotSpinning = false;
			break;
		case ClickSource.spin:
			// Null sender keeps auto mode on, so auto play continues past a win.
			SpinClick(null);
			break;
		case ClickSource.toggleGold:
			ClickCheckBoxMoneyGold();
			World.IsSlotSpinning = false;
			break;
		case ClickSource.toggleShroo:
			ClickCheckBoxMoneyShroo();
			World.IsSlotSpinning = false;
			break;
		}
		// Afterwards the slider is recalculated for the balance that the finished win changed.
		OnScrollSliderChange();
		labelWin.text = string.Empty;
	}
	
	/// <summary>
	/// Stops reel 1 early on the target from the server reply; the button is only enabled after
	/// that reply has set s1.
	/// </summary>
	void Stop1Click()
	{
		if(spin1.isPlaying)
			spin1.StopOnSlot(s1, 3, new ElementBase.ClickEventDelegate(OnSpinSlotStop));
		
		World.PlayFx( "stopreel1" );
		
		stopBtn1.collider.isTrigger = true;
	}
	void Stop2Click()
	{
		if(spin2.isPlaying)
			spin2.StopOnSlot(s2, 3, new ElementBase.ClickEventDelegate(OnSpinSlotStop));
			
		World.PlayFx( "stopreel2" );
		stopBtn2.collider.isTrigger = true;
	}
	void Stop3Click()
	{
		if(spin3.isPlaying)
			spin3.StopOnSlot(s3, 3, new ElementBase.ClickEventDelegate(OnSpinSlotStop));
		
		World.PlayFx( "stopreel3" );
		stopBtn3.collider.isTrigger = true;
	}
	
	// Запрос информации о состоянии джекпотов.
	private void RequestForJackpotInfo()
    {
		// Requests jackpot amounts, minimum jackpot bets and combination coefficients; the reply
		// is handled in OnSlotInfoReceived.
		Packet p = new SlotMachineIndexPacket();
		ServerHandler.QueuePacketWithCallback(p, new EventHandler(OnSlotInfoReceived));
	}
	
	/// <summary>
	/// Parses the jackpot data and the coefficients of comb_01 to comb_11, pushes each coefficient
	/// to the matching scene object, then refreshes the labels and the panel.
	/// </summary>
	internal void OnSlotInfoReceived(object sender, EventArgs e)
    {
        if (this == null || sender == null) return;
		
		Dictionary<string, System.Object> msg = (Dictionary<string, System.Object>) sender;
		
		if( msg.ContainsKey("jackpot") )
		{
			Dictionary<string, System.Object> jackpot = (Dictionary<string, System.Object>) msg["jackpot"];
			if( jackpot.ContainsKey("money1") )
				money1 = (int)jackpot["money1"];
			
			if( jackpot.ContainsKey("money2") )
				money2 = (int)jackpot["money2"];
			
			if( jackpot.ContainsKey("min_bet_money1") )
				min_bet_money1 = (int)jackpot["min_bet_money1"];
			
			if( jackpot.ContainsKey("min_bet_money2") )
				min_bet_money2 = (int)jackpot["min_bet_money2"];
		}
		
		if( msg.ContainsKey("combinations") )
		{
			Dictionary<string, System.Object> combinations = (Dictionary<string, System.Object>) msg["combinations"];
			if ( combinations != null )
			{
				// Only combinations that exist both in the scene and in the reply are updated.
				for (int combInd = 1; combInd <= 11 ; combInd ++) 
				{
					string CombName = "comb_" + combInd.ToString().PadLeft(2, '0');
					GameObject g = GameObject.Find(CombName);
					if (g != null && combinations.ContainsKey(CombName) ) 
					{
						WinCombinationHandler wstop = g.GetComponent<WinCombinationHandler>();
						if(wstop != null)
						{
							wstop.SetCoeff( (int)combinations[CombName] );
						}
						// comb_01 is the jackpot, so its coefficient also feeds the jackpot label.
						if( CombName== "comb_01" )
						{
							JackpotWinning = (int)combinations["comb_01"];
						}
					}
				}
			}
		}
        RefreshWinMoneyColor();
        OnScrollSliderChange();
	}
	
	// Обрабатываем выигрышную комбинацию.
	private void OnSlotsSpinSuccess(object sender, EventArgs e)
    {
        // A null sender means the request failed: a connection error is shown and the screen is
        // left.
        if (this == null) return;
		
		// Отработал запрос на сервер
		if (sender == null)
        {
            ServerHandler.ShowConnectionError(false);
			World.GoBackScreen();
			return;
		} 
		
		if( !(sender is Dictionary<string, System.Object>) ) 
			return;  
		
		Dictionary<string, System.Object> msg = (Dictionary<string, System.Object>) sender;
		win = false;
		WinCombination = string.Empty;
		canMiniBonusGame = false;
		Winning = 0;
		// In the tutorial the simulated "tutorial_win" key alone marks a win.
		if (World.GetCharacter().InTutorial && msg.ContainsKey("tutorial_win"))
			win = true;
		
		if( msg.ContainsKey("result") )
		{
			// Three reel targets are read by index, so "result" needs at least three integers.
			ArrayList r = (ArrayList)msg["result"];
			s1 = (int)r[0];
			s2 = (int)r[1];
			s3 = (int)r[2];
		}
		
		if( msg.ContainsKey("jackpot") )
		{
			Dictionary<string, System.Object> jackpot = (Dictionary<string, System.Object>) msg["jackpot"];
			if( jackpot.ContainsKey("money1") )
				money1 = (int)jackpot["money1"];
			
			if( jackpot.ContainsKey("money2") )
				money2 = (int)jackpot["money2"];
			
			if( jackpot.ContainsKey("min_bet_money1") )
				min_bet_money1 = (int)jackpot["min_bet_money1"];
			
			if( jackpot.ContainsKey("min_bet_money2") )
				min_bet_money2 = (int)jackpot["min_bet_money2"];
			
			RefreshWinMoneyColor(); 
		}
		
		if( msg.ContainsKey("can_play_mini") )
			canMiniBonusGame = (bool)msg["can_play_mini"];
		
		if( msg.ContainsKey("combination") && msg["combination"].GetType() == typeof(System.String))
		{
			win = true;
			
			WinCombination = (string) msg["combination"];
            // The jackpot only counts as won when comb_01 came up and the bet met the minimum
            // computed in RefreshWinMoneyColor.
            jackpotWon = WinCombination == "comb_01" ? haveJackpotBonus : false;
			lastCombinationNumber = ExtractCombID(WinCombination);
			// Combinations numbered up to 9, other than comb_01, arm the tutorial handler that
			// runs after the reels stop.
			if (lastCombinationNumber <= 9 && WinCombination != "comb_01")
				ev_4star = Slot4StarHandler;
			
			GameObject result = GameObject.Find(WinCombination);
			if (result != null) 
			{
				WinCombinationHandler wstop = result.GetComponent<WinCombinationHandler>();
				if(wstop != null)
				{
					// The win sum comes from the combination's handler in the scene, not from the
					// reply.
					currentWinCount = wstop.sum;
				}
			}	
		}
		
		// Picks the music for the gamble mini-game; comb_02 has its own track and all others use
		// "double_sound".
		if(canMiniBonusGame)
		{	
			switch(WinCombination)
			{
				// Размен бонусов
			case "comb_01":
				gamblingHandler.curentgambligMusic = "double_sound";
				break;
				// Три грибочка	
			case "comb_02":
				gamblingHandler.curentgambligMusic = "10_3mushes";
				break;
			default:
				gamblingHandler.curentgambligMusic = "double_sound";
				break;
			}
		}
		
		if(msg.ContainsKey("won_money4")) 
		{
			Winning = (int)msg["won_money4"];
		}
		
		// All reels get their targets; each stop callback checks whether the last reel has
		// stopped.
		spin1.StopOnSlot(s1, 6, new ElementBase.ClickEventDelegate(OnSpinSlotStop));
		spin2.StopOnSlot(s2, 12, new ElementBase.ClickEventDelegate(OnSpinSlotStop));
		spin3.StopOnSlot(s3, 18, new ElementBase.ClickEventDelegate(OnSpinSlotStop));
		
		// Stop buttons are enabled only now, once the targets are known.
		SetActiveSlotPanel(true);
	}
	
	/// <summary>
	/// Runs for every reel that stops, by itself or through its stop button.
	/// </summary>
	private void OnSpinSlotStop( object sender, EventArgs e )
	{
		World.PlayFx( "stopreel_self" );		
		CheckAllSlotsStopAndSetCombination();
	}
	
	/// <summary>
	/// Finishes a spin once all three reels have stopped: shows the result, then opens the
	/// mini-game, ends the spin, or shows the jackpot dialog.
	/// </summary>
	private void CheckAllSlotsStopAndSetCombination()
    {
		// Earlier reels return here; only the last reel to stop gets past this check.
		if (spin1.isPlaying || spin2.isPlaying || spin3.isPlaying)
			return;
		
		if(ev_4star != null)
			ev_4star(null, null);
		
		if( onReelsStopped != null )
			onReelsStopped(null, null);
		
		// In auto mode each PauseInSeconds call starts a timer that spins again when it finishes.
		PauseInSeconds(autoModeTime);
		
		if(win == false)
		{
			ResetStopButtons();
			RefreshBlockSlotPanel(true);
			OnScrollSliderChange();
			labelWin.UpdateLocale();
			World.IsSlotSpinning = false;
		}
		else
		{   
			// Child objects light up the winning combination through "SetWinCombination".
			gameObject.BroadcastMessage( "SetWinCombination", (object) WinCombination );
			ShowMessageWin();
			
			// With a mini-game available the panel is unblocked and the gamble opens; the pending
			// win stays until a click or EndGamblingByTimer closes it.
			if(canMiniBonusGame)
			{
    			PauseInSeconds(autoModeTimeGambling);
				RefreshBlockSlotPanel(true);
				ButtonGamblingClick();
			}
			else
			{
				PauseInSeconds(autoModeTimeWin);
				gamblingHandler.CloseMiniGame();
					
				CalcCoinsOnSlider();
				
                // Without a jackpot the spin ends here; the win stays shown until the next click
                // sends the finish request.
                if(!jackpotWon)
				{
					World.IsSlotSpinning = false;
					RefreshBlockSlotPanel(true);
				} 
				else 
				{
					// Jackpot: auto mode stops and a dialog shows the win sum plus the currency's
					// extra amount, e.g. sum 500 with money1 200 shows "500+200".
					AutoMode = false;
                    string content = Locale.GetText(1291);
    
					string color_jackpot = ColorManager.GetColorHTML( (EColor)(scroll_type==Currency.gold ? (int)EColor.gold : (int)EColor.shrooms) );
					content = content.Replace( "&value", color_jackpot + currentWinCount + "+" + (scroll_type==Currency.gold ? money1 : money2).ToString() + "[-]" );
                    if (scroll_type == Currency.gold)
                        content = content.Replace("[i:i_shroo]", "[i:i_gold]");
                    WrapWndParams p = new WrapWndParams()
                    {
						IconName = scroll_type == Currency.gold ? "ib_jackpot_gold" : "ib_jackpot",
                        Message = Locale.GetText(1292),                        
                        Caption = content,
                        sound = EDialogSound.ui_uspeh,
                        WindowId = 654,
                        ResultHandler = new ButtonResultHandler(ButtonJackpotClickOk)
                    };
                    Dlg.ShowDialogWindowNGUI(p);

					World.PlayFxCicle( "11_3artifacts" );
                    
                    // Returns with the panel still blocked, since the dialog's OK handler leaves
                    // the screen.
                    return;
				}
			}
		}
	}

	/// <summary>
	/// Does nothing outside auto mode, so manual play never chains spins.
	/// </summary>
	private void PauseInSeconds(float time)
	{
		if (!AutoMode) return;
		TweenValue tweenValueScript;
		// The tween runs from 0 to 1 over the given seconds and calls OnSlotsStopAuto on this
		// object when done.
		tweenValueScript = TweenValue.Begin( this.gameObject, time, 1f);
		tweenValueScript.from = 0f;
		tweenValueScript.eventReceiver = this.gameObject;
		tweenValueScript.callWhenFinished = "OnSlotsStopAuto";
	}

    /// <summary>
    /// Closes the jackpot dialog by leaving the screen and clearing the spinning flag.
    /// </summary>
    private bool ButtonJackpotClickOk(object sender, EButton btn)
    {
        World.GoBackScreen();
        World.IsSlotSpinning = false;
        return true;
    }
	
    /// <summary>
    /// Shows a given amount as the win line in the currency's color with its icon.
    /// </summary>
    private void OnSetValueWinSum(int val)
    {
		labelWin.text = Locale_PhoenixFix + " " + (scroll_type==Currency.gold ? ColorManager.GetColorHTML(EColor.gold) : ColorManager.GetColorHTML(EColor.shrooms)) + val.ToString() + "[-] " + (scroll_type==Currency.gold ? "[i:i_gold]" : "[i:i_shroo]");
    }
    
    	// GAMBLING
	private void ButtonGamblingClick()
	{
		// Opens the gamble mini-game for the current win.
		gamblingHandler.OpenMiniGame();
	}
	
	/// <summary>
	/// Ends the gamble when its timer runs out: the click source is set to the current currency's
	/// toggle so SpinEnd replays that toggle and the currency stays the same.
	/// </summary>
	internal void EndGamblingByTimer()
	{
		if( World.UseDebugLog )
			UnityEngine.Debug.LogWarning( "EndGamblingByTimer" );
		
		RefreshBlockSlotPanel(false);
		// Both branches close the win through SlotWindowClicked; only the recorded action differs.
		if(scroll_type==Currency.gold)
		{
			curentSoundType = ClickSource.toggleGold;
			SlotWindowClicked(); // Закрыть окно выйгрыша
		}
		else
		{
			curentSoundType = ClickSource.toggleShroo;
			SlotWindowClicked(); // Закрыть окно выйгрыша
		}
		gamblingHandler.CloseMiniGame();
		gamblingHandler.ResetGamblingToZero();
		gamblingHandler.DestroyDoubleSound();
	}
	
	private void InitWin()
    {
		OnSetValueWinSum(moneyStep);
    }

	private void ResetWin()
    {
		labelWin.UpdateLocale();
		gameObject.BroadcastMessage( "ResetWinCombination" ); 
    }
	
	/// <summary>
	/// A won gamble doubles the pending win, e.g. 40 becomes 80, and reopens the mini-game for
	/// another round.
	/// </summary>
	internal void WinGambling()
	{
		gamblingHandler.CloseMiniGame();
		gamblingHandler.OpenMiniGame();
		currentWinCount *= 2;
		ShowMessageWin();

		if (World.Progression.IsFlagClear("GAMBLING") && !World.Progression.IsFlagClear(TutorialFlag.TUTOR_CANCEL) && !World.Progression.IsFlagClear("GAMBLING_CLICK"))
		{
			AutoMode = false;
			World.CheckTutorialStep(50u);
		}
	}
	
	/// <summary>
	/// A lost gamble wipes the pending win and unblocks the panel directly, with no finish request
	/// sent.
	/// </summary>
	internal void LooseGambling()
	{
		gamblingHandler.CloseMiniGame();
		gamblingHandler.ResetGamblingToZero();
		gamblingHandler.DestroyDoubleSound();
		
		gameObject.BroadcastMessage( "ResetWinCombination" );
		currentWinCount = 0;
		ShowMessageWin();
		
		ResetStopButtons();
		RefreshBlockSlotPanel(true);
		OnScrollSliderChange();

		if (World.Progression.IsFlagClear("GAMBLING") && !World.Progression.IsFlagClear(TutorialFlag.TUTOR_CANCEL) && !World.Progression.IsFlagClear("GAMBLING_CLICK"))
		{
			AutoMode = false;
			World.CheckTutorialStep(51u);
		}
		World.IsSlotSpinning = false;
	}
	
	/// <summary>
	/// Builds the win line from currentWinCount, adding the token bonus when Winning is above zero.
	/// </summary>
	private void ShowMessageWin()
	{
		string bonus_txt = string.Empty;
		if(Winning > 0)
			bonus_txt = " + [i:i_token] " + ColorManager.GetColorHTML(EColor.gold) + Winning.ToString() + "      ";
		labelWin.text = Locale_PhoenixFix + " " + (scroll_type==Currency.gold ? ColorManager.GetColorHTML(EColor.gold) : ColorManager.GetColorHTML(EColor.shrooms)) + currentWinCount.ToString() + "[-] " + (scroll_type==Currency.gold ? "[i:i_gold]" : "[i:i_shroo]") + bonus_txt;
	}
	
	/// <summary>
	/// Unsubscribes from balance changes, removes the looping jackpot effect, and tells the server
	/// the session ended unless SlotWindowClicked already sent that request.
	/// </summary>
	void OnDestroy()
    {
		if (World.Instance != null && World.GetCharacter() != null)
        {
			World.GetCharacter().RemoveGoldChanged(new ProgressCallback(OnGoldChanged));
			World.GetCharacter().RemoveExperienceChanged(new ProgressCallback(OnExperienceChanged));
			isSlotActive = false;

			// Looks up the object created by PlayFxCicle for the jackpot effect by its name.
			GameObject impr = GameObject.Find("FX: 11_3artifacts");
			if (impr != null)
				Destroy(impr);

			// SlotWindowClicked returns true when a win is pending, and in that case it handles
			// the finish request itself.
			if (!SlotWindowClicked())
			{
				Packet p = new SlotMachineFinishPacket();
				ServerHandler.QueuePacket(p);
			}

			World.IsSlotSpinning = false;
		}
	}

	private void OnGoldChanged(int old, int delta)
	{
	}

	private void OnExperienceChanged(int old, int delta)
	{
	}
	
	/// <summary>
	/// Returns the number after "comb_", e.g. "comb_07" gives 7.
	/// </summary>
	int ExtractCombID(string comb) 
	{
		string abc = comb.Replace("comb_", string.Empty);
		int ret = 9; 
		Int32.TryParse(abc, out ret);
		return ret;
	}
	
    /// <summary>
    /// Runs once after the reels stop on an eligible win and moves the slot machine tutorial on,
    /// reaching step 48 through Btn_Slot_NotHaveMushrooms outside the tutorial.
    /// </summary>
    void Slot4StarHandler(object sender, EventArgs e) 
    {
        // Cleared first so the handler fires only for the spin that armed it.
        ev_4star = null;  
        if (World.Progression.IsFlagClear("SLOTMACHINE") && !World.Progression.IsFlagClear(TutorialFlag.TUTOR_CANCEL))
        {
            // Toggles the SLOT_MACHINE_BEGIN flag: reset when set, added when clear.
            if (!World.Progression.IsFlagClear("SLOTMACHINE_BEGIN"))
            {
                World.Progression.Reset(TutorialFlag.SLOT_MACHINE_BEGIN);
            }
            else
            {
                World.Progression.AddFlag(TutorialFlag.SLOT_MACHINE_BEGIN);
            }

            if (World.Progression.IsFlagClear(TutorialFlag.GAMBLING))
            { 
                return;
            }
            if (fCharInfo.InTutorial == false)
            {
                Btn_Slot_NotHaveMushrooms(null, null);
            }
        }
    }

    /// <summary>
    /// Stops auto play and moves the tutorial to step 48.
    /// </summary>
    void Btn_Slot_NotHaveMushrooms(object sender, EventArgs e)
    {
        AutoMode = false;
        World.CheckTutorialStep(48u);
    }

    void Btn_JackpotWin(object sender, EventArgs e)
    {
        AutoMode = false;
        World.CheckTutorialStep(51u);
    }

    void GamblingClickBtn(object sender, EventArgs e)
    {
        AutoMode = false;
        World.CheckTutorialStep(50u);
    }

	// ENUMERATORS
	private enum ClickSource // Тип последнего события
	{	
		/// <summary>
		/// Values match the control that last acted, which SpinEnd replays.
		/// </summary>
		invalid        = 0,
		prevButton     = 1,
		nextButton     = 2,
		slider         = 3,
		spin           = 4, //кнопка спин
		toggleGold     = 5, // на золото
		toggleShroo    = 6, // на шрумы
	}

	/// <summary>
	/// Currency of the bet; shrooms bets use the character's experience value as the balance.
	/// </summary>
	private enum Currency //Тип валюты
	{
		gold,
		shrooms
	}
}
