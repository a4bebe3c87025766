/*
 * Drives the game HUD. Start finds its labels, bars and panels by name, fills them from
 * World.Instance.Character, and registers change callbacks on the character that keep them
 * current. SetHudState chooses one of several layouts by toggling the hud, avatar and back panels
 * and the frame. It then refreshes the notification icon, which shows only in the back layouts.
 * Button handlers send the player to screens or open dialogs, and Update writes the timer label
 * every frame. Notifications are kept in a list and cycle through the info icon with a fade tween;
 * each finished fade moves to the next entry.
 */
using UnityEngine;

public class HudHandler : MonoBehaviour
{
	private UIProgressBarColored progress;
	private UIProgressBarColored life;
	private UIProgressBarColored energy;
	private UILabel moneyLabel;
	private UILabel moneyShroomsLabel;
	private UILabel labelLevel;
	private UILabel tooltipGold;
	private UILabel tooltipShrooms;
	private UILabel tooltipExp;
	private UILabel tooltipLife;
	private UILabel tooltipEnergy;
	private UILabel labelTimer;
	private UILabel labelMessCount;
	private UILabel labelOnlineCount;

	private Transform hud;
	private Transform hudAvatar;
	private Transform hudBack;
	private Transform hudTooltipGold;
	private Transform hudTooltipShrooms;
	private Transform hudTooltipExperience;
	private Transform hudTooltipLife;
	private Transform hudTooltipEnergy;

	[SerializeField]
	private Transform m_Frame;

	private GameObject settingsObj;

	 
	private UITexture avatarTexture;
	public UISprite AvatarBackground;
	public UISprite HelpBackground;

	public Transform HelpButton;
	public Transform ChatButton;

	public TimersHandler timersHandler;
	public UISprite InfoIcon;

	/// <summary>
	/// Starts as avatar, but Start switches to hide; RefreshNotificationIcon reads this value to
	/// decide whether the icon shows.
	/// </summary>
	private HudMode mode = HudMode.avatar;

	/// <summary>
	/// The order of this list sets the display order of the cycle. AddNotification keeps entries
	/// unique.
	/// </summary>
	private System.Collections.Generic.List<ENotificationType> notifIcons = new System.Collections.Generic.List<ENotificationType>();
	/// <summary>
	/// Position in notifIcons of the icon being shown; OnAlfaFinish wraps it to 0.
	/// </summary>
	private int indexNotif;

	/// <summary>
	/// When it has subscribers, OnClickBack raises it instead of the current screen's back handler.
	/// </summary>
	internal event System.EventHandler BackPressed;

	/// <summary>
	/// Destroys the settings dialog whose handle OnClickSettings stored.
	/// </summary>
	private void preclean()
	{
		Destroy(settingsObj);
	}

	#region Init&Get

