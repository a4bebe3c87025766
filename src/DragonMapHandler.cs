/*
 * Runs the dragon battle screen: it binds the player's resource store and the dragon AI to labels,
 * progress bars and buttons, fires the dragon's shots at the player's cannon, and records hits,
 * purchases and bomb results in m_Dict, which is sent to the server as DragonAttackPacket. Bomb
 * handlers wait in m_DictHandler from ExplessionBoom until OnBombExploded moves their hit record
 * into m_Dict. A batch goes out when m_Dict holds more entries than the AI's answer-pack size,
 * when the player's life reaches zero, when the dragon's health reaches zero, or with each
 * purchase. m_TimerToQuit is an idle countdown that Update turns into a timeout dialog; the value
 * -10 pauses it while a request or dialog is pending. Awake and Start subscribe to character,
 * resource store and AI events, and OnDestroy removes each of them, sends the remaining m_Dict in
 * an exit packet and clears the static instance fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DragonMapHandler : BaseScreenHandler
{
    /// <summary>
    /// Horizontal facing of the dragon; OnScaleAfterTurn flips between the two values and mirrors
    /// the dragon root to match.
    /// </summary>
    public enum CurrScaleState
    {
        normal,
        reverse,
    }

    #region classes

    /// <summary>
    /// Low-health warning stages used by OnUserHPChanged; invalid means the player's life is above
    /// 30 percent.
    /// </summary>
    private enum HealthPhase
    {
        phase_1,
        phase_2,
        phase_3,
        invalid
    }
    #endregion


    #region constants
    /// <summary>
    /// Seconds the rating check stays open after OnRatingClick, counted down in Update.
    /// </summary>
    const float cf_RatingTime = 60f;
    /// <summary>
    /// Period in seconds of both the WaitTimer poll and the dragon-timer check in Update.
    /// </summary>
    const float cf_CheckTime = 1f;
    /// <summary>
    /// Used as the idle timeout in seconds: m_TimerToQuit is reset to this value on activity, so 30
    /// idle seconds bring up the timeout dialog.
    /// </summary>
    const int DEFAULT_COUNT_SHELL = 30;
    #endregion
    #region variabcles

    /// <summary>
    /// Cleared when a batch is sent from OnDie or OnBombExploded and set again in OnHelthReady, so
    /// only one size-triggered batch is in flight at a time.
    /// </summary>
    bool m_CanSend = true;
    internal static bool IsInstanceActive;

    /// <summary>
    /// Current screen instance, set in Awake and cleared in OnDestroy; static helpers such as
    /// CanDragonShoot and OnBackPressed go through it.
    /// </summary>
    static DragonMapHandler _this;


    HealthPhase mDragonHelthLevel = HealthPhase.invalid;

    /// <summary>
    /// Stays false until the first OnUserHPChanged call finishes, so the low-health warning ignores
    /// the initial value.
    /// </summary>
    bool m_InitUserLife = false;
    /// <summary>
    /// Set at the end of Start; InitCounters runs before it, so its life update never shows the
    /// warning.
    /// </summary>
    bool m_IsStarted = false;

    internal static IntCallback RatingTextUpdater;
    /// <summary>
    /// Source of GetID; reset to 0 in Start so ids restart at 1 for each battle.
    /// </summary>
    static int CurrBoxNum;

    /// <summary>
    /// Seconds left before m_IsCancel turns true again.
    /// </summary>
    float m_CheckRating;
    bool m_IsCancel = true;

    [SerializeField]
    UILabel mLabelMessagesCount;
    [SerializeField]
    UILabel mLabelTooltipReward;
    [SerializeField]
    Transform m_BonusTemplate;
    [SerializeField]
    TweenScale m_ProgressDrg;
    [SerializeField]
    Transform m_HeroBtn;   
    [SerializeField]
    UILabel m_DragonName;
    [SerializeField]
    Transform m_StarHit;
    [SerializeField]
    Transform m_HelthLow;
    [SerializeField]
    Transform m_NoEnoughtSlots;

    [SerializeField]
    DragonTutorial m_Tutorial;

    [SerializeField]
    Texture2D m_DragonAtlasTexture;

    [SerializeField]
    UIAtlas m_DragonAtlas;

    internal bool IsScaleTurning;
    CurrScaleState mCurrScaleState = CurrScaleState.normal;
    public CurrScaleState MCurrScaleState
    {
        get
        {
            return mCurrScaleState;
        }
        set
        {
            mCurrScaleState = value;
        }
    }
    [SerializeField]
    public bool shot_fire = false;
    float sh_deltaTime;
    /// <summary>
    /// Running totals of damage, consumables and shield use since the last batch; the correction
    /// handlers subtract them and every batch send resets them.
    /// </summary>
    internal ActionCounters battleStats = new ActionCounters();
    /// <summary>
    /// словарь для учета бомб
    /// </summary>
    Dictionary<int, PacketDataBase> m_Dict = new Dictionary<int, PacketDataBase>();

    /// <summary>
    /// Bomb handlers waiting to explode, keyed by group id for group bombs and by their own id
    /// otherwise; SetDamage reads the hit record from here.
    /// </summary>
    Dictionary<int, BombHandler> m_DictHandler = new Dictionary<int, BombHandler>();

    [SerializeField]
    internal DragonFlyHandler m_DragonFly;
    [SerializeField]
    UITexture m_tow1;
    [SerializeField]
    UITexture m_tow2;
    [SerializeField]
    UITexture m_tow3;
    [SerializeField]
    UIProgressBarColored m_ProgressHealth;
    [SerializeField]
    UILabel m_RatingNum;
    [SerializeField]
    UILabel m_RewardCount;
    [SerializeField]
    TweenScale m_RewardPanel;
    [SerializeField]
    UISlicedSprite m_RatingArrow;
    [SerializeField]
    Transform m_LeftAttachTooltip;
    [SerializeField]
    Transform m_RightAttachTooltip;
    [SerializeField]
    UILabel m_CountBomb1;
    [SerializeField]
    UILabel m_CountBomb2;
    [SerializeField]
    UILabel m_CountShell;
    [SerializeField]
    UILabel m_CountTraj;
    [SerializeField]
    UILabel m_CountHealth;
    [SerializeField]
    UIProgressBarColored m_UserLife;
    [SerializeField]
    DamageHandler m_DamageTemplate;
    [SerializeField]
    Transform m_Shot;
    [SerializeField]
    Transform m_DragonShotDummy;
    [SerializeField]
    UITexture m_TextureShell;
    [SerializeField]
    DragonShellController m_ShellController;

    Transform m_HeroPlashka;

    /// <summary>
    /// Same instance as _this, read by the static SetRatingText.
    /// </summary>
    static DragonMapHandler _thisScreenVal;
    /// <summary>
    /// Not read or written anywhere else in this class.
    /// </summary>
    List<PlaceholderData> m_IsFinishedWaitList = new List<PlaceholderData>();

    /// <summary>
    /// Cooldown flags for the three bomb slots: ExplessionBoom clears one when its slot tween
    /// starts, OnFinishTween sets it again, and CanFire reports the flag for the selected bomb.
    /// </summary>
    bool m_IsFinishedBombs = true;

    bool m_IsFinishedHelth = true;
    bool m_IsFinishedArmor = true;

    [SerializeField] 
    private int m_TimeOutBomb_1 = 1;
    [SerializeField]
    private int m_TimeOutBomb_2 = 2;
    [SerializeField]
    private int m_TimeOutBomb_3 = 3;

    [SerializeField]
    TweenValueParams m_Slot1;
    [SerializeField]
    TweenValueParams m_Slot2;
    [SerializeField]
    TweenValueParams m_Slot3;

    /// <summary>
    /// 0 to 2 are the left bomb buttons, 3 to 5 the right purchase buttons; picks the tooltip text
    /// and which tooltip is updated.
    /// </summary>
    public int m_CurrSelectedSlot = 0;
    /// <summary>
    /// Index of the bomb to fire, always one of 0 to 2 as set here; DialogReaction casts it to
    /// AttackKind.
    /// </summary>
    public int m_CurrSelectedBomb = 0;

    [SerializeField]
    Transform m_FlameRoot;

    [SerializeField]
    UITexture m_Avatar;
    [SerializeField]
    UISlicedSprite m_AvatarBG;

    [SerializeField]
    Transform m_Cannon;

    [SerializeField]
    UICheckBoxTwoUITextures[] m_LeftButtons;
    [SerializeField]
    UICheckBoxTwoUITextures[] m_RightButtons;

    GunHandler m_Gun;
    [SerializeField]
    Transform m_ToolTipReward;
    /// <summary>
    /// When true, OnLifeCorrection subtracts the locally counted damage; OnDie turns it off around
    /// its own SetLife call.
    /// </summary>
    bool m_CurrUseDefender = false;
    public bool m_UseCorrectionB1 = false;
    public bool m_UseCorrectionB2 = false;
    /// <summary>
    /// Same pattern as m_CurrUseDefender for the shield counter, toggled in OnDie around its own
    /// decrement.
    /// </summary>
    bool m_CurrUseBullet = false;
    public bool m_UseCorrectionTraj = false;


    private static bool ffboehl;
    /// <summary>
    /// Idle countdown in seconds. A positive value counts down in Update; reaching zero or below
    /// shows the timeout dialog once. -10 is the value for paused, set while a server reply or the
    /// rating window is pending.
    /// </summary>
    float m_TimerToQuit;
    float MTimerToQuit
    {
        get
        {
            return m_TimerToQuit;
        }
        set
        {
            m_TimerToQuit = value;
        }
    }

    internal static bool IsDragonDead;
    /// <summary>
    /// Five unit directions for damage numbers, filled by InitDir and used in turn by OnUserDamage.
    /// </summary>
    Vector3[] m_vectors = new Vector3[5];

    int m_idDamage = 0;

    /// <summary>
    /// True until the first bomb explosion of a player with no ALREADY_PLAY_DRAGON key; controls
    /// the tutorial overlay.
    /// </summary>
    bool FirstTime = true;

    /// <summary>
    /// True while a dragon shot is in flight, from OnDragonFireBall to OnDie; blocks leaving for
    /// the hero or chat screens and is saved in PlayerPrefs on destroy.
    /// </summary>
    bool already_play = false;

    GameObject m_RatingWindow = null;
    /// <summary>
    /// Counts down to the next dragon-timer check in Update.
    /// </summary>
    float m_CheckTimer = cf_CheckTime;

    /// <summary>
    /// Dragon shots and bombs in flight; OnDestroy destroys them all so none outlive the screen.
    /// </summary>
    List<GameObject> m_Shots = new List<GameObject>();
    #endregion

    #region Unity functions

    /// <summary>
    /// With no active screen the dragon may shoot; otherwise only when no dragon shot is already in
    /// flight.
    /// </summary>
    internal static bool CanDragonShoot()
    {
        if (_this != null)
        {
            return !_this.already_play;
        }
        return true;
    }

    /// <summary>
    /// Called when a slot cooldown tween ends: m_ID 0, 1 or 2 re-enables that slot's flag and the
    /// gun, so CanFire can allow the slot again.
    /// </summary>
    private void OnFinishTween(TweenValueParams tw)
    {
        if (tw.m_ID == 0)
            m_IsFinishedBombs = true;
        if (tw.m_ID == 1)
            m_IsFinishedHelth = true;
        if (tw.m_ID == 2)
            m_IsFinishedArmor = true;
        if (tw.m_ID < 3)
            m_Gun.EnableShot(true);
    }

    /// <summary>
    /// Ignored while a dragon shot is in flight; resource state is saved before leaving.
    /// </summary>
    private void OnClickHero()
    {
        if (already_play) return;
        World.GetCharacter().ResourceStore.SaveState();
        World.GoToScreenWithData(EScreenID.hero, new ScreenState());
    }

    internal void Closetoolip()
    {
        if (m_LeftAttachTooltip != null)
            m_LeftAttachTooltip.gameObject.SendMessage("Closetoolip");
        if (m_RightAttachTooltip != null)
            m_RightAttachTooltip.gameObject.SendMessage("Closetoolip");
    }

    /// <summary>
    /// Makes the left button that raised the event the selected bomb.
    /// </summary>
    private void OnActivateLeftPane(bool ischecked)
    {
        m_CurrSelectedBomb = UICheckBoxTwoUITextures.current.ID;
    }

    /// <summary>
    /// Right-pane buttons with ids 3 to 5 are unchecked at once, so they act as push buttons rather
    /// than toggles.
    /// </summary>
    private void OnActivateRightPane(bool ischecked)
    {
        if (UICheckBoxTwoUITextures.current.ID > 2 && UICheckBoxTwoUITextures.current.ID < 6)
            UICheckBoxTwoUITextures.current.isChecked = false;
    }

    private void OnHideRewardToolTip()
    {
        m_ToolTipReward.gameObject.SetActiveRecursively(false);
    }

    /// <summary>
    /// Shows the reward tooltip only if hidden; the tween lasts 5 seconds and then calls
    /// OnHideRewardToolTip to hide it again.
    /// </summary>
    private void OnToolTipClick()
    {
        if (!m_ToolTipReward.gameObject.active)
        {
            m_ToolTipReward.gameObject.SetActiveRecursively(true);
            TweenValue tv = TweenValue.Begin(m_ToolTipReward.gameObject, 5f, 1f);
            tv.from = 0f;
            tv.to = 1f;
            tv.callWhenFinished = "OnHideRewardToolTip";
        }
    }

    /// <summary>
    /// Life as a percentage of max life; for example 25 of 1000 is 2.5 percent and fails, 30 of
    /// 1000 is exactly 3 and passes.
    /// </summary>
    internal static bool HasMinimumHealth()
    {
        float percent = (float)World.GetCharacter().GetLife() / (float)World.GetCharacter().GetMaxLife() * 100f;
        return percent >= 3f;
    }

    private void DragonAway()
    {
        m_DragonFly.DragonAway();
    }

    internal bool IsDragonInFlight()
    {
        return m_DragonFly.IsArrived();
    }

    /// <summary>
    /// sender is the dictionary of bonus type to amount. Each entry spawns a bonus object at the
    /// dragon's position, aimed at the button for its type, carrying a BuyRequest whose callback
    /// collects the bonus.
    /// </summary>
    private void OnBonus(object sender, System.EventArgs e)
    {
        if (this == null || sender == null) return;
        Dictionary<BuyActionData.BuyType, int> bonuses = (Dictionary<BuyActionData.BuyType, int>)sender;
        if (bonuses != null && bonuses.Count > 0)
        {
            foreach (KeyValuePair<BuyActionData.BuyType, int> pair in bonuses)
            {
                Transform bonus = (Transform)Instantiate(m_BonusTemplate);
                bonus.parent = transform;
                bonus.localScale = Vector3.one;
                bonus.localPosition = m_DragonFly.transform.localPosition;
                DragonBonusHandler handler = bonus.GetComponent<DragonBonusHandler>();
                Transform target = GetBonusTarget(pair.Key);
                // The target button's world position is turned into this screen's local space,
                // matching the start position taken from the dragon's local position.
                Vector3 targetPos = transform.InverseTransformPoint(target.position);
                BuyRequest request = new BuyRequest(new EventHandler(OnBonusCollected), pair.Value, pair.Key);
                handler.Init(m_DragonFly.transform.localPosition, pair, new EventHandler(OnBonusFinished), targetPos, request, target);
            }
            // Clears the caller's own dictionary, so the same bonuses are not spawned again on the
            // next event.
            bonuses.Clear();
        }
    }

    private void OnBonusCollected(object sender, System.EventArgs e)
    {
        World.GetCharacter().ResourceStore.CollectBonus();
    }

    /// <summary>
    /// Maps a bonus type to the button it flies to: fire and shot to left buttons 1 and 2, shield
    /// and trajectory to right buttons 0 and 1, anything else to left button 0.
    /// </summary>
    private Transform GetBonusTarget(BuyActionData.BuyType tp)
    {
        switch (tp)
        {
            case BuyActionData.BuyType.fire:
                return m_LeftButtons[1].transform;
            case BuyActionData.BuyType.shot:
                return m_LeftButtons[2].transform;
            case BuyActionData.BuyType.shield:
                return m_RightButtons[0].transform;
            case BuyActionData.BuyType.trajectory:
                return m_RightButtons[1].transform;
            default:
                return m_LeftButtons[0].transform;
        }
    }

    private void OnBonusFinished(object sender, System.EventArgs e)
    {
        if (sender == null || this == null) return;
        KeyValuePair<BuyActionData.BuyType, int> pair = (KeyValuePair<BuyActionData.BuyType, int>)sender;
    }

    /// <summary>
    /// Removal with -= matches delegates by target and method, so the new delegate instances here
    /// remove the handlers added in Awake and Start.
    /// </summary>
    void OnDestroy()
    {
        World.Instance.Character.RemoveNewMessageCountChanged(new EventHandler(OnGetNewMessage));
        DragonRatingData.RemoveRatingChanged(new EventHandler(SetEff));
        // Saves whether a dragon shot was in flight; Start reads it back and replays the shot on
        // the next visit.
        PlayerPrefs.SetInt("DRAGON_DO_SHOT", already_play ? 1 : 0);
        PlayerPrefs.Save();
        if (World.GetCharacter() != null)
        {
            World.GetCharacter().RemoveLifeChanging(new TryValueHandler(OnLifeCorrection));
            World.GetCharacter().ResourceStore.m_BonusEvent -= new EventHandler(OnBonus);
        }
        DragonRatingData.RemoveRatingLoaded(new EventHandler(HelthReady));
        m_DragonFly.m_AI.m_DragonSkinChanged -= new IntCallback(OnDragonSkinChanged);
        m_DragonFly.m_AI.m_DragonHealthChanged -= new ProgressCallback(OnDragonHealthChanged);
        m_DragonFly.m_AI.m_DragonMaxHealthChanged -= new ProgressCallback(OnDragonMaxHealthChanged);
        m_DragonFly.m_AI.m_DragonNameChanged -= new NameCallback(OnDragonNameChanged);
        if (World.GetCharacter() != null)
        {
            World.GetCharacter().ResourceStore.m_UserRewardMoney1Changed -= new ArrayCallback(OnUserRewardMoneyChanged);
            World.GetCharacter().ResourceStore.m_UserRewardMoney2Changed -= new ArrayCallback(OnUserRewardMoneyChanged);
            World.GetCharacter().ResourceStore.m_UserBomb1Changed -= new ProgressCallback(OnUserBomb1Changed);
            World.GetCharacter().ResourceStore.m_UserBomb2Changed -= new ProgressCallback(OnUserBomb2Changed);
            World.GetCharacter().ResourceStore.m_UserCountShellChanged -= new ProgressCallback(OnUserCountShellChanged);
            World.GetCharacter().ResourceStore.m_UserCountTrajectoryChanged -= new ProgressCallback(OnUserCountTrajectoryChanged);
            World.GetCharacter().ResourceStore.m_UserHealthChanged -= new ProgressCallback(OnUserCountHelthChanged);
            World.GetCharacter().ResourceStore.m_Bomb1Correction -= new TryValueHandler(OnBombCorrection1);
            World.GetCharacter().ResourceStore.m_Bomb2Correction -= new TryValueHandler(OnBombCorrection2);
            World.GetCharacter().ResourceStore.m_UserCountShellCorrection -= new TryValueHandler(OnShellCorrection);
            World.GetCharacter().ResourceStore.m_UserCountTrajectoryCorrection -= new TryValueHandler(OnTrajectoryCorrection);
            World.GetCharacter().ResourceStore.m_UserHealthCorrection -= new TryValueHandler(OnHealthCorrection);
            World.GetCharacter().RemoveLifeChanged(new ProgressCallback(OnUserHPChanged));
            World.GetCharacter().ResourceStore.SaveState();
        }
        // Sends whatever hit records are still in m_Dict before the screen goes away.
        ServerHandler.QueuePacket(new DragonExitPacket(m_Dict));
        m_DragonFly.m_AI.Destroy();
        for (int i = 0; i < m_Shots.Count; i++)
        {
            Destroy(m_Shots[i]);
        }
        m_Shots.Clear();
        _this = null;
        IsInstanceActive = false;
        StopCoroutine("WaitTimer");
        // Static flags are reset so other code does not see a stale screen.
        IsDragonDead = true;
    }

    /// <summary>
    /// Sets the flag WaitTimer polls and queues a blank packet; the screen is destroyed by
    /// WaitTimer on its next one-second check.
    /// </summary>
    internal static void RequestExit(object sender, System.EventArgs e)
    {
        ffboehl = true;
        ServerHandler.QueuePacket(new BlankPacket());
    }

    /// <summary>
    /// Started in Start after ffboehl is reset; polls once per second until RequestExit sets it,
    /// then destroys the screen and returns to the previous one.
    /// </summary>
    IEnumerator WaitTimer()
    {
        while (!ffboehl)
        {
            yield return new WaitForSeconds(cf_CheckTime);
        }
        if (_this != null)
            Destroy(_this.gameObject);
        World.GoBackScreen();
        yield return 0;
    }

    /// <summary>
    /// Replays the current store and life values through the change handlers with a previous value
    /// of 0, so the labels and bars start filled in.
    /// </summary>
    void InitCounters()
    {
        OnUserBomb1Changed(0, World.GetCharacter().ResourceStore.Bomb1);
        OnUserBomb2Changed(0, World.GetCharacter().ResourceStore.Bomb2);
        OnUserCountShellChanged(0, World.GetCharacter().ResourceStore.CountShell);
        OnUserCountTrajectoryChanged(0, World.GetCharacter().ResourceStore.CountTrajectory);
        OnUserCountHelthChanged(0, World.GetCharacter().ResourceStore.CountHealth);
        OnUserHPChanged(World.GetCharacter().GetLife(), World.GetCharacter().GetMaxLife());
        OnUserCountHPMaxChanged(0, World.GetCharacter().GetMaxLife());
    }

    static void SetRatingText(int val)
    {
        if (_thisScreenVal != null && _thisScreenVal.m_RatingNum != null)
            _thisScreenVal.m_RatingNum.text = val.ToString();
    }

    /// <summary>
    /// Subscriptions are made before ResourceStore.Init, so change events it raises already reach
    /// this screen.
    /// </summary>
    void Awake()
    {
        m_ToolTipReward.gameObject.SetActiveRecursively(false);
        m_RewardPanel.enabled = false;
        m_Avatar.TextureName = World.Instance.Character.GetAvatarName();
        m_AvatarBG.color = ColorManager.GetRaceColor(World.Instance.Character.CurrRace);

        IsDragonDead = false;
        MTimerToQuit = DEFAULT_COUNT_SHELL;
        _this = this;
        World.GetCharacter().AddLifeChanging(new TryValueHandler(OnLifeCorrection));
        // A tutorial holder left by an earlier screen gets its action marked done and is then
        // destroyed.
        GameObject obj = GameObject.Find(ScreenOptions.GetDragonTutorialHolder());
        if (obj != null)
        {
            TutorialHandler handler = obj.GetComponent<TutorialHandler>();
            handler.ActionDone();
            Destroy(obj);
        }

        _thisScreenVal = this;

        RatingTextUpdater = new IntCallback(SetRatingText);

        m_Gun = m_Cannon.GetComponent<GunHandler>();

        m_DragonFly.m_AI.m_DragonHealthChanged += new ProgressCallback(OnDragonHealthChanged);
        m_DragonFly.m_AI.m_DragonMaxHealthChanged += new ProgressCallback(OnDragonMaxHealthChanged);
        m_DragonFly.m_AI.m_DragonNameChanged += new NameCallback(OnDragonNameChanged);

        World.GetCharacter().ResourceStore.m_UserRewardMoney1Changed += new ArrayCallback(OnUserRewardMoneyChanged);
        World.GetCharacter().ResourceStore.m_UserRewardMoney2Changed += new ArrayCallback(OnUserRewardMoneyChanged);
        World.GetCharacter().ResourceStore.m_UserBomb1Changed += new ProgressCallback(OnUserBomb1Changed);
        World.GetCharacter().ResourceStore.m_UserBomb2Changed += new ProgressCallback(OnUserBomb2Changed);
        World.GetCharacter().ResourceStore.m_UserCountShellChanged += new ProgressCallback(OnUserCountShellChanged);
        World.GetCharacter().ResourceStore.m_UserCountTrajectoryChanged += new ProgressCallback(OnUserCountTrajectoryChanged);
        World.GetCharacter().ResourceStore.m_UserHealthChanged += new ProgressCallback(OnUserCountHelthChanged);
        World.GetCharacter().ResourceStore.m_Bomb1Correction += new TryValueHandler(OnBombCorrection1);
        World.GetCharacter().ResourceStore.m_Bomb2Correction += new TryValueHandler(OnBombCorrection2);
        World.GetCharacter().ResourceStore.m_UserCountShellCorrection += new TryValueHandler(OnShellCorrection);
        World.GetCharacter().ResourceStore.m_UserCountTrajectoryCorrection += new TryValueHandler(OnTrajectoryCorrection);
        World.GetCharacter().ResourceStore.m_UserHealthCorrection += new TryValueHandler(OnHealthCorrection);

        World.GetCharacter().AddLifeChanged(new ProgressCallback(OnUserHPChanged));
        World.GetCharacter().ResourceStore.Init();

        m_RightAttachTooltip.SendMessage("FadeOut");

        // The dragon state arrives asynchronously; OnDragonIndex feeds it to the AI.
        ServerHandler.QueuePacketWithCallback(new DragonIndexPacket(), OnDragonIndex);


        // The tutorial shows only when the ALREADY_PLAY_DRAGON key has never been written.
        FirstTime = !PlayerPrefs.HasKey("ALREADY_PLAY_DRAGON");
        m_Tutorial.gameObject.SetActiveRecursively(FirstTime);
    }

    /// <summary>
    /// An error reply with code 11003 repeats the same request; other errors are dropped. A normal
    /// reply carries the dragon state under the dragon key.
    /// </summary>
    void OnDragonIndex(object sender, System.EventArgs e)
    {
        if (this == null || sender == null) return;
        if (sender is ServerErrorResponse)
        {
            ServerErrorResponse err = (ServerErrorResponse)sender;
            if (World.UseDebugLog)
                Debug.Log(" OnDragonIndex err = " + err.ErrorCode);
            if (err.ErrorCode == 11003)

                ServerHandler.QueuePacketWithCallback(new DragonIndexPacket(), OnDragonIndex);

            return;
        }

        Dictionary<string, object> responseDict = (Dictionary<string, object>)sender;
        if (responseDict != null)
        {
            responseDict = (Dictionary<string, object>)responseDict["dragon"];
            m_DragonFly.m_AI.Update(responseDict);
        }
    }

    /// <summary>
    /// Skipped until OnDragonMaxHealthChanged has set a max, which keeps the percent below from
    /// dividing by zero. For example 333 of 1000 shows as 33.3%.
    /// </summary>
    void OnDragonHealthChanged(int last, int curr)
    {
        if (m_ProgressHealth.MaxValue == 0) return;
        m_ProgressHealth.SetValue(curr);
        float percent = 100 * ((float)curr / (float)m_ProgressHealth.MaxValue);
        m_ProgressHealth.SetCustomText(percent.ToString("0.##") + "%");

        m_ProgressHealth.foreground.GetComponent<UISlicedSprite>().color = m_DragonFly.m_AI.GetHealthBarColor();
    }

    void OnDragonMaxHealthChanged(int last, int curr)
    {
        m_ProgressHealth.SetMaxValue(curr);
    }

    /// <summary>
    /// Shows the name and starts the health bar's scale tween to full size.
    /// </summary>
    void OnDragonNameChanged(string str)
    {
        m_DragonName.text = str;

        m_ProgressDrg.to = Vector3.one;
        m_ProgressDrg.enabled = true;
    }

    /// <summary>
    /// Checks the first left button, selecting bomb 0.
    /// </summary>
    void InitUserLife()
    {
        m_LeftButtons[0].isChecked = true;
    }

    /// <summary>
    /// Running out of this bomb falls back to bomb 0 and slot 0.
    /// </summary>
    void OnUserBomb1Changed(int last, int curr)
    {
        if (curr == 0)
        {
            m_CurrSelectedBomb = 0;
            m_CurrSelectedSlot = 0;
            InitUserLife();
        }
        m_CountBomb1.text = curr.ToString();
    }

    /// <summary>
    /// money holds two reward amounts; the panel opens as soon as either is nonzero and stays open
    /// after that.
    /// </summary>
    void OnUserRewardMoneyChanged(int[] money)
    {
        m_RewardCount.text = Locale.GetText(1982) + PriceFormatter.FormatCost(money);
        mLabelTooltipReward.text = money[0].ToString();
        if (money[0] != 0 ||money[1] != 0)
        {
            m_RewardPanel.to = Vector3.one;
            m_RewardPanel.enabled = true;
        }
    }

    private void OnGetNewMessage(object sender, System.EventArgs e)
    {
        HudHandler.SetMessagesCount((int)sender, mLabelMessagesCount);
    }

    private void OnClickChat()
    {
        if (already_play) return;
        World.GetCharacter().ResourceStore.SaveState();
        World.GoToScreenWithData(EScreenID.chat, new ScreenState());
    }

    void OnUserBomb2Changed(int last, int curr)
    {
        if (curr == 0)
        {
            m_CurrSelectedBomb = 0;
            m_CurrSelectedSlot = 0;
            InitUserLife();
        }
        m_CountBomb2.text = curr.ToString();
    }

    /// <summary>
    /// Going from no shields to some switches the shell controller on; any other change sets the
    /// shell texture's transparency from the remaining count.
    /// </summary>
    void OnUserCountShellChanged(int last, int curr)
    {
        if (last == 0 && curr > 0)
        {
            m_ShellController.SwitchOn();

        }
        else
            m_TextureShell.alpha = DragonShellController.ShellFillRatio(curr);
        m_CountShell.text = curr.ToString();
    }
    /// <summary>
    /// The trace sound plays only when the count rises from zero.
    /// </summary>
    void OnUserCountTrajectoryChanged(int last, int curr)
    {
        if (last == 0 && curr != 0) World.PlayFx("mg_dragon_trace");
        m_CountTraj.text = curr.ToString();
    }

    void OnUserCountHelthChanged(int last, int curr)
    {
        m_CountHealth.text = curr.ToString();
    }

    /// <summary>
    /// curr is clamped at zero; max must be nonzero because the percent uses integer division.
    /// </summary>
    void OnUserHPChanged(int curr, int max)
    {
        if (curr < 0) curr = 0;
        m_UserLife.SetMaxValue(max);
        m_UserLife.SetValue(curr);

        int percent = curr * 100 / max;

        m_UserLife.SetCustomText(string.Empty);

        // The warning shows only on the call that crosses a threshold and hides on the next call.
        // For example 40% resets to invalid, 25% enters phase_2 and shows it, 20% hides it, 8%
        // enters phase_3 and shows it, 5% hides it.
        if (m_IsStarted && m_InitUserLife)
        {
            bool visible = false;
            if (percent > 30) mDragonHelthLevel = HealthPhase.invalid;
            if (mDragonHelthLevel == HealthPhase.invalid)
            {
                if (percent <= 30)
                {
                    mDragonHelthLevel = HealthPhase.phase_2;
                    visible = true;
                }
            }
            else if (mDragonHelthLevel == HealthPhase.phase_2 && percent <= 10)
            {
                mDragonHelthLevel = HealthPhase.phase_3;
                visible = true;
            }
            m_HelthLow.gameObject.SetActiveRecursively(visible);
            m_HelthLow.parent.GetComponent<UITable>().repositionNow = true;
        }

        // вот тут гарантированная отсылка всех коэфициентов на сервак
        if (curr == 0 && m_Dict.Count > 0)
        {
            battleStats.CountProcessActions(m_Dict);
            Packet packet = new DragonAttackPacket(m_Dict);
            // Pauses the idle countdown until OnHelthReady answers.
            MTimerToQuit = -10f;
            ServerHandler.QueuePacketWithCallback(packet, OnHelthReady);
            m_Dict.Clear();
            battleStats.Reset();
        }
        m_InitUserLife = true;
    }

    void OnUserCountHPMaxChanged(int last, int curr)
    {
        m_UserLife.SetMaxValue(curr);
    }

    /// <summary>
    /// Zero damage shows nothing. Each damage number moves along the next of the five directions in
    /// m_vectors, wrapping after the fifth.
    /// </summary>
    void OnUserDamage(float dm)
    {
        if (dm != 0)
        {
            GameObject obj = (GameObject)Instantiate(m_DamageTemplate.gameObject);
            obj.transform.parent = World.Instance.transform;
            obj.transform.localScale = Vector3.one * 25;
            DamageHandler dh = obj.GetComponent<DamageHandler>();
            dh.isTemplate = false;
            dh.m_Direction = m_vectors[m_idDamage];
            dh.m_SpeedCoeff = 200f;
            Vector3 pos = m_DamageTemplate.transform.TransformPoint(Vector3.zero);
            obj.transform.localPosition = World.Instance.transform.InverseTransformPoint(pos);
            obj.SendMessage("SetValue", dm.ToString());
            m_idDamage++;
            if (m_idDamage >= m_vectors.Length) m_idDamage = 0;
        }
    }

    /// <summary>
    /// Called when a bomb hits the dragon. Group bombs add their damage to the group's shared
    /// record; single bombs overwrite their record's damage. The damage comes from the handler that
    /// ExplessionBoom registered; if none is registered, tmp stays 0 and the dragon's health does
    /// not change.
    /// </summary>
    public void SetDamage(BombHandler bh)
    {
        World.PlayFx("mg_dragon_hit_dragon");
        m_DragonFly.SetDamage();
        if (bh.startTransfrom != null)
        {
            Transform tr = (Transform)Instantiate(m_StarHit);
            tr.parent = transform;
            tr.localScale = Vector3.one;
            tr.localPosition = transform.InverseTransformPoint(bh.transform.TransformPoint(Vector3.zero));
        }
        int tmp = 0;
        if (bh.m_FirstClick)
        {
            if (m_DictHandler.ContainsKey(bh.m_groudID))
            {
                HitData rr = m_DictHandler[bh.m_groudID].m_Bomb;
                tmp = World.GetCharacter().ResourceStore.CalculateDamage(bh.m_Target, rr.m_weapon);
                rr.m_Hit = bh.m_Target;
                rr.m_Damage += tmp;
                battleStats.MeleeCount += tmp;
            }
        }
        else if (m_DictHandler.ContainsKey(bh.m_id) && m_DictHandler[bh.m_id] != null)
        {
            HitData rr = m_DictHandler[bh.m_id].m_Bomb;
            tmp = World.GetCharacter().ResourceStore.CalculateDamage(bh.m_Target, rr.m_weapon);
            rr.m_Hit = bh.m_Target;
            rr.m_Damage = tmp;
            battleStats.MeleeCount += tmp;
        }

        m_DragonFly.m_AI.CurrHealth = m_DragonFly.m_AI.CurrHealth - tmp;
        // Only an exact zero ends the fight here: pending records are sent, the screen leaves
        // after a 0.2 second delay, and no damage number is shown for the final hit.
        if (m_DragonFly.m_AI.CurrHealth == 0)
        {
            MTimerToQuit = -10f;
            battleStats.CountProcessActions(m_Dict);
            ServerHandler.QueuePacketWithCallback(new DragonAttackPacket(m_Dict), OnHelthReady);
            m_Dict.Clear();
            battleStats.Reset();
            IsDragonDead = true;
            StartCoroutine("ToPrevScreen");
            World.SetDragonIntroTimer(0);
            return;
        }
        OnUserDamage(tmp);
    }
    private void HelthReady(object sender, System.EventArgs e)
    {
        SetResult(true);
    }
    private void SetResult(bool show)
    {
        m_RatingNum.transform.parent.gameObject.SetActiveRecursively(show);
    }
    /// <summary>
    /// Fills m_vectors with the up vector rotated by 0, 72, 144, 216 and 288 degrees around z; for
    /// example i = 1 gives about (-0.95, 0.31, 0).
    /// </summary>
    private void InitDir()
    {
        for (int i = 0; i < 5; i++)
        {
            float angle = i * 72;
            Quaternion qt = Quaternion.AngleAxis(angle, Vector3.forward);
            Vector3 vc = new Vector3(0, 1, 0);
            vc = qt * vc;
            m_vectors[i] = vc.normalized;
        }
    }
    private void SetEff(object sender, System.EventArgs e)
    {
    }
    /// <summary>
    /// Runs after Awake; InitCounters must come before m_IsStarted is set so the first life update
    /// does not raise the low-health warning.
    /// </summary>
    protected override void Start()
    {
        World.Instance.Character.AddNewMessageCountChanged(new EventHandler(OnGetNewMessage));
        SetResult(true);
        m_NoEnoughtSlots.gameObject.SetActiveRecursively(false);
        DragonRatingData.AddRatingChanged(new EventHandler(SetEff));
        World.GetCharacter().ResourceStore.m_BonusEvent += new EventHandler(OnBonus);

        ffboehl = false;

        StartCoroutine("WaitTimer");

        InitDir();
        m_UserLife.LabelStyle = UIProgressBarColored.ELabelStyle.CustomText;

        int num = World.GetCharacter().GetInventory().CountFreeSlots(HeroBagFiltr.bag);
        // The no-free-slots notice shows only when the bag has no free slot.
        m_NoEnoughtSlots.gameObject.SetActiveRecursively(num == 0);
        m_HelthLow.gameObject.SetActiveRecursively(false);
        m_HelthLow.parent.GetComponent<UITable>().repositionNow = true;

        m_ProgressHealth.LabelStyle = UIProgressBarColored.ELabelStyle.CustomText;

        DragonRatingData.AddRatingLoaded(new EventHandler(HelthReady));

        CurrBoxNum = 0;
        base.Start();

        m_FlameRoot.gameObject.SendMessage("OnEmmit", "0");

        InitCounters();

        m_DragonFly.m_AI.m_DragonSkinChanged += new IntCallback(OnDragonSkinChanged);

        GameObject tmp = GameObject.Find(ScreenOptions.GetDragonRatingTutorialHolder());
        // At most one leftover tutorial holder is removed: the rating one if present, otherwise
        // the bomb one.
        if (tmp != null) 
        {
            Destroy(tmp);
        }
        else
        {
            tmp = GameObject.Find(ScreenOptions.GetDragonBombTutorialHolder());
            if (tmp != null)
            {
                Destroy(tmp);
            }
        }


        m_IsStarted = true;

        // If a shot was in flight when the screen was last left, the dragon shot is replayed.
        already_play = PlayerPrefs.GetInt("DRAGON_DO_SHOT") == 1;
        if (already_play && m_DragonFly != null)
        {
            m_DragonFly.OnDragonShot(null, null);
        }



    }


    private void OnDragonSkinChanged(int val)
    {
    }

    internal AttackKind DialogReaction()
    {
        return (AttackKind)m_CurrSelectedBomb;
    }
    /// <summary>
    /// Requests the top five and opens the rating check window in Update for cf_RatingTime seconds.
    /// </summary>
    private void OnRatingClick()
    {
        Packet packet = new Top5Packet();
        ServerHandler.QueuePacketWithCallback(packet, OnRatingResult);
        m_IsCancel = false;
        m_CheckRating = cf_RatingTime;
    }

    /// <summary>
    /// Only one rating window at a time. The idle countdown is paused while it is open, and
    /// OnRatingCanceled restarts it.
    /// </summary>
    private void OnRatingResult(object sender, System.EventArgs e)
    {
        if (this ==null)
        {
            return;
        }
        if (m_RatingWindow != null)
        {
            return;
        }
        m_TimerToQuit = -10f;
        m_RatingWindow = World.CreateDialogSnapped("GUIInterface/GUIDragonRating", ScreenOptions.DragonRating(), false, true);
        m_RatingWindow.transform.parent = transform;
        Vector3 pos = m_RatingWindow.transform.localPosition;
        // Places the window in front of the rest of the screen on z.
        pos.z = -100;
        m_RatingWindow.transform.localPosition = pos;
        DragonRatingTablHandler com = m_RatingWindow.GetComponent<DragonRatingTablHandler>();
        if (sender != null)
        {
            World.GetCharacter().PlayerStats.Init(sender);
        }
        com.Init(World.GetCharacter().PlayerStats, m_DragonFly.m_AI.CurrItem, OnRatingCanceled);
    }

    private void OnRatingCanceled(object sender, System.EventArgs e)
    {
        m_TimerToQuit = DEFAULT_COUNT_SHELL;
    }

    /// <summary>
    /// param 0 and purchases the player cannot afford are ignored, and so is health at full life. A
    /// valid purchase is added to m_Dict and sent right away together with any pending hit records,
    /// and both tooltips' buy buttons stay blocked until OnBuyInvoked.
    /// </summary>
    void OnBuyBtnClick(int param)
    {
        // Stays 90 only when the purchase is refused; a sent purchase pauses the countdown below.
        m_TimerToQuit = 90f;
        if (param == 0) return;
        BuyActionData.BuyType bt = (BuyActionData.BuyType)param;
        if (bt == BuyActionData.BuyType.health && World.GetCharacter().GetLife() == World.GetCharacter().GetMaxLife())
            return;
        if (bt == BuyActionData.BuyType.fire && World.GetCharacter().ResourceStore.m_PriceBomb > World.GetCharacter().GetExperience())
            return;
        if (bt == BuyActionData.BuyType.shield && World.GetCharacter().ResourceStore.m_PriceShell > World.GetCharacter().GetExperience())
            return;
        if (bt == BuyActionData.BuyType.health && World.GetCharacter().ResourceStore.m_PriceHelth > World.GetCharacter().GetExperience())
            return;
        if (bt == BuyActionData.BuyType.shot && World.GetCharacter().ResourceStore.m_PriceShot > World.GetCharacter().GetExperience())
            return;
        if (bt == BuyActionData.BuyType.trajectory && World.GetCharacter().ResourceStore.m_PriceTrajectory > World.GetCharacter().GetExperience())
            return;
        if (bt == BuyActionData.BuyType.health)
        {
            World.PlayFx("ui_drink");
        }
        BuyActionData bh = new BuyActionData();
        bh.item = bt;
        m_Dict.Add(GetID(), bh);
        battleStats.CountProcessActions(m_Dict);
        Packet packetBuy = new DragonAttackPacket(m_Dict, true);
        m_Dict.Clear();
        battleStats.Reset();
        m_TimerToQuit = -10f;
        ServerHandler.QueuePacketWithCallback(packetBuy, OnBuyInvoked);
        m_LeftAttachTooltip.SendMessage("ContinueShow", 5);
        m_RightAttachTooltip.SendMessage("ContinueShow", 5);
        m_LeftAttachTooltip.SendMessage("ButtonBlock", 1);
        m_RightAttachTooltip.SendMessage("ButtonBlock", 1);
    }

    /// <summary>
    /// The countdown restarts before the destroyed-screen check, so it is reset in either case. A
    /// null or non-dictionary reply counts as empty; each of the dragon, top5 and dragonuser keys
    /// is applied only if present.
    /// </summary>
    private void OnBuyInvoked(object sender, System.EventArgs e)
    {
        m_TimerToQuit = DEFAULT_COUNT_SHELL;
        if (this == null)
        {
            return;
        }
        Dictionary<string, object> responseDict = sender as Dictionary<string, object>;
        if (responseDict == null)
            responseDict = new Dictionary<string, object>();
        if (responseDict.ContainsKey("dragon"))
        {
            Dictionary<string, object> dragon = (Dictionary<string, object>)responseDict["dragon"];
            m_DragonFly.m_AI.Update(dragon);
        }
        if (responseDict.ContainsKey("top5"))
        {
            World.GetCharacter().PlayerStats.Init((ArrayList)responseDict["top5"]);
        }
        if (responseDict.ContainsKey("dragonuser"))
        {
            World.GetCharacter().ResourceStore.Update((Dictionary<string, object>)responseDict["dragonuser"]);
        }
        m_LeftAttachTooltip.SendMessage("ButtonBlock", 0);
        m_RightAttachTooltip.SendMessage("ButtonBlock", 0);
    }

    /// <summary>
    /// Slots below 3 are bomb buttons, so they also become the selected bomb.
    /// </summary>
    void OnTooltip(int param)
    {
        m_CurrSelectedSlot = param;
        if (param < 3)
            m_CurrSelectedBomb = param;
        UpdateToolTip();
    }

    /// <summary>
    /// Slot 0 has no buy button; slots 1 to 5 show the price in place of &amp;cost and disable
    /// buying when experience is below it, and slot 5 also when life is full. Slots 0 and 3 align
    /// left, 2 and 5 right, 1 and 4 centre.
    /// </summary>
    void UpdateToolTip()
    {
        BalloonButtonInfo tt = new BalloonButtonInfo();
        tt.m_text = GetMyTooltip(m_CurrSelectedSlot);
        tt.m_Align = BallonCorner.ECornerAlign.centr;
        if (m_CurrSelectedSlot != 0)
        {
            tt.m_ShowBuyBtn = true;
        }
        if (m_CurrSelectedSlot == 1)
        {
            if (World.GetCharacter().GetExperience() < World.GetCharacter().ResourceStore.m_PriceBomb)
                tt.m_DisableBtn = true;
            tt.m_text = tt.m_text.Replace("&cost", World.GetCharacter().ResourceStore.m_PriceBomb.ToString());
        }
        if (m_CurrSelectedSlot == 2)
        {
            if (World.GetCharacter().GetExperience() < World.GetCharacter().ResourceStore.m_PriceShot)
                tt.m_DisableBtn = true;
            tt.m_text = tt.m_text.Replace("&cost", World.GetCharacter().ResourceStore.m_PriceShot.ToString());
        }
        if (m_CurrSelectedSlot == 3)
        {
            if (World.GetCharacter().GetExperience() < World.GetCharacter().ResourceStore.m_PriceShell)
                tt.m_DisableBtn = true;
            tt.m_text = tt.m_text.Replace("&cost", World.GetCharacter().ResourceStore.m_PriceShell.ToString());
        }
        if (m_CurrSelectedSlot == 4)
        {
            if (World.GetCharacter().GetExperience() < World.GetCharacter().ResourceStore.m_PriceTrajectory)
                tt.m_DisableBtn = true;
            tt.m_text = tt.m_text.Replace("&cost", World.GetCharacter().ResourceStore.m_PriceTrajectory.ToString());
        }
        if (m_CurrSelectedSlot == 5)
        {
            if (World.GetCharacter().GetLife() == World.GetCharacter().GetMaxLife() || World.GetCharacter().GetExperience() < World.GetCharacter().ResourceStore.m_PriceHelth)
                tt.m_DisableBtn = true;
            tt.m_text = tt.m_text.Replace("&cost", World.GetCharacter().ResourceStore.m_PriceHelth.ToString());
        }
        if (m_CurrSelectedSlot == 0 || m_CurrSelectedSlot == 3)
        {
            tt.m_Align = BallonCorner.ECornerAlign.left;
        }
        if (m_CurrSelectedSlot == 2 || m_CurrSelectedSlot == 5)
        {
            tt.m_Align = BallonCorner.ECornerAlign.right;
        }
        // Right-pane slots 3 to 5 go to the right tooltip under the slot id; the rest go to the
        // left tooltip under the selected bomb.
        if (m_CurrSelectedSlot > 2)
        {
            tt.id = m_CurrSelectedSlot;
            m_RightAttachTooltip.SendMessage("UpdateTooltip", tt);
        }
        else
        {
            tt.id = m_CurrSelectedBomb;
            m_LeftAttachTooltip.SendMessage("UpdateTooltip", tt);
        }
    }

    /// <summary>
    /// Slot ids map to consecutive locale text ids starting at a fixed base.
    /// </summary>
    string GetMyTooltip(int id)
    {
        int ids = 1985;

        return Locale.GetText(id + ids);
    }

    private void OnSlotFinish(object sender, System.EventArgs e)
    {
        m_HeroPlashka.localPosition = new Vector3(0, 0, 2000f);
    }

    /// <summary>
    /// Starts the cooldown tween for the selected bomb slot, from 1 down to 0 over that slot's
    /// timeout, and disables the gun until OnFinishTween ends it.
    /// </summary>
    void ExitFromBonuslot()
    {
        if (m_CurrSelectedBomb == 0)
        {
            m_IsFinishedBombs = false;
            TweenValueParams tv = UITweener.Begin<TweenValueParams>(m_Slot1.gameObject, m_TimeOutBomb_1);
            tv.from = 1;
            tv.to = 0;
            tv.Value = 1;
            tv.enabled = true;
        }
        else if (m_CurrSelectedBomb == 1)
        {
            m_IsFinishedHelth = false;
            TweenValueParams tv = UITweener.Begin<TweenValueParams>(m_Slot2.gameObject, m_TimeOutBomb_2);
            tv.from = 1;
            tv.to = 0;
            tv.Value = 1;
            tv.enabled = true;
        }
        else if (m_CurrSelectedBomb == 2)
        {
            m_IsFinishedArmor = false;
            TweenValueParams tv = UITweener.Begin<TweenValueParams>(m_Slot3.gameObject, m_TimeOutBomb_3);
            tv.from = 1;
            tv.to = 0;
            tv.Value = 1;
            tv.enabled = true;
        }

        if (m_CurrSelectedBomb < 3)
        {
            m_Gun.EnableShot(false);
        }
    }

    /// <summary>
    /// The zero check makes sure 0 is never returned; after Start resets the counter the first id
    /// is 1.
    /// </summary>
    internal static int GetID()
    {
        CurrBoxNum++;
        if (CurrBoxNum == 0) CurrBoxNum++;
        return CurrBoxNum;
    }

    /// <summary>
    /// A bomb in flight is kept with the dragon's shots, so that leaving the map removes it too.
    /// </summary>
    internal void AddEmitParticle(BombHandler bomb)
    {
        m_Shots.Add(bomb.gameObject);
    }

    /// <summary>
    /// Called when a bomb is launched: starts its slot cooldown, restarts the idle countdown unless
    /// it is paused, and gives the bomb a fresh id. A group is registered once under its group id,
    /// and later bombs of the group leave the first entry in place.
    /// </summary>
    internal void ExplessionBoom(BombHandler tr)
    {
        if (m_DragonFly != null && tr != null)
        {
            ExitFromBonuslot();
            if (MTimerToQuit != -10f) MTimerToQuit = DEFAULT_COUNT_SHELL;
            tr.m_id = GetID();

            if (tr.m_FirstClick)
            {
                if (!m_DictHandler.ContainsKey(tr.m_groudID)) m_DictHandler.Add(tr.m_groudID, tr);
            }
            else m_DictHandler.Add(tr.m_id, tr);
        }

        // The first explosion hides the tutorial and stores the key, so it never shows again.
        if (FirstTime)
        {
            FirstTime = false;
            m_Tutorial.gameObject.SetActiveRecursively(false);
            PlayerPrefs.SetInt("ALREADY_PLAY_DRAGON", 1);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Reply to every DragonAttackPacket: allows the next batch and restarts the idle countdown
    /// before any early return, so an error reply still resumes the countdown.
    /// </summary>
    private void OnHelthReady(object sender, System.EventArgs e)
    {
        m_CanSend = true;
        MTimerToQuit = DEFAULT_COUNT_SHELL;
        if (this == null)
        {
            return;
        }
        if (sender == null)
        {
            return;
        }
        if (sender is ServerErrorResponse)
        {
            return;
        }

        Dictionary<string, object> responseDict = (Dictionary<string, object>)sender;
        if (responseDict != null)
        {
            responseDict = (Dictionary<string, object>)responseDict["dragon"];
            m_DragonFly.m_AI.Update(responseDict);
        }
    }

    /// <summary>
    /// Also used as a dialog result handler. A time sync is always queued; only the Back button
    /// leaves, with the delay of ToPrevScreen when a screen instance exists.
    /// </summary>
    internal static bool OnBackPressed(object sender, EButton bt)
    {
        Packet packet = new SyncTimePacket();
        ServerHandler.QueuePacket(packet);
        if (bt == EButton.Back)
        {
            if (_this != null)
                _this.StartCoroutine("ToPrevScreen");
            else
                World.GoBackScreen();
        }
        return true;
    }

    /// <summary>
    /// An invalid selected bomb is reset to bomb 0 first. At 3 percent life or less a dialog is
    /// shown and firing is refused; otherwise the selected slot's cooldown flag decides, and
    /// indexes above 2 are refused.
    /// </summary>
    internal bool CanFire()
    {
        if (!World.GetCharacter().ResourceStore.IsBombItemValid(m_CurrSelectedBomb))
        {
            m_CurrSelectedBomb = 0;
            m_CurrSelectedSlot = 0;
            m_LeftButtons[0].isChecked = true;
        }

        float currHP = (float)World.GetCharacter().GetLife() / (float)World.GetCharacter().GetMaxLife();
        if (currHP <= 0.03f)
        {
            Dlg.ShowDialogWindowNGUI(250, new ButtonResultHandler(OnBackPressed));
            return false;
        }

        if (m_CurrSelectedBomb == 0)
            return m_IsFinishedBombs;
        if (m_CurrSelectedBomb == 1)
            return m_IsFinishedHelth;
        if (m_CurrSelectedBomb == 2)
            return m_IsFinishedArmor;
        return false;
    }

    /// <summary>
    /// Any button of the timeout dialog leaves the screen.
    /// </summary>
    bool OnTimeoutDialogClosed(object sender, EButton bt)
    {
        if (this != null)
        {
            StartCoroutine("ToPrevScreen");
        }
        return true;
    }

    /// <summary>
    /// The short delay lets the current frame finish before the screen is destroyed.
    /// </summary>
    IEnumerator ToPrevScreen()
    {
        yield return new WaitForSeconds(0.2f);
        Destroy(gameObject);
        World.GoBackScreen();
        yield return 0;
    }

    IEnumerator ToVillageScreen()
    {
        yield return new WaitForSeconds(0.2f);
        Destroy(gameObject);
        World.AssignScreenSimple(EScreenID.village);
        yield return 0;
    }
    #endregion

    #region work with corrections

    /// <summary>
    /// Correction handlers receive the incoming value by reference and may lower it by a locally
    /// counted total; each returns true. This one also zeroes MagicCount after subtracting it.
    /// </summary>
    bool OnLifeCorrection(ref int vl)
    {
        if (m_CurrUseDefender)
        {
            vl = vl - battleStats.MagicCount;
            battleStats.MagicCount = 0;
        }
        return true;
    }
    bool OnBombCorrection1(ref int vl)
    {
        if (m_UseCorrectionB1)
        {
            vl = vl - battleStats.FireCount;
        }
        return true;
    }
    bool OnBombCorrection2(ref int vl)
    {
        if (m_UseCorrectionB2)
        {
            vl = vl - battleStats.ShotCount;
        }
        return true;
    }

    bool OnShellCorrection(ref int vl)
    {
        if (m_CurrUseBullet)
        {
            vl = vl - battleStats.EffectCount;
        }
        return true;
    }
    bool OnTrajectoryCorrection(ref int vl)
    {
        if (m_UseCorrectionTraj)
        {
            vl = vl - battleStats.WeaponCount;
        }
        return true;
    }

    bool OnHealthCorrection(ref int vl)
    {
        return true;
    }
    #endregion

    /// <summary>
    /// Once per cf_CheckTime, leaves the battle when the dragon timer has run out or the intro
    /// timer is at or before server time.
    /// </summary>
    void Update()
    {
        m_CheckTimer -= Time.deltaTime;
        if (m_CheckTimer < 0)
        {
            m_CheckTimer = cf_CheckTime;
            if (World.Instance.TimerServiceInstance.GetRemainingTime(ETimer.dragon_timer) == 0f || World.GetDragonIntroTimer() <= World.GetServerTime())
            {
                World.GoBackScreen();
                Destroy(gameObject);
            }
        }
        if (GUIHelpHandler.isActive)
        {
            m_TimerToQuit = DEFAULT_COUNT_SHELL;
        }
        // On reaching zero the timeout dialog is shown once and the countdown is set to -10, so it
        // does not open again until something restarts it; the rest of that frame is skipped.
        if (m_TimerToQuit > 0)
        {
            m_TimerToQuit = m_TimerToQuit - Time.deltaTime;
        }
        else if (m_TimerToQuit != -10f)
        {
            m_TimerToQuit = -10;
 
            WrapWndParams wnd = Dlg.GetWndParams(251, new ButtonResultHandler(OnTimeoutDialogClosed));
            wnd.Modal = true;
            Dlg.ShowDialogWindowNGUI(wnd);

            return;
        }

        if (!m_IsCancel)
        {
            m_CheckRating -= Time.deltaTime;
            if (m_CheckRating < 0)
            {
                m_CheckRating = 0.0f;
                m_IsCancel = true;
            }
        }
        // An inspector toggle that fires one dragon shot and resets itself.
        if (shot_fire)
        {
            shot_fire = false;
            OnDragonFireBall(1.ToString());
        }
        
        // About once a second a random value 0 to 3 is drawn; 0 flashes nothing, 1 to 3 flash that
        // tower, which scales from 22 to 80 while fading out over half a second.
        sh_deltaTime += Time.deltaTime;
        if (sh_deltaTime > 1f)
        {
            sh_deltaTime = 0;
            int val = UnityEngine.Random.Range(0, 4);
            if (val == 0) return;
            switch (val)
            {
                case 1:
                    m_tow1.color = Color.white;
                    TweenColor com = TweenColor.Begin(m_tow1.gameObject, .5f, new Color(1, 1, 1, 0));
                    m_tow1.transform.localScale = new Vector3(22, 22, 1);
                    TweenScale com2 = TweenScale.Begin(m_tow1.gameObject, .5f, new Vector3(80, 80, 1));
                    break;
                case 2:
                    m_tow2.color = Color.white;
                    TweenColor com3 = TweenColor.Begin(m_tow2.gameObject, .5f, new Color(1, 1, 1, 0));
                    m_tow2.transform.localScale = new Vector3(22, 22, 1);
                    TweenScale com4 = TweenScale.Begin(m_tow2.gameObject, .5f, new Vector3(80, 80, 1));
                    break;
                case 3:
                    m_tow3.color = Color.white;
                    TweenColor com5 = TweenColor.Begin(m_tow3.gameObject, .5f, new Color(1, 1, 1, 0));
                    m_tow3.transform.localScale = new Vector3(22, 22, 1);
                    TweenScale com6 = TweenScale.Begin(m_tow3.gameObject, .5f, new Vector3(80, 80, 1));
                    break;
            }
        }
    }
    /// <summary>
    /// Called when a dragon shot is destroyed. The hit is recorded, one health potion is spent if
    /// any remain, and a shield absorbs the hit if one is left; otherwise the damage is taken from
    /// life.
    /// </summary>
    private void OnDie(object sender, System.EventArgs e)
    {
        if (World.GetCharacter().ResourceStore.CountShell > 0)
        {
            World.PlayFx("mg_dragon_shield");
        }
        else
        {
            World.PlayFx("mg_dragon_hit_user");
        }
        DragonShot ds = (DragonShot)sender;
        
        bool eble = true;

        if (ds != null && ds.hitInfo != null)
        {
            int key = GetID();
            m_Dict.Add(key, ds.hitInfo);
            int maxPack = m_DragonFly.m_AI.GetAnswersPack();
            // With an answer-pack size of 5, the sixth pending record sends the batch, provided no
            // batch is already waiting for a reply.
            if (m_Dict.Count > maxPack && m_CanSend)
            {
                eble = false;
                battleStats.CountProcessActions(m_Dict);
                m_TimerToQuit = -10f;
                m_CanSend = false;
                Packet packet = new DragonAttackPacket(m_Dict);
                ServerHandler.QueuePacketWithCallback(packet, OnHelthReady);
                m_Dict.Clear();
                battleStats.Reset();
            }
        }

        bool isShell = false;

        if (World.GetCharacter().ResourceStore.CountHealth > 0)
        {
            World.GetCharacter().ResourceStore.CountHealth--;
            battleStats.ArrowCount++;
        }
        if (World.GetCharacter().ResourceStore.CountShell > 0)
        {
            isShell = true;
            m_CurrUseBullet = false;
            World.GetCharacter().ResourceStore.CountShell--;
            m_CurrUseBullet = true;
            battleStats.EffectCount++;

        }
        else
        {
            // When a batch was just sent, this hit went out in it and the stats were reset, so its
            // damage is not added to the fresh MagicCount.
            if (eble) battleStats.MagicCount += (int)ds.hitInfo.damage;


            // The flag is off during this local life change, so OnLifeCorrection, if raised during
            // it, leaves the value untouched; after that it subtracts MagicCount from later
            // values.
            m_CurrUseDefender = false;
            World.GetCharacter().SetLife(World.GetCharacter().GetLife() - (int)ds.hitInfo.damage);
            m_CurrUseDefender = true;
        }

        if (m_DamageTemplate != null)
        {
            GameObject obj = (GameObject)Instantiate(m_DamageTemplate.gameObject);

            obj.transform.parent = World.Instance.transform;
            obj.transform.localScale = Vector3.one * 15;
            DamageHandler dh = obj.GetComponent<DamageHandler>();
            dh.isTemplate = false;
            dh.m_TimeTolive = 2.0f;
            dh.m_Direction = new Vector3(1,  1, 0).normalized;
            dh.m_SpeedCoeff = 100f;
            Vector3 pos = m_Cannon.localPosition;
            obj.transform.localPosition = pos;
            string val = "-" + ds.hitInfo.damage;
            // An absorbed hit shows 0 instead of the damage.
            if (isShell) val = "0";
            obj.SendMessage("SetValue", val);
        }

        already_play = false;
    }

    /// <summary>
    /// A group bomb's record joins m_Dict only when its shared group_count reaches zero, so a group
    /// of three gives one record on the third explosion; single bombs move at once. The batch rule
    /// is the same as in OnDie.
    /// </summary>
    internal void OnBombExploded(object sender, System.EventArgs e)
    {
        if (this == null)
        {
            return;
        }
        BombHandler bh = (BombHandler)sender;
        if (bh.m_FirstClick)
        {
            bh.m_Bomb.group_count--;
            if (bh.m_Bomb.group_count <= 0)
            {
                m_DictHandler.Remove(bh.m_groudID);
                m_Dict.Add(bh.m_groudID, bh.m_Bomb);
            }
        }
        else
        {
            m_DictHandler.Remove(bh.m_id);
            m_Dict.Add(bh.m_id, bh.m_Bomb);
        }
        if (m_Dict.Count > m_DragonFly.m_AI.GetAnswersPack() && m_CanSend)
        {
            m_CanSend = false;
            battleStats.CountProcessActions(m_Dict);
            m_TimerToQuit = -10f;
            Packet packet = new DragonAttackPacket(m_Dict);
            ServerHandler.QueuePacketWithCallback(packet, OnHelthReady);
            m_Dict.Clear();
            battleStats.Reset();
        }
    }

    /// <summary>
    /// Ceiling of max life divided by damage_percent_to_user, returned as a float.
    /// </summary>
    private float GetDamage()
    {
        int ret = Mathf.CeilToInt(World.GetCharacter().GetMaxLife() / World.GetCharacter().ResourceStore.damage_percent_to_user);
        
        return ret;
    }

    void OnDragonUpBytakeoff(string on)
    {
        m_DragonFly.OnDragonUpBytakeoff();
    }

    void OnFlame(string on)
    {
        m_FlameRoot.gameObject.SendMessage("OnEmmit", on);
    }

    /// <summary>
    /// The argument is unused. Marks a shot in flight, spawns it at the shot dummy, launches it at
    /// the cannon and gives it damage from GetDamage; OnDie runs when it is destroyed.
    /// </summary>
    void OnDragonFireBall(string on)
    {
        already_play = true;
        GameObject obj = (GameObject)Instantiate(m_Shot.gameObject);
        m_Shots.Add(obj);

        obj.transform.parent = transform;
        obj.transform.localScale = Vector3.one;
        obj.transform.position = m_DragonShotDummy.transform.TransformPoint(Vector3.zero);
        DragonShot ds = obj.GetComponent<DragonShot>();
        ds.Destroyed = new EventHandler(OnDie);
        ds.m_IsUpdate = true;
        ds.Launch(m_Cannon, transform);
        DragonHitData rr = new DragonHitData();
        rr.damage = GetDamage();
        ds.hitInfo = rr;
    }


    /// <summary>
    /// Mirrors the dragon root on x each call, so two calls restore the original facing.
    /// </summary>
    private void OnScaleAfterTurn(string prm)
    {
        if (MCurrScaleState == CurrScaleState.normal)
        {
            MCurrScaleState = CurrScaleState.reverse;
            m_DragonFly.m_RootObject.localScale = new Vector3(-1, 1, 1);
        }
        else
        {
            MCurrScaleState = CurrScaleState.normal;
            m_DragonFly.m_RootObject.localScale = new Vector3(1, 1, 1);
        }
        IsScaleTurning = false;
    }
}
