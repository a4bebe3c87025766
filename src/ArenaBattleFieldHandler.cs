/*
 * Plays back a recorded arena battle between the hero and an opponent, then opens a result dialog.
 * Init fills names, life bars and item icons from the BattleLog and creates two AnimationsGUI
 * players, one per side. Each player's clip is bound once its atlas is loaded, with AnimComplete
 * as the callback, and only on the second call does the camera's AnimationEventController receive
 * the players, log and life bars before playback begins. The controller's end-of-battle event and
 * the skip button both lead to OnResultClick, which stops both players and opens a zombie, quest
 * or arena debriefing. The static IsActive flag lasts from Awake to OnDestroy, and OnDestroy
 * releases the players, the sprite cache and the dialog.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using GUIJalrizo;

public class ArenaBattleFieldHandler : BaseScreenHandler
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so other code can tell whether a battle screen
    /// currently exists.
    /// </summary>
    public static bool IsActive = false;

    public Transform boostsChar = null;
    public Transform boostsOpponent = null;

    public UIProgressBarColored lifePrChar = null;
    public UIProgressBarColored lifePrOpponent = null;
    public UILabel labelNameChar = null;
    public UILabel labelNameOpponent = null;
    public UISprite healthSprite = null;
    public Transform ButtonSkip = null;

    public GiftBoxHandler giftBoxChar = null;
    public GiftBoxHandler giftBoxOpponent = null;

    private AnimationEventController ctrl = null;
    /// <summary>
    /// Counts AnimComplete calls; playback starts when it reaches 2, one call for each side.
    /// </summary>
    private int exitCount = 0;

    private AnimationsGUI heroAnim = null;
    private AnimationsGUI oppoAnim = null;

    /// <summary>
    /// Together with fromInfBoard, this chooses the return path: when both are set, this transform
    /// gets "MoveToForward" instead of World.GoBackScreen being called.
    /// </summary>
    internal Transform returnTarget = null;
    public bool fromInfBoard = false;

    private BattleLog log = null;

    /// <summary>
    /// The dialog created in OnResultClick, which is destroyed together with this screen.
    /// </summary>
    private GameObject popup_result = null;

    private SpriteAnimationClip heroClip = null;
    private SpriteAnimationClip oppClip = null;

    void Awake()
    {
        IsActive = true;
        World.Instance.m_SpinnerHandler.SetState("arena_battle", true);
        // Skip stays disabled until AnimComplete has wired up both players, so the result cannot
        // be requested before playback is set up.
        ButtonSkip.GetComponent<UIButtonColored>().IsEnable = false;
    }

    protected override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// Must run once after the screen is created, because every later step reads log, Hero_info and
    /// Opponent_info.
    /// </summary>
    internal void Init(BattleLog _log)
    {
        World.SendHudState(HudMode.hide);
        log = _log;

        labelNameChar.text = log.Hero_info.GetPlayerName();
        labelNameOpponent.text = log.Opponent_info.GetPlayerName();

        lifePrChar.MaxValue = log.Hero_info.GetMaxLife();
        lifePrChar.Value = log.Hero_info.GetLife();

        lifePrOpponent.MaxValue = log.Opponent_info.GetMaxLife();
        lifePrOpponent.Value = log.Opponent_info.GetLife();

        CreateItems(log.Hero_info, boostsChar);
        CreateItems(log.Opponent_info, boostsOpponent);

        if (giftBoxChar != null)
            giftBoxChar.SetPlayer(log.Hero_info);

        if (giftBoxOpponent != null)
        {
            // Against a zombie opponent the opponent's gift box is hidden instead of filled.
            if (log.Opponent_info.CurrRace == ERace.zombie)
            {
                giftBoxOpponent.gameObject.SetActiveRecursively(false);
            }
            else
                giftBoxOpponent.SetPlayer(log.Opponent_info);
        }

        StartCameraPosition();
        // The icon groups are laid out again because CreateItems has just added children to them.
        boostsChar.GetComponent<UIButtonsGroup>().repositionNow = true;
        boostsOpponent.GetComponent<UIButtonsGroup>().repositionNow = true;
    }

    /// <summary>
    /// Adds one icon per item whose TextureName is not empty, using healthSprite's atlas; an item
    /// with TextureName "x" gets the sprite "i_x", and an item with an empty name gets no icon.
    /// </summary>
    void CreateItems(CharacterInfo player, Transform boostsGroup)
    {
        List<Item> items = player.GetInventory().GetItems();

        // Only on the local player's side of a zombie fight are the boxed items shown as well.
        if (player.m_UserID == World.GetCharacter().m_UserID && log.Opponent_info.CurrRace == ERace.zombie)
            items.AddRange(World.GetCharacter().GetInventory().GetItemsInBox());

        foreach (Item item in items)
        {
            string str = item.TextureName;
            if (str != string.Empty)
            {
                GameObject go = new GameObject("boost");
                go.transform.parent = boostsGroup;
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = Vector3.zero;
                UISprite sprite = go.AddComponent<UISprite>();
                sprite.transform.localPosition = Vector3.zero;
                sprite.atlas = healthSprite.atlas; 
                sprite.spriteName = "i_" + str;
                sprite.MakePixelPerfect();

                go.AddComponent<UIDragPanelContents>();
                // The collider, together with UIDragPanelContents, lets the icon be dragged inside
                // its panel.
                NGUITools.AddWidgetCollider(go).isTrigger = false;
            }
        }
    }

    void OnSkipClick(GameObject go)
    {
        // The button is disabled first, so that a second click cannot run OnResultClick again.
        go.GetComponent<UIButtonColored>().IsEnable = false;

        OnResultClick();
    }

    void StartCameraPosition()
    {
        heroAnim = new AnimationsGUI(transform);
        oppoAnim = new AnimationsGUI(transform);

        heroAnim.Rect = new Rect(0, 0, 100, 100);
        oppoAnim.Rect = new Rect(0, 0, 100, 100);

        StartAnimation();
    }

    void StartAnimation()
    {
        ctrl = Camera.main.GetComponent<AnimationEventController>();
        exitCount = 0;

        heroClip = log.HeroClip;
        // Without a hero clip the method returns before the opponent is configured, so
        // AnimComplete is never reached and playback does not start.
        if (heroClip == null)
            return;
        heroClip.isHero = true;
        heroClip.SetAtlas(log.Hero_info.GetAtlasSpriteName());
        heroClip.SetTextures(log.Hero_info.GetBoneSprites());

        // If the atlas is not loaded yet, Hero_Loaded runs later from the Loaded event; otherwise
        // it runs immediately.
        if (heroClip.atlas == null)
            heroClip.Loaded = new EventHandler(Hero_Loaded);
        else
            Hero_Loaded(null, null);

        oppClip = log.OpponentClip;
        oppClip.SetAtlas(log.Opponent_info.GetAtlasSpriteName());

        if(log.Opponent_info.CurrRace == ERace.zombie)
        {
            DragonChange(log);
        }

        oppClip.SetTextures(log.Opponent_info.GetBoneSprites());
        if (oppClip.atlas == null)
            oppClip.Loaded = new EventHandler(Oppo_Loaded);
        else
            Oppo_Loaded(null, null);
    }

    void DragonChange(BattleLog log)
    {
    }

    void Hero_Loaded(object sender, EventArgs e)
    {
        // In Unity, this == null is true once the object has been destroyed, so a Loaded callback
        // that arrives after the screen is gone does nothing.
        if (heroAnim == null || this == null)
            return;

        heroAnim.SpriteClip = heroClip;
        heroAnim.Init(transform, new EventHandler(AnimComplete));
    }

    void Oppo_Loaded(object sender, EventArgs e)
    {
        if (oppoAnim == null || this == null)
            return;

        oppoAnim.SpriteClip = oppClip;
        oppoAnim.Init(transform, new EventHandler(AnimComplete));
    }

    /// <summary>
    /// The controller calls this at the end of the battle, which leads to the same result flow as
    /// the skip button.
    /// </summary>
    void AnimCplt(object sender, EventArgs eventData)
    {
        OnResultClick();
    }

    void OnResultClick()
    {
        heroAnim.Stop();
        oppoAnim.Stop();

        // During the tutorial, the TutorialHandler on the main screen layer is told that this step
        // is done.
        if (World.Instance.Character.InTutorial)
        {
            GameObject goArenaR = GameObject.Find(ScreenOptions.GetMainScreenLayer());
            if (goArenaR != null)
            {
                TutorialHandler tutChar = goArenaR.GetComponent<TutorialHandler>();
                tutChar.ActionDone();
            }
        }

        // For a zombie fight, the first rare won item, if there is one, selects the zombie popup
        // that shows it; otherwise the quest debriefing opens, and both return through
        // OnBackButton.
        if (log.Opponent_info.CurrRace == ERace.zombie)
        {
            Item boss = null;
            foreach (Item item in log.won_items)
                if (item.IsRare)
                {
                    boss = item;
                    break;
                }
            if (boss != null)
            {
                popup_result = World.CreateDialogSnapped("GUIInterface/GUIPopupZombie", ScreenOptions.GetBattleWindowsLayer(), true, true);
                DialogZombiHandler script = popup_result.GetComponent<DialogZombiHandler>();
                script.Init(log, boss, new ButtonResultHandler(OnBackButton));
            }
            else
            {
                popup_result = World.CreateDialogSnapped("GUIInterface/GUIQuestDebriefing", ScreenOptions.GetBattleWindowsLayer(), true, true);
                QuestDebriefingHandler script = popup_result.GetComponent<QuestDebriefingHandler>();
                script.Init(log, string.Empty, new ButtonResultHandler(OnBackButton));
            }
        }
        else
        {
            // The arena debriefing takes its log and fromInfBoard from static fields, so these are
            // set before the dialog is created.
            ArenaDebriefingHandler.log = log;
            ArenaDebriefingHandler.fromInfBoard = fromInfBoard;

            // The dialog is immortal except during the tutorial, where it is also shifted 10 units
            // along z.
            bool immortal = !World.GetCharacter().InTutorial;
            popup_result = World.CreateDialog("GUIInterface/GUIDebriefing", ScreenOptions.GetBattleResultLayer(), immortal);
            popup_result.GetComponent<ArenaDebriefingHandler>().arenaObj = transform;
            if (World.GetCharacter().InTutorial)
            {
                Vector3 pos = popup_result.transform.localPosition;
                pos.z -= 10;
                popup_result.transform.localPosition = pos;
            }
        }
    }

    /// <summary>
    /// This always reports the button as handled by returning true.
    /// </summary>
    private bool OnBackButton(object sender, EButton e)
    {
        if (fromInfBoard && returnTarget != null)
        {
            returnTarget.SendMessage("MoveToForward");
            Destroy(this.gameObject);
        }
        else
            World.GoBackScreen();

        return true;
    }

    void AnimComplete(object sender, EventArgs e)
    {
        exitCount++;
        if (exitCount == 2)
        {
            // The spinner turned on in Awake is cleared and skip is enabled once both sides are
            // ready.
            World.Instance.m_SpinnerHandler.SetState("arena_battle", false);
            ButtonSkip.GetComponent<UIButtonColored>().IsEnable = true;

            ctrl.hero = heroAnim;
            ctrl.opponent = oppoAnim;
            ctrl.battleLog = log;
            ctrl.Log = log.Log;
            if (ctrl.Log == null)
                ErrorReporter.SentFormattedMSG("log.Log == null", "test - 1");
            ctrl.EndBattleEvent = new ElementBase.ClickEventDelegate(AnimCplt);

            ctrl.barHero = this.lifePrChar;
            ctrl.barOpponent = this.lifePrOpponent;

            // Only the opponent player is rotated, then both start from frame 0.
            oppoAnim.Rotate();

            heroAnim.Start(0);
            oppoAnim.Start(0);
        }
    }

    void OnDestroy()
    {
        IsActive = false;

        // The same return message as in OnBackButton is sent here, so leaving through destruction
        // also restores the info board.
        if (fromInfBoard && returnTarget != null)
        {
            returnTarget.SendMessage("MoveToForward");
        }

        if (Camera.mainCamera != null)
            Camera.mainCamera.SendMessage("ResetCamera2D");

        if (oppoAnim != null) oppoAnim.Delete();
        if (heroAnim != null) heroAnim.Delete();

        SpriteAnimationUtility.ClearCache();

        if (popup_result != null)
            Destroy(popup_result.gameObject);
    }
}