	private void Start()
	{
		// Runs before the lookups while mode is still avatar, so the info icon is only hidden
		// here.
		this.RefreshNotificationIcon();
		// GameObject.Find only returns active objects, so these named objects must be active when
		// Start runs. That is why the back panel and tooltips are deactivated only after the
		// lookups.
		this.progress = GameObject.Find("PrBar_experience").GetComponent<UIProgressBarColored>();
		this.life = GameObject.Find("PrBar_life").GetComponent<UIProgressBarColored>();
		this.energy = GameObject.Find("PrBar_energy").GetComponent<UIProgressBarColored>();
		this.moneyLabel = GameObject.Find("Label_gold").GetComponent<UILabel>();
		this.moneyShroomsLabel = GameObject.Find("Label_shrooms").GetComponent<UILabel>();
		this.labelLevel = GameObject.Find("Label_level").GetComponent<UILabel>();
		this.tooltipGold = GameObject.Find("LabelTooltipGold").GetComponent<UILabel>();
		this.tooltipShrooms = GameObject.Find("LabelTooltipShrooms").GetComponent<UILabel>();
		this.tooltipExp = GameObject.Find("LabelTooltipExperience").GetComponent<UILabel>();
		this.tooltipLife = GameObject.Find("LabelTooltipLife").GetComponent<UILabel>();
		this.tooltipEnergy = GameObject.Find("LabelTooltipEnergy").GetComponent<UILabel>();
		this.labelTimer = GameObject.Find("LabelTimer").GetComponent<UILabel>();
		this.labelMessCount = GameObject.Find("LabelMessagesCount").GetComponent<UILabel>();
		this.labelOnlineCount = GameObject.Find("LabelOnline").GetComponent<UILabel>();
		this.avatarTexture = GameObject.Find("AvatarTexture").GetComponent<UITexture>();
		this.hud = GameObject.Find("Hud").transform;
		this.hudAvatar = GameObject.Find("HudAvatar").transform;
		this.hudBack = GameObject.Find("HudBack").transform;
		this.hudTooltipGold = GameObject.Find("TooltipGold").transform;
		this.hudTooltipShrooms = GameObject.Find("TooltipShrooms").transform;
		this.hudTooltipExperience = GameObject.Find("TooltipExperience").transform;
		this.hudTooltipLife = GameObject.Find("TooltipLife").transform;
		this.hudTooltipEnergy = GameObject.Find("TooltipEnergy").transform;
		this.hudBack.gameObject.SetActiveRecursively(false);
		this.hudTooltipGold.gameObject.SetActiveRecursively(false);
		this.hudTooltipShrooms.gameObject.SetActiveRecursively(false);
		this.hudTooltipExperience.gameObject.SetActiveRecursively(false);
		this.hudTooltipLife.gameObject.SetActiveRecursively(false);
		this.hudTooltipEnergy.gameObject.SetActiveRecursively(false);
		// Fills every widget once, then hides the whole HUD. The callbacks registered below keep
		// the values current afterwards.
		this.RefreshHud();
		this.SetHudState(HudMode.hide);
		World.Instance.Character.AddLevelChanged(new IntCallback(this.OnChangeLevel));
		World.Instance.Character.AddEnergyChanged(new ProgressCallback(this.OnChangeEnergy));
		World.Instance.Character.AddExperienceLevelChanged(new ProgressCallback(this.OnChangeExp));
		World.Instance.Character.AddNewMessageCountChanged(new System.EventHandler(this.OnChangeSpec));
		World.Instance.Character.AddLifeChanged(new ProgressCallback(this.OnChangeLife));
		World.Instance.Character.AddMoney4Changed(new ProgressCallback(this.OnChangeMoney4));
		World.Instance.Character.AddGoldChanged(new ProgressCallback(this.OnChangeGold));
		World.Instance.Character.AddPlayerNameChanged(new NameCallback(this.OnChangePlayerName));
		World.Instance.Character.AddExperienceChanged(new ProgressCallback(this.OnChangeGold2));
	}

	private void HideHudTooltip()
	{
		this.hudTooltipGold.gameObject.SetActiveRecursively(false);
		this.hudTooltipShrooms.gameObject.SetActiveRecursively(false);
		this.hudTooltipExperience.gameObject.SetActiveRecursively(false);
		this.hudTooltipLife.gameObject.SetActiveRecursively(false);
		this.hudTooltipEnergy.gameObject.SetActiveRecursively(false);
	}

	private void OnChangeLevel(int userLevel)
	{
		this.SetLevel(userLevel);
	}

	private void OnChangeLife(int life, int maxLife)
	{
		this.SetLife(life, maxLife);
	}

	private void OnChangeExp(int exp, int nextExp)
	{
		// The callback supplies only current and next experience, so the previous-level threshold
		// is read from the character.
		this.SetExperience(World.Instance.Character.PreviousLevelExperience, exp, nextExp);
	}
	private void OnChangeEnergy(int energy, int maxEnergy)
	{
		this.SetEnergy(energy, maxEnergy);
	}
	private void OnChangeMoney4(int i, int x)
	{
	}
	
	private void OnChangeGold(int old, int delta)
	{
		// The arguments are ignored and the total is read again from the character.
		this.SetGold(World.Instance.Character.GetGold());
	}
	private void OnChangeSpec(object sender, System.EventArgs e)
	{
		// Sender is unboxed as an int, so this event must be raised with a boxed int as sender;
		// any other sender throws InvalidCastException.
		SetMessagesCount((int)sender, labelMessCount);
	}

	private void OnChangeGold2(int old, int delta)
	{
		// Registered for experience changes, yet it redraws the shrooms label from GetExperience
		// and GetMoney3.
		this.SetShrooms(World.Instance.Character.GetExperience(), World.Instance.Character.GetMoney3());
	}
	private void OnChangePlayerName(string name)
	{
	}
	private void OnChangeUserName(object sender, System.EventArgs e)
	{
	}

