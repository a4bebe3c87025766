/*
 * Runs a quest battle screen: Init fills in names, life bars and boost icons for hero and opponent
 * from a BattleLog, then builds two sprite animations whose clips may finish loading later. When
 * both animations report loaded, the handler gives them, the log and the life bars to the main
 * camera's AnimationEventController and starts playback. The battle ends through the controller's
 * end event or the skip button, and both paths open a debriefing dialog. Destroying the screen
 * resets the static flags, the camera and the sprite cache.
 */
using System.Collections.Generic;
using GUIJalrizo;

using System;
using UnityEngine;

public class QuestBattleFieldHandler : BaseScreenHandler 
{
    /// <summary>
    /// This class only ever sets it to zero, when the screen is destroyed.
    /// </summary>
    internal static int activeCount;
	
    public Transform boostsChar;
    public Transform boostsOpponent;
    public UIProgressBarColored lifePrChar;
    public UIProgressBarColored lifePrOpponent;
    public UILabel labelNameChar;
    public UILabel labelNameOpponent;
    public UISprite healthSprite;
    public UITexture BgTexture;
    public GiftBoxHandler giftBoxChar;
	
	/// <summary>
	/// Counts OnLoaded callbacks, one per animation; playback starts when it reaches 2.
	/// </summary>
	int frames_loaded = 0;
	GUIJalrizo.AnimationsGUI hero;
	GUIJalrizo.AnimationsGUI opponent;
	
    private BattleLog log;
	
    int _location = 0;
	
	public bool fromInfBoard = false;
	public Transform callWhenClose;
	
	public string _revardStr = string.Empty;
	
	public Transform ButtonSkip;

    /// <summary>
    /// Set in Start and cleared in OnDestroy.
    /// </summary>
    public static bool IsActive = false;

    void Awake()
    {
        // The spinner stays on and skip stays disabled until OnLoaded sees both animations ready.
        World.Instance.m_SpinnerHandler.SetState("quest_battle", true);		
        ButtonSkip.GetComponent<UIButtonColored>().IsEnable = false;
    }

    protected override void Start()
    {
        base.Start();

        IsActive = true;
        World.SendHudState(HudMode.hide);
        if (World.CurrentQuest != null)
        {
            // With fromInfBoard and location 3 the name is "quest_location3_fight"; otherwise the
            // current quest's m_id picks the background.
            BgTexture.TextureName = "quest_location" + (fromInfBoard ? _location.ToString() : World.CurrentQuest.m_id.ToString()) + "_fight";
        }
        else
        {
            BgTexture.TextureName = "quest_location" + _location + "_fight";
        }
    }

    /// <summary>
    /// Call this before Start runs, or the background is chosen from the default location 0.
    /// </summary>
    internal void SetLocationId(int id)
    {
        _location = id;
    }

    internal void Init(BattleLog _log)
    {
		// Unity's overloaded == is true for a destroyed component, so Init does nothing on a
		// screen that was already torn down.
		if (this == null)
		{
			return;
		}
		
        log = _log;

        labelNameChar.text = log.Hero_info.GetPlayerName();
        labelNameOpponent.text = log.Opponent_info.GetPlayerName();

        lifePrChar.MaxValue = log.Hero_info.GetMaxLife();
        lifePrChar.Value = log.Hero_info.GetLife();

        lifePrOpponent.MaxValue = log.Opponent_info.GetMaxLife();
        lifePrOpponent.Value = log.Opponent_info.GetLife();

        InitBoosts(log.Hero_info, boostsChar);
        InitBoosts(log.Opponent_info, boostsOpponent);
        if (giftBoxChar != null)
        {
            giftBoxChar.SetPlayer(log.Hero_info);
        }
        LoadClips();
        // Asks each group to lay out again now that InitBoosts has added icons to it.
        boostsChar.GetComponent<UIButtonsGroup>().repositionNow = true;
        boostsOpponent.GetComponent<UIButtonsGroup>().repositionNow = true;
    }

    private void InitBoosts(CharacterInfo player, Transform boostsGroup)
    {
        List<Item> boosts = player.GetInventory().GetItems(); 
        // Permanent items are shown together with the regular inventory items.
        boosts.AddRange(player.GetInventory().GetPermanentItems());
        foreach (Item boost in boosts)
        {
            string icon_name = boost.TextureName;
            // Items without a texture get no icon.
            if (icon_name != string.Empty)
            {
                // add boost
                GameObject go_boost = new GameObject("boost");
                go_boost.transform.parent = boostsGroup;
                go_boost.transform.localScale = Vector3.one;
                go_boost.transform.localPosition = Vector3.zero;

                UISprite sprite = go_boost.AddComponent<UISprite>();
                sprite.transform.localPosition = Vector3.zero;
                sprite.atlas = healthSprite.atlas;
                // Icons come from the atlas of healthSprite; a TextureName of "shield" gives
                // sprite "i_shield".
                sprite.spriteName = "i_" + icon_name;
				
                sprite.MakePixelPerfect();
				
                go_boost.AddComponent<UIDragPanelContents>();
                // The collider lets NGUI hit-test the icon so that dragging it scrolls the panel.
                NGUITools.AddWidgetCollider(go_boost).isTrigger = false;
            }
        }
    }