	internal void RefreshHud()
	{
		// Quietly does nothing until both the world and its character exist.
		if (World.Instance == null)
			return;
		if (World.Instance.Character == null)
			return;

		var curUserData = World.Instance.Character;
		this.SetGold(curUserData.GetGold());
		this.SetShrooms(curUserData.GetExperience(), curUserData.GetMoney3());
		this.SetLevel(curUserData.GetLevel());
		// The experience bar uses GetSkillTotal as its current value, between the previous and
		// next level thresholds.
		this.SetExperience(curUserData.PreviousLevelExperience, curUserData.GetSkillTotal(), curUserData.NextLevelExperience);
		this.SetLife(curUserData.GetLife(), curUserData.GetMaxLife());
		this.SetEnergy(curUserData.GetEnergy(), curUserData.MaxEnergy);
		SetMessagesCount(curUserData.GetNewMessageCount(), labelMessCount);
		this.RefreshAvatar();
		this.SetOnline(World.GetHudValue());
	}
	#endregion
	#region UpdateParams
	internal void SetHudState(HudMode param)
	{
		// If Start has not cached the panels yet, it returns before storing the mode.
		if (this.hud == null)
			return;

		this.mode = param;
		switch (param)
		{
			case HudMode.hide:
				if (this.hud.gameObject.active)
				{
					this.hud.gameObject.SetActiveRecursively(false);
				}
				this.hudAvatar.gameObject.SetActiveRecursively(false);

				if (this.hudBack.gameObject.active)
				{
					this.hudBack.gameObject.SetActiveRecursively(false);
				}
				this.m_Frame.gameObject.SetActiveRecursively(false);
				break;
			case HudMode.avatar:
				if (!this.hud.gameObject.active)
				{
					this.hud.gameObject.SetActiveRecursively(true);
				}
				this.HideHudTooltip();
				this.hudAvatar.gameObject.SetActiveRecursively(true);
				// The avatar layout puts the chat button at height 116 and back_chat puts it at
				// 154. The other layouts leave it wherever it was last placed.
				Vector3 localPosAvatar = this.ChatButton.transform.localPosition;
				localPosAvatar.y = 116;
				this.ChatButton.transform.localPosition = localPosAvatar;
				if (this.hudBack.gameObject.active)
				{
					this.hudBack.gameObject.SetActiveRecursively(false);
				}
				this.m_Frame.gameObject.SetActiveRecursively(true);
				break;
			case HudMode.back:
				if (!this.hud.gameObject.active)
				{
					this.hud.gameObject.SetActiveRecursively(true);
				}
				this.m_Frame.gameObject.SetActiveRecursively(false);
				this.HideHudTooltip();
				this.hudAvatar.gameObject.SetActiveRecursively(false);
				if (!this.hudBack.gameObject.active)
				{
					this.hudBack.gameObject.SetActiveRecursively(true);
				}
				// Calls UpdateLocale on every component under the back panel that defines it,
				// after the panel is active.
				this.hudBack.BroadcastMessage("UpdateLocale");
				break;
			case HudMode.back_chat:
				if (!this.hud.gameObject.active)
				{
					this.hud.gameObject.SetActiveRecursively(true);
				}
				this.m_Frame.gameObject.SetActiveRecursively(false);
				this.HideHudTooltip();
				if (this.hudAvatar.gameObject.active)
				{
					this.hudAvatar.gameObject.SetActiveRecursively(false);
				}
				if (!this.hudBack.gameObject.active)
				{
					this.hudBack.gameObject.SetActiveRecursively(true);
				}
				Vector3 pos = this.ChatButton.transform.localPosition;
				pos.y = 154;
				this.ChatButton.transform.localPosition = pos;
				this.ChatButton.gameObject.SetActiveRecursively(true);
				this.hudBack.BroadcastMessage("UpdateLocale");
				break;
			// The tutor layout leaves the frame and the chat button in their previous state.
			case HudMode.tutor:
				if (!this.hud.gameObject.active)
				{
					this.hud.gameObject.SetActiveRecursively(true);
				}
				this.HideHudTooltip();
				if (this.hudAvatar.gameObject.active)
				{
					this.hudAvatar.gameObject.SetActiveRecursively(false);
				}
				if (this.hudBack.gameObject.active)
				{
					this.hudBack.gameObject.SetActiveRecursively(false);
				}
				break;
			default:
				break;
		}

		// Icon visibility depends on the mode stored above, so this must run after the switch.
		this.RefreshNotificationIcon();

		// The timers panel is closed on every layout change.
		this.timersHandler.gameObject.SetActiveRecursively(false);
		// The current screen's PostInit runs only when the back panel is left active, which the
		// back and back_chat layouts ensure.
		if (this.hudBack.gameObject.active)
		{
			World.GetCurrentScreenBase().PostInit();
		}
	}

	internal void RefreshAvatar()
	{
		if (World.GetCharacter() == null)
			return;
		// A temporary character keeps the current avatar and background colors.
		if (World.GetCharacter().IsTemp)
			return;

		var path = World.Instance.Character.GetAvatarName();
		// The texture name is assigned only when the path differs from the current one.
		if (this.avatarTexture.TextureName != path)
		{
			this.avatarTexture.TextureName = path;
		}

		if (AvatarBackground != null)
		{
			// The avatar and help backgrounds are tinted with the race color, and each is skipped
			// when it is not assigned.
			AvatarBackground.color = ColorManager.GetRaceColor(World.Instance.Character.CurrRace);
		}

		if (HelpBackground != null)
		{
			HelpBackground.color = ColorManager.GetRaceColor(World.Instance.Character.CurrRace);
		}
	}
	#region Updates
	internal void SetOnline(int online)
	{
		// The visible label goes through World.GetText, while tooltips show the plain number.
		this.labelOnlineCount.text = World.GetText(online);
	}

	internal void SetGold(int money1)
	{
		this.moneyLabel.text = World.GetText(money1);
		this.tooltipGold.text = money1.ToString();
	}

	internal void SetShrooms(int money2, int money3)
	{
		this.moneyShroomsLabel.text = World.GetText(money2);
		// Example: money2 12 and money3 10 give "2/10"; money2 7 and money3 10 give "0/7".
		int overSpecials = (money2 - money3);
		if (overSpecials >= 0)
		{
			this.tooltipShrooms.text = overSpecials.ToString() + "/" + money3.ToString();
		}
		else
		{
			this.tooltipShrooms.text = "0/" + money2.ToString();
		}
	}

	internal void SetLevel(int userLevel)
	{
		this.labelLevel.text = userLevel.ToString();
	}

	internal void SetExperience(int prevExp, int exp, int nextExp)
	{
		// A range of zero or less leaves the bar and tooltip unchanged, which also avoids dividing
		// by zero.
		if (nextExp - prevExp > 0)
		{
			this.progress.SetMaxValue(nextExp - prevExp);
			// Example: prev 100, exp 150 and next 200 give a max of 100, a value of 50 and the
			// tooltip "50/100".
			this.progress.SetValue((exp - prevExp) * (nextExp - prevExp) / (nextExp - prevExp));
			this.tooltipExp.text = (exp - prevExp).ToString() + "/" + (nextExp - prevExp).ToString();
		}
	}

	internal void SetLife(int life, int maxLife)
	{
		this.life.SetMaxValue(maxLife);
		this.life.SetValue(life);
		this.tooltipLife.text = life.ToString() + "/" + maxLife.ToString();
	}

	internal void SetEnergy(int energy, int maxEnergy)
	{
		this.energy.SetMaxValue(maxEnergy);
		this.energy.SetValue(energy);
		this.tooltipEnergy.text = energy.ToString() + "/" + maxEnergy.ToString();
	}

	/// <summary>
	/// Static and works on any label passed in; a null label is ignored.
	/// </summary>
	internal static void SetMessagesCount(int messcount, UILabel mLabelMessagesCount)
	{
		if (mLabelMessagesCount == null)
		{
			return;
		}
		if (messcount > 0)
		{
			mLabelMessagesCount.text = messcount.ToString();
			// A positive count starts ping-pong tweens: the color goes between white and yellow,
			// and the scale goes between 32 and 40, over one second.
			TweenColor tc = TweenColor.Begin(mLabelMessagesCount.gameObject, 1f, Color.yellow);
			tc.from = Color.white;
			tc.method = UITweener.Method.EaseInOut;
			tc.style = UITweener.Style.PingPong;
			TweenScale ts = TweenScale.Begin(mLabelMessagesCount.gameObject, 1f, new Vector3(40, 40, 0));
			ts.from = new Vector3(32, 32, 0);
			ts.method = UITweener.Method.EaseInOut;
			ts.style = UITweener.Style.PingPong;
		}
		else
		{
			mLabelMessagesCount.text = string.Empty;
			TweenColor tc = mLabelMessagesCount.GetComponent<TweenColor>();
			if (tc != null)
			{
				// With no messages the tweens are removed at once. Scale and color are then set
				// back to the tween start values, so the label does not stay stuck mid-animation.
				DestroyImmediate(tc);
			}
			TweenScale ts = mLabelMessagesCount.GetComponent<TweenScale>();
			if (ts != null)
			{
				DestroyImmediate(ts);
			}
			mLabelMessagesCount.transform.localScale = new Vector3(32, 32, 0);
			mLabelMessagesCount.color = Color.white;
		}
	}
	#endregion
	#endregion