    void OnSkipClick(GameObject go)
    {
        // Disables the clicked button so repeated clicks do not open more debriefings.
        go.GetComponent<UIButtonColored>().IsEnable = false;
        QuestEnd();
    }

    private void LoadClips()
    {
		hero = new GUIJalrizo.AnimationsGUI(transform);	
		opponent = new GUIJalrizo.AnimationsGUI(transform);
		
		hero.Rect = new Rect(0,0,100,100);
		opponent.Rect = new Rect(0,0,100,100);

        StartAnimation();
    }

    AnimationEventController evc;
	
	SpriteAnimationClip hero_clip;
	SpriteAnimationClip opponent_clip;
	
    private void StartAnimation()
    {
        if (World.UseDebugLog)
        {
            Debug.LogWarning("StartAnimation");
        }

        frames_loaded = 0;

        hero_clip = log.HeroClip;
        evc = Camera.main.GetComponent<AnimationEventController>();
        // A missing hero clip returns before the opponent is set up, so the count never reaches
        // two and playback never starts.
        if (hero_clip == null)
        {
            return;
        }
		hero_clip.isHero = true;
        hero_clip.SetAtlas(log.Hero_info.GetAtlasSpriteName());
        hero_clip.SetTextures(log.Hero_info.GetBoneSprites());
        // A null atlas means the clip is still loading, so Init waits for the Loaded callback;
        // otherwise the handler is called at once.
        if (hero_clip.atlas == null)
        {
            hero_clip.Loaded = OnHClipLoaded;
        }
        else
        {
            OnHClipLoaded(null, null);
        }

        opponent_clip = log.OpponentClip;
        opponent_clip.SetAtlas(log.Opponent_info.GetAtlasSpriteName());
        opponent_clip.SetTextures(log.Opponent_info.GetBoneSprites());
        if (opponent_clip.atlas == null)
        {
            opponent_clip.Loaded = OnOClipLoaded;
        }
        else
        {
            OnOClipLoaded(null, null);
        }
    }

    void OnHClipLoaded(object sender, System.EventArgs e)
    {
        hero.SpriteClip = hero_clip;
        hero.Init(transform, OnLoaded);
    }

    void OnOClipLoaded(object sender, System.EventArgs e)
    {
        opponent.SpriteClip = opponent_clip;
        opponent.Init(transform, OnLoaded);
    }

    void OnBattleEnded(object sender, System.EventArgs eventData)
    {
        QuestEnd();
    }

    /// <summary>
    /// Called once per animation; only the second call wires up the controller and starts the
    /// fight.
    /// </summary>
    private void OnLoaded(object sender, System.EventArgs e)
    {
		++frames_loaded;

        if (frames_loaded == 2)
        {
            World.ToggleTransition(false);
            World.Instance.m_SpinnerHandler.SetState("quest_battle", false);
            ButtonSkip.GetComponent<UIButtonColored>().IsEnable = true;

            evc.hero = hero;
            evc.opponent = opponent;

            evc.battleLog = log;
            evc.Log = log.Log;
            // The cast to object forces a plain reference null check.
            if ((object)evc.Log == null)
            {
                ErrorReporter.SentFormattedMSG("log.Log == null", "test - 1");
            } 

            evc.EndBattleEvent = OnBattleEnded;
            evc.barHero = lifePrChar;
            evc.barOpponent = lifePrOpponent;           

            // Turns the opponent to face the hero before both animations start.
            opponent.Rotate();
            hero.Start(0);
            opponent.Start(0);
        }
    }

    /// <summary>
    /// Reached from skip or from the controller's end event; evc stays null if StartAnimation never
    /// ran.
    /// </summary>
    private void QuestEnd()
    {
        if (evc != null)
        {
            evc.StopAll();
        }
        GameObject debriefing = World.CreateDialogSnapped("GUIInterface/GUIQuestDebriefing", ScreenOptions.QuestDebriefing(), true, true);
        QuestDebriefingHandler handler = debriefing.GetComponent<QuestDebriefingHandler>();
        handler.Init(log, _revardStr, IOnQuestBackClick);
    }

    /// <summary>
    /// A board-opened screen with a caller hands focus back and destroys itself; otherwise it
    /// returns to the previous screen.
    /// </summary>
    bool IOnQuestBackClick(object sender, EButton e)
    {
        if (fromInfBoard == true && callWhenClose != null)
        {
            callWhenClose.SendMessage("MoveToForward");

            Destroy(this.gameObject);
        }
        else
        {
            World.GoBackScreen();
        }

        return true;
    }

    /// <summary>
    /// Clears the static flags, restores the 2D camera, frees both animations and empties the
    /// sprite animation cache.
    /// </summary>
    private void OnDestroy()
    {
		activeCount = 0;
        IsActive = false;
        if (fromInfBoard == true && callWhenClose != null)
        {
            callWhenClose.SendMessage("MoveToForward");
        }

        Camera.mainCamera.SendMessage("ResetCamera2D");
		
		if (opponent != null)
		{
			opponent.Delete();
		}
		
		if (hero != null)
		{
			hero.Delete();
		}

        SpriteAnimationUtility.ClearCache();
    }
}