	#region Notifs
	private void OnClickHero()
	{
		World.GoToScreenWithData(EScreenID.hero, new ScreenState());
	}

	public void OnClickSettings()
	{
		// The handle is kept so that preclean can destroy this dialog.
		this.settingsObj = World.CreateDialogSnapped("GUIInterface/GUIMenu", ScreenOptions.GetMenuObjectName(), true, true);
	}

	private void OnClickChat()
	{
		// On the quest screen chat is assigned directly. From any other screen the player is sent
		// there with a new ScreenState.
		if (World.GetCurrentScreen() == EScreenID.quest)
		{
			World.AssignScreenSimple(EScreenID.chat);
		}
		else
		{
			World.GoToScreenWithData(EScreenID.chat, new ScreenState());
		}
	}

	private void OnClickOnline()
	{
		World.GoToScreenWithData(EScreenID.online, new ScreenState());
	}

	private void OnClickHelp()
	{
		// Help opens only if no help object with that name exists. GUIHelpHandler.m_step is set
		// from the current screen before the dialog is created.
		if (GameObject.Find(ScreenOptions.GetHelpObjectName()) == null)
		{
			GUIHelpHandler.m_step = World.GetCurrentScreenBase().GetHelpID();
			World.CreateDialogSnapped("GUIInterface/GUIHelp", ScreenOptions.GetHelpObjectName(), true, true);
		}
	}

	private void OnClickBack()
	{
		// Priority: BackPressed subscribers first, then the current screen's OnBackClick, then the
		// world's screen history.
		if (BackPressed != null)
		{
			BackPressed(null, null);
		}
		else if (World.GetCurrentScreenBase() != null)
		{
			World.GetCurrentScreenBase().OnBackClick(null, null);
		}
		else
		{
			World.GoBackScreen();
		}
	}

	private void OnLongClickBack()
	{
		// Long back does nothing during the tutorial. On screens that do not allow it, it acts as
		// a normal back.
		if (World.GetCharacter().InTutorial)
		{
			return;
		}

		if (!World.GetCurrentScreenBase().IsPossibleLongBack())
		{
			this.OnClickBack();
			return;
		}

		// Starts from the saved settings of the current screen, replaced by the scene's
		// panelHandler when one is present.
		PointData prevState = World.GetScreenSettings(World.GetCurrentScreen());
		if (World.UiAnchorObject != null)
		{
			var sceneH = World.UiAnchorObject.GetComponent<SceneHandler>();
			if (sceneH != null)
			{
				if (sceneH.panelHandler != null)
				{
					prevState = sceneH.panelHandler;
				}
			}
		}

		// Goes to the village when there is no UI anchor or the anchor is the village scene;
		// otherwise it goes to the mansion.
		if (World.UiAnchorObject == null)
		{
			World.AssignScreen(EScreenID.village, null, prevState);
		}
		else if (World.UiAnchorObject.name == ScreenOptions.GetVillageSceneName())
		{
			World.AssignScreen(EScreenID.village, null, prevState);
		}
		else
		{
			World.AssignScreen(EScreenID.mansion, null, prevState);
		}
	}

	internal void SetHelpButtonVisible(bool _show)
	{
		if (this.HelpButton != null)
		{
			// The button is toggled only when its state actually changes.
			if (this.HelpButton.gameObject.active != _show)
			{
				this.HelpButton.gameObject.SetActiveRecursively(_show);
			}
		}
	}
	#endregion

	#region Timers
	private void Update()
	{
		// Checked every frame; "--:--" is shown whenever no timer is running.
		if (World.GetCharacter().IsAnyTimerRunning())
		{
			this.labelTimer.text = World.GetCharacter().GetTimerDetails();
		}
		else
		{
			this.labelTimer.text = "--:--";
		}
	}

	private void OnTimersClick()
	{
		// Toggles the timers panel, and its timer list is refreshed only when it opens.
		if (this.timersHandler.gameObject.active)
		{
			this.timersHandler.gameObject.SetActiveRecursively(false);
		}
		else
		{
			this.timersHandler.gameObject.SetActiveRecursively(true);
			this.timersHandler.RefreshTimers();
		}
	}

	private void DestroyTimers()
	{
		this.timersHandler.gameObject.SetActiveRecursively(false);
	}
	#endregion

	#region Notification Icon
	internal void AddNotification(ENotificationType notif)
	{
		// Duplicates are ignored. The sprite is set to the first entry in the list, not
		// necessarily the new one.
		if (!this.notifIcons.Contains(notif))
		{
			this.notifIcons.Add(notif);
			this.SetIcon(this.notifIcons[0]);
			this.RefreshNotificationIcon();
		}
	}

	internal void RefreshNotificationIcon()
	{
		// The icon shows only in the back or back_chat layouts with at least one notification. In
		// every other case it is hidden.
		if (this.mode == HudMode.back || this.mode == HudMode.back_chat)
		{
			if (this.notifIcons.Count > 0)
			{
				this.InfoIcon.gameObject.SetActiveRecursively(false);
				this.InfoIcon.gameObject.SetActiveRecursively(true);
				this.StartAlfaTransition();
				return;
			}
		}
		this.InfoIcon.gameObject.SetActiveRecursively(false);
	}

	internal void RemoveNotification(ENotificationType notif)
	{
		if (this.notifIcons.Contains(notif))
		{
			this.notifIcons.Remove(notif);
		}
		this.RefreshNotificationIcon();
	}

	private void SetAlfaNotifIcon(float val)
	{
		// The tween value rises from 0 toward 2, so alpha fades in and then out. For example, 0.5
		// gives 0.5, 1.5 gives 0.5, and 2 gives 0.
		if (val > 1)
		{
			this.InfoIcon.alpha = 2 - val;
		}
		else
		{
			this.InfoIcon.alpha = val;
		}
	}

	private void StartAlfaTransition()
	{
		// The callbacks are linked by name strings, so renaming SetAlfaNotifIcon or OnAlfaFinish
		// silently breaks the fade cycle.
		var tw = TweenValue.Begin(this.InfoIcon.gameObject, 1, 2);
		tw.from = 0;
		tw.callWhenFinished = "OnAlfaFinish";
		tw.customFunction = "SetAlfaNotifIcon";
		tw.eventReceiver = this.gameObject;
		tw.target = this.transform;
	}

	private void OnAlfaFinish()
	{
		// Wraps before the empty check. Example with three notifications: index 2 becomes 3 and
		// then wraps to 0.
		indexNotif++;
		if (indexNotif >= this.notifIcons.Count)
		{
			indexNotif = 0;
		}

		if (this.notifIcons.Count == 0)
		{
			// When the list has been emptied, the icon is hidden and no new tween starts, which
			// ends the cycle.
			this.RefreshNotificationIcon();
			return;
		}

		// A type without a mapped sprite returns false, which also stops the cycle.
		if (SetIcon(notifIcons[indexNotif]))
		{
			StartAlfaTransition();
		}
	}

	private bool SetIcon(ENotificationType action)
	{
		string icon = string.Empty;
		switch (action)
		{
			case ENotificationType.arena:
				icon = "notif_lose";
				break;
			case ENotificationType.quest:
				icon = "notif_quest";
				break;
			case ENotificationType.message:
				icon = "notif_mess";
				break;
			case ENotificationType.mining:
				icon = "notif_mining";
				break;
			case ENotificationType.guard:
				icon = "notif_guard";
				break;
			case ENotificationType.gift:
				icon = "notif_gift";
				break;
			case ENotificationType.friend:
				icon = "notif_friend";
				break;
			case ENotificationType.fortune:
				icon = "notif_fortune";
				break;
			case ENotificationType.dragon:
				icon = "dragon_ico";
				break;
		}

		// An unmapped type leaves the current sprite unchanged.
		if (icon != string.Empty)
		{
			this.InfoIcon.spriteName = icon;
			return true;
		}

		return false;
	}
	#endregion
}
