/*
 * Runs a board with four tabs (events, news, friends and a paged rating), each filled from a
 * server request whose reply callback rebuilds a UITableChat through InfoBoardTools. A tab click
 * stores its id in a static field, shows the matching window and starts that tab's load; the
 * friends tab does the same for its two sub-tabs. Event row clicks dispatch on the row's string
 * parameter. Battle replays open a dialog and push this screen back in depth until MoveToForward
 * restores it. Rating type, period, page, level filter and the user's own place live in fields
 * shared by the load, reply and paging handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InfoboardHandler : BaseScreenHandler
{
    #region Public Properties / References


    /// <summary>
    /// Static, so the last chosen main tab outlives this screen and is reopened by the next Start.
    /// Ids 0 to 3 map to events, news, friends and rating in FillContent.
    /// </summary>
    public static int currWndID = 0;
    public Transform[] Windows;
    public Transform[] FrWindows;

    private Transform[] _wnds;

    public UITableChat tableEvents;
    public UITableChat tableNews;
    public UITableChat tableFriends;
    public UITableChat tableEventsFriends;
    public UITableChat tableRating;

    /// <summary>
    /// Static like currWndID, but Start resets it to 0, so the friends tab reopens on its first
    /// sub-tab.
    /// </summary>
    public static int currFrWndID;

    /// <summary>
    /// Row forms, one per table. Start moves them under this screen and hides them, and the fill
    /// calls receive them together with the target table.
    /// </summary>
    public Transform
        eventForm,
        newsForm,
        frForm,
        frEventForm,
        ratingForm,
        TabsInfoboard,
        TabsFriends;

    public UISlider ratingSlider;
    public UILabel pageRatingLabel, labelEmptyFriends;
    public Transform buttonWhereI;
    /// <summary>
    /// Set by OnWhereIClick when the user's page must be loaded first. The next rating reply reads
    /// it to scroll to the user's row, then clears it.
    /// </summary>
    private bool _isDeaultSelectPage = false;
    public Transform periodToggles;
    public UILabel RatingHeaderCol;

    /// <summary>
    /// Per-table lists passed by ref to the InfoBoardTools fill calls. LoadFriendsList clears
    /// names_friends before each reload.
    /// </summary>
    private List<String> names_events = new List<string>();
    private List<String> names_news = new List<string>();
    private List<String> names_friends = new List<string>();
    private List<String> names_friends_event = new List<string>();

    public UICheckbox filterByLevelCheckBox;
    /// <summary>
    /// Level filter sent with every rating request. OnRatingFilterLevelClick flips it, and it is
    /// reset together with its checkbox whenever the rating tab opens.
    /// </summary>
    private bool _isRatingLocked = false;

    #endregion

    #region Private Properties / References

    /// <summary>
    /// _locID and _prevLoc carry a quest event's location id and second string parameter from the
    /// click to OnBattleQuest, which hands them to the quest battle dialog.
    /// </summary>
    private int _locID;
    private string _prevLoc = string.Empty;
    /// <summary>
    /// Local position saved by MoveToBack and put back by MoveToForward.
    /// </summary>
    private Vector3 _worldPos;
    /// <summary>
    /// Period sent with money and wins ratings. It starts as "day" and is changed only by
    /// OnPeriodClick.
    /// </summary>
    private string _period = "day";
    /// <summary>
    /// 0 is level, 1 is money and 2 is wins, as LoadRatingList reads it.
    /// </summary>
    private int _ratType = 0;
    /// <summary>
    /// One-based page of the loaded rating list, kept equal to the slider step plus one.
    /// OnSliderChangeEnd compares against it so the same page is not reloaded.
    /// </summary>
    private int _pageCount = 1;
    private int _totalPageCount = 1;
    /// <summary>
    /// The user's place and page from the last rating reply, or -1 when that reply had none. With
    /// -1, the where-am-I button shows a notice instead of scrolling.
    /// </summary>
    private int _posUser = -1;
    private int _pageUser = -1;
    /// <summary>
    /// One-shot continuation, run and then cleared after a non-empty friends list load.
    /// OnLoadFrEvents sets it to request friends events again.
    /// </summary>
    private EventHandler eventOnloadFriends;

#endregion

    protected override void Start()
    {
        base.Start();
        currFrWndID = 0;

        // Every form is moved under this screen and hidden before the first tab loads, because the
        // fill calls reached from OnTabClick below use them.
        eventForm.parent = transform;
        eventForm.gameObject.SetActiveRecursively(false);

        newsForm.parent = transform;
        newsForm.gameObject.SetActiveRecursively(false);

        frForm.parent = transform;
        frForm.gameObject.SetActiveRecursively(false);

        frEventForm.parent = transform;
        frEventForm.gameObject.SetActiveRecursively(false);

        ratingForm.parent = transform;
        ratingForm.gameObject.SetActiveRecursively(false);


        // Opens the tab remembered in the static currWndID, then highlights both tab strips to
        // match.
        OnTabClick(currWndID);

        SelectTab(TabsInfoboard, currWndID);
        SelectTab(TabsFriends, currFrWndID);
    }

    private void SelectTab(Transform trans, int id)
    {
        // Selects the tab button whose Index equals id and clears every other button under trans.
        // If no Index matches, all buttons end up unselected.
        UITabButton[] tabBtns = trans.GetComponentsInChildren<UITabButton>();
        for (int i = 0; i < tabBtns.Length; i++)
        {
            tabBtns[i].isSelected = tabBtns[i].Index == id;
        }
    }

    #region Tabs Events
    private void OnTabClick(int id)
    {
        currWndID = id;
        NGUITools.SetActiveTransform(Windows, id);
        FillContent();
    }

    #region Fill List

    void FillContent()
    {
        // Ids outside 0 to 3 load nothing. Opening the rating tab clears the level filter flag and
        // unchecks its box together, so the flip in OnRatingFilterLevelClick stays in step with
        // the box.
        switch (currWndID)
        {
            case 0:
                LoadBattlesByType();
                break;
            case 1:
                LoadNewsList();
                break;
            case 2:
                OnFrTabClick(currFrWndID);
                break;
            case 3:
                _isRatingLocked = false;
                filterByLevelCheckBox.SetChecked(false, false);
                LoadRating();
                break;
        }
    }
    #endregion

    private void LoadBattlesByType()
    {
        Packet packetEvents = new EventsPacket();
        ServerHandler.QueuePacketWithCallback(packetEvents, LoadListBattles);
    }

    /// <param name="sender">The sender.</param>
    /// <param name="eventData">The <see cref="System.EventArgs"/> instance containing the event data.</param>
    private void LoadListBattles(object sender, EventArgs eventData)
    {
        // A null or non-ArrayList sender ends the callback quietly. The this == null test uses
        // Unity's overloaded comparison to drop replies that arrive after the screen was
        // destroyed.
        if (sender == null)
            return;
        if (this == null)
            return;
        if (!(sender is ArrayList))
            return;

        var events = (ArrayList)sender;
        if (events == null)
            return;

        // Rebuilds the events table from the reply with row clicks routed to "OnEventClick", then
        // flags the table for repositioning.
        InfoBoardTools.FillEvents(events, eventForm, tableEvents, new Vector3(360, 6f, -2f), "OnEventClick", false, ref names_events);

        tableEvents.repositionNow = true;
    }

    /// <summary>
    /// Busy flag for OnEventClick. It is set on a click and cleared when the chosen action ends or
    /// fails, so a second click during a pending fight log request is ignored. After a successful
    /// arena or quest replay it stays set until MoveToForward.
    /// </summary>
    private bool _isEvenEnand;
    void OnEventClick(GameObject go)
    {
        if (_isEvenEnand)
            return;

        _isEvenEnand = true;

        InfoboardEventHandler eventHandler = go.transform.parent.GetComponent<InfoboardEventHandler>();
        if (eventHandler == null)
            return;

        if (World.UseDebugLog)
            Debug.LogWarning("!!!!!!!! " + eventHandler.strParam + " " + eventHandler.intParam + " " + eventHandler.LocationID);

        // Cleared first, so only a quest click leaves a location and string for OnBattleQuest.
        _locID = 0;
        _prevLoc = string.Empty;

        // Dispatches on the row's strParam. "dragon_rating" and "profile" open dialogs using
        // intParam, "arena" and "quest" request a fight log by intParam, "fight" goes to the arena
        // screen, and any other value just releases the busy flag.
        switch (eventHandler.strParam)
        {
            case "dragon_rating":
                GameObject infWindow = World.CreateDialogSnapped("GUIInterface/GUIDragonRatingInf", ScreenOptions.DragonRatingInf(), true, true);
                DragonRatingInfHandler handler = infWindow.GetComponent<DragonRatingInfHandler>();
                if (handler != null)
                {
                    handler.Init(eventHandler.intParam);
                }

                _isEvenEnand = false;
                break;

            case "arena":

                Packet packetLastVictim = new FightLogPacket(eventHandler.intParam.ToString());
                ServerHandler.QueuePacketWithCallback(packetLastVictim, OnBattleArena);
                break;
            case "quest":
                _locID = eventHandler.LocationID;
                _prevLoc = eventHandler.strParam2;
                Packet packetBattle = new FightLogPacket(eventHandler.intParam.ToString());
                ServerHandler.QueuePacketWithCallback(packetBattle, OnBattleQuest);
                break;

            case "fight":

                // While the fight timer runs, the click is dropped and the busy flag released.
                // Otherwise the arena screen opens with an automatic search for the name in
                // strParam2.
                if (World.Instance.TimerServiceInstance.IsTimerRunning(ETimer.fight_timer))
                {
                    _isEvenEnand = false;
                    return;
                }

                ArenaHandler.AutoSearchByName = true;
                ArenaHandler.AutoSearchName = eventHandler.strParam2;
                World.GoToScreenWithData(EScreenID.arena, new ScreenState());
                _isEvenEnand = false;
                break;

            case "profile":
                GameObject viewPlayerWindow = World.CreateDialogSnapped("GUIInterface/GUIPlayerProfile", ScreenOptions.PlayerProfile(), true, true);
                if (go == null)
                    return;

                UserProfileHandler uph = viewPlayerWindow.GetComponent<UserProfileHandler>();
                if (uph == null)
                    break;

                uph.RequestProfile(eventHandler.intParam, true, true, false);

                _isEvenEnand = false;

                break;

            default:
                _isEvenEnand = false;
                break;
        }
    }

    /// <summary>
    /// Handles the arena fight log reply. Each early exit releases the busy flag. A parsed log with
    /// a non-null Log opens the arena battle dialog, tells it to return to this transform, and
    /// pushes this screen back with MoveToBack.
    /// </summary>
    void OnBattleArena(object sender, EventArgs e)
    {
        if (sender == null)
        {
            _isEvenEnand = false;
            return;
        }
        if (this == null)
        {
            _isEvenEnand = false;
            return;
        }

        if (sender is Dictionary<string, object>)
        {
            // Parsed the same way as in OnBattleQuest except for the first flag, which is false
            // here and true there.
            AttackResultParser resultPars = new AttackResultParser((Dictionary<string, object>)sender, false, true);

            if (resultPars.GetBattleLog().Log == null)
            {
                _isEvenEnand = false;
                return;
            }

            World.ToggleTransition(true);

            GameObject wnd = World.CreateDialogSnapped("GUIInterface/GUIArenaBattle", ScreenOptions.ArenaBattle(), true, true);
            ArenaBattleFieldHandler handler = wnd.GetComponent<ArenaBattleFieldHandler>();
            handler.fromInfBoard = true;
            handler.returnTarget = this.transform;
            handler.Init(resultPars.GetBattleLog());
            MoveToBack();
        }
        else
        {
            _isEvenEnand = false;
            ErrorReporter.SentFormattedMSG("Error cast: ", string.Empty);
        }
    }
#endregion
    /// <summary>
    /// Quest variant of OnBattleArena. It passes the location id and string stored by OnEventClick,
    /// which cannot change in between because the busy flag blocks further event clicks until the
    /// request ends.
    /// </summary>
    private void OnBattleQuest(object sender, EventArgs e)
    {
        if (sender == null)
        {
            _isEvenEnand = false;
            return;
        }
        if (this == null)
        {
            _isEvenEnand = false;
            return;
        }

        if (!(sender is Dictionary<string, object>)) 
        {
            _isEvenEnand = false;
            return;
        }

        AttackResultParser resultPars = new AttackResultParser((Dictionary<string, object>)sender, true, true);

        if (resultPars.GetBattleLog().Log == null)
        {
            _isEvenEnand = false;
            return;
        }

        World.ToggleTransition(true);

        GameObject wnd = World.CreateDialogSnapped("GUIInterface/GUIQuestBattle", ScreenOptions.QuestBattle(), true, true);

        QuestBattleFieldHandler handler = wnd.GetComponent<QuestBattleFieldHandler>();
        handler.fromInfBoard = true;
        handler.callWhenClose = transform;
        handler.SetLocationId(_locID);
        handler._revardStr = _prevLoc;
        handler.Init(resultPars.GetBattleLog());

        MoveToBack();
    }

    /// <summary>
    /// Saves the current local position, then sets z to 150 to move this screen back along z.
    /// MoveToForward restores the saved value, so it must run after MoveToBack; otherwise it
    /// restores the zero vector.
    /// </summary>
    private void MoveToBack()
    {
        _worldPos = transform.localPosition;
        Vector3 vec = transform.localPosition;
        vec.z = 150;
        transform.localPosition = vec;
    }

    /// <summary>
    /// Undoes MoveToBack, sends HudMode.back, and releases the event busy flag so rows can be
    /// clicked again.
    /// </summary>
    private void MoveToForward()
    {
        World.SendHudState(HudMode.back);
        transform.localPosition = _worldPos;
        _isEvenEnand = false;
    }
    #region For All
    #region News
    private void LoadNewsList()
    {
        Packet packetClanMessages = new NewsListPacket();
        ServerHandler.QueuePacketWithCallback(packetClanMessages, OnLoadNews);
    }

    void OnLoadNews(object sender, EventArgs eventData)
    {
        if (sender == null)
            return;
        if (this == null)
            return;
        if (!(sender is ArrayList))
            return;

        var news = (ArrayList)sender;
        if (news == null)
            return;

        // News counterpart of LoadListBattles, with row clicks routed to "OnNewsClick".
        InfoBoardTools.FillNews(news, newsForm, tableNews, new Vector3(360f, 6f, -2f), "OnNewsClick", ref names_news);
        tableNews.repositionNow = true;
    }

    /// <summary>
    /// Has no busy flag, so repeated clicks send repeated detail requests.
    /// </summary>
    void OnNewsClick(GameObject go)
    {
        InfoboardEventHandler eventHandler = go.transform.parent.GetComponent<InfoboardEventHandler>();
        if (eventHandler == null)
            return;

        if (World.UseDebugLog)
            Debug.LogWarning("!!!!!!!! " + eventHandler.strParam + " " + eventHandler.intParam);

        // Requests the news detail by the row's intParam; the reply is wrapped in NewsData by
        // OnLoadNewsResult.
        Packet pack = new NewsDetailPacket(eventHandler.intParam.ToString());
        ServerHandler.QueuePacketWithCallback(pack, OnLoadNewsResult);
    }

    void OnLoadNewsResult(object sender, EventArgs e)
    {
        if (sender == null || this == null)
            return;

        var response = (Dictionary<string, object>)sender;
        if (response != null)
        {
            NewsData info = new NewsData(response, true);
        }
    }

    #endregion

    #region Friends
    void LoadFriendsList()
    {
        // Destroys the current rows and empties names_friends before requesting, so the reply
        // fills an empty table.
        InfoboardFriendHandler[] friends = tableFriends.GetComponentsInChildren<InfoboardFriendHandler>();

        for (int i = 0; i < friends.Length; i++)
            Destroy(friends[i].gameObject);

        names_friends.Clear();

        var getFriendsPacket = new FriendsListPacket();

        ServerHandler.QueuePacketWithCallback(getFriendsPacket, OnLoadFriends);
    }


    void OnLoadFriends(object sender, EventArgs eventData)
    {
        if (this == null)
            return;

        // A null sender or an empty list clears any rows and sets the empty-list label. The label
        // is shown only if the friends table is active. This path returns before the continuation
        // runs, so a pending continuation stays set.
        if (sender == null || sender != null && (ArrayList)sender == null || sender != null && (ArrayList)sender != null && ((ArrayList)sender).Count == 0)
        {
            InfoboardFriendHandler[] friends = tableFriends.GetComponentsInChildren<InfoboardFriendHandler>();
            for (int i = 0; i < friends.Length; i++)
                Destroy(friends[i].gameObject);

            labelEmptyFriends.gameObject.SetActiveRecursively(tableFriends.gameObject.active);
            labelEmptyFriends.LocaleID = 1371;
            return;
        }

        var friendsList = (ArrayList)sender;

        if (friendsList == null)
            return;

        InfoBoardTools.FillFriends(friendsList, frForm, tableFriends, new Vector3(362, -36f, -2f), ref names_friends);

        // A non-empty list hides the empty-list label and resets its LocaleID to 0.
        if (friendsList.Count > 0)
        {
            labelEmptyFriends.LocaleID = 0;
            labelEmptyFriends.gameObject.SetActiveRecursively(false);
        }

        tableFriends.repositionNow = true;

        // Runs the continuation once, then clears it so later reloads do not repeat it.
        if (eventOnloadFriends != null)
        {
            eventOnloadFriends(null, null);
            eventOnloadFriends = null;
        }

        return;
    }

    void OnClickFriendDel(GameObject sender)
    {
        // Reads the friend's id from the row's InfoboardFriendHandler; Int32.Parse throws if the
        // id is not numeric. The caption replaces "&name" in the localized text with the
        // player-name colour tag followed by the name.
        InfoboardFriendHandler frHandler = sender.transform.parent.GetComponent<InfoboardFriendHandler>();

        friend_id = Int32.Parse(frHandler.id);

        String friendName = frHandler.nameLabel.text;
        String text = Locale.GetText(1352);
        text = text.Replace("&name", ColorManager.GetColorHTML(EColor.playerName) + friendName);

        WrapWndParams _wpars = new WrapWndParams
        {
            IconName = "ib_confirm",
            Message = Locale.GetText(1351),
            Caption = text,
            sound = EDialogSound.ui_message,
            WindowId = 1352,
            Buttons = new ArrayList { EButton.Yes, EButton.No },
            ResultHandler = delegate(object result, EButton button)
            {
                // Only Yes with a non-null result deletes: result is cast to int, matching the int
                // friend_id given as Context. FriendsChanged is raised, and the reply reloads the
                // list through OnDeleteFriend. The handler returns true for every button.
                if (button == EButton.Yes)
                {
                    if (result != null)
                    {
                        int id = (int)result;

                        World.FriendsChanged = true;

                        var deleteFriendPacket = new DeleteFriendshipPacket2(id);

                        ServerHandler.QueuePacketWithCallback(deleteFriendPacket, OnDeleteFriend);
                    }
                }
                return true;
            },
            Context = friend_id
        };
        Dlg.ShowDialogWindowNGUI(_wpars);
    }

    /// <summary>
    /// Id of the friend picked for deletion, stored before the confirm dialog opens and passed as
    /// its Context.
    /// </summary>
    int friend_id;

    #region OnFriendDelete
    void OnDeleteFriend(object sender, EventArgs eventData)
    {
        if (this == null)
            return;

        // Reloads the list after the delete reply, whatever the reply holds.
        LoadFriendsList();


    }
    #endregion


    void OnClickFriendInfo(GameObject sender)
    {
        InfoboardFriendHandler frHandler = sender.transform.parent.GetComponent<InfoboardFriendHandler>();
        GameObject viewFriendWindow = World.CreateDialogSnapped("GUIInterface/GUIPlayerProfile", ScreenOptions.PlayerProfile(), true, true);
        if (viewFriendWindow == null)
            return;

        UserProfileHandler uph = viewFriendWindow.GetComponent<UserProfileHandler>();
        if (uph == null)
            return;

        // Requests the profile with all three flags false, while event and rating rows pass true
        // for the first two.
        uph.RequestProfile(Int32.Parse(frHandler.id), false, false, false);
    }

    void OnClickFriendMsg(GameObject sender)
    {


        InfoboardFriendHandler frHandler = sender.transform.parent.GetComponent<InfoboardFriendHandler>();

        

        // Confirmed friends open a chat window with their id and name. An unconfirmed entry
        // instead sends a confirmation request, and the reply reloads the list via OnFriendPicked.
        if (frHandler.isConfirmed)
        {
            GameObject messageWindow = World.CreateDialogSnapped("GUIInterface/GUIChatMessage", ScreenOptions.ChatMessage(), true, true);

            if (messageWindow == null)
            {
                return;
            }

            GUIChatMessageHandler messageHandler = messageWindow.GetComponent<GUIChatMessageHandler>();

            if (messageHandler == null)
            {
                return;
            }

            messageHandler.Init(int.Parse(frHandler.id), frHandler.nameLabel.text, true);
        }
        else
        {
            Packet pack = new ConfirmFriendshipPacket(Int32.Parse(frHandler.id));
            ServerHandler.QueuePacketWithCallback(pack, OnFriendPicked);
        }
    }

    void OnAddFriendClick()
    {

        GameObject addFriendsWindow = World.CreateDialogSnapped("GUIInterface/GUIAddFriends", ScreenOptions.AddFriends(), true, true);
        if (addFriendsWindow == null)
        {
            return;
        }

        NewFriendHandler newFriendHandler = addFriendsWindow.GetComponent<NewFriendHandler>();
        if (newFriendHandler == null)
        {
            return;
        }

        // Gives OnFriendPicked as the callback, so adding a friend reloads the list.
        newFriendHandler.Init(OnFriendPicked);
    }

    #region OnFriendPicked
    void OnFriendPicked(object sender, EventArgs eventData)
    {
        if (this == null)
            return;

        LoadFriendsList();
    }
    #endregion

    #endregion

    #region Friends Events 
    private void OnFrTabClick(int id)
    {
        // Sub-tab 0 loads friends and 1 loads friends events; other ids only switch windows.
        currFrWndID = id;
        NGUITools.SetActiveTransform(FrWindows, id);
        FillFrFormContent();
    }

    private void FillFrFormContent()
    {
        switch (currFrWndID)
        {
            case 0:
                LoadFriendsList();
                break;
            case 1:
                LoadFriendsEventsList();
                break;
        }
    }

    private void LoadFriendsEventsList()
    {
        var friendsEventsPacket = new FriendsEventsPacket();

        ServerHandler.QueuePacketWithCallback(friendsEventsPacket, OnLoadFrEvents);
    }


    /// <summary>
    /// Continuation set by OnLoadFrEvents: once the friends list has loaded, it requests friends
    /// events again.
    /// </summary>
    void OnLoadFrEventsAfterLoadingFriendsFriends(object sender, EventArgs eventData)
    {
        var friendsEventsPacket = new FriendsEventsPacket();

        ServerHandler.QueuePacketWithCallback(friendsEventsPacket, OnLoadFrEvents);
    }

    void OnLoadFrEvents(object sender, EventArgs eventData)
    {
        if (this == null)
            return;

        if (sender == null)
            return;
        if (!(sender is ArrayList))
            return;

        var events = (ArrayList)sender;
        if (events == null)
            return;

        // When FillEvents returns false, the friends list is loaded first and the events request
        // is repeated from the continuation; the repeated reply then does the repositioning.
        if (!InfoBoardTools.FillEvents(events, frEventForm, tableEventsFriends, new Vector3(360, 6f, -1f), "OnEventClick", true, ref names_friends_event))
        {
            eventOnloadFriends = OnLoadFrEventsAfterLoadingFriendsFriends;
            LoadFriendsList();
            return;
        }

        tableEventsFriends.repositionNow = true;


    }
    #endregion
    #endregion

    #region For Arena Battles
    #region Load Rating
    private void LoadRating()
    {
        // Period toggles are enabled only for money and wins, the types whose requests carry a
        // period.
        RatingPeriodsEnable(_ratType > 0);
        LoadRatingList();
    }
    #endregion

    #region Period Event (day, week, month, class)

    void OnPeriodClick(UICheckbox checkBox)
    {
        // Indexes 0, 1 and 2 pick day, week and month. Any other index keeps the period but still
        // returns to page 1 and reloads.
        switch (checkBox.Index)
        {
            case 0:
                _period = "day";
                break;

            case 1:
                _period = "week";
                break;

            case 2:
                _period = "month";
                break;
        }

        ratingSlider.SetCurrentStep(0);
        _pageCount = 1;
        LoadRatingList();
    }
    #endregion
    void OnRatingTypeClick(UICheckbox checkBox)
    {
        // A type change returns to page 1 and enables or disables the period toggles before
        // loading.
        _ratType = checkBox.Index;
        ratingSlider.SetCurrentStep(0);
        _pageCount = 1;
        RatingPeriodsEnable(_ratType > 0);
        LoadRatingList();
    }

    void OnRatingFilterLevelClick(UICheckbox checkBox)
    {
        // Flips the flag instead of reading the checkbox, relying on FillContent having set both
        // to off.
        _isRatingLocked = !_isRatingLocked;
        ratingSlider.SetCurrentStep(0);
        _pageCount = 1;
        LoadRatingList();
    }
    
    private void LoadRatingList()
    {
        // Clears the current rows and disables the where-am-I button until OnRatingGetData
        // re-enables it.
        InfoboardRatingHandler[] ratings = tableRating.GetComponentsInChildren<InfoboardRatingHandler>();

        for (int i = 0; i < ratings.Length; i++)
            Destroy(ratings[i].gameObject);

        WhereIButtonEnable(false);

        // Each request asks for page currentStep + 1, e.g. step 0 asks for page 1. Type 0 sends
        // the level rating without a period; 1 and 2 send money and wins with _period. Any other
        // type only clears rows and leaves the button disabled.
        switch (_ratType)
        {
            case 0:
                RatingHeaderCol.LocaleID = 1197;
                Packet rank_list_packet = new RatingByLevelPacket(ratingSlider.currentStep + 1, _isRatingLocked);
                ServerHandler.QueuePacketWithCallback(rank_list_packet, OnRatingGetData);
                break;

            case 1:
                if (World.UseDebugLog)
                    Debug.LogWarning("### SEND !!!");
                RatingHeaderCol.LocaleID = 1030;
                rank_list_packet = new RatingByMoneyPacket(_period, ratingSlider.currentStep + 1, _isRatingLocked);
                ServerHandler.QueuePacketWithCallback(rank_list_packet, OnRatingGetData);
                break;

            case 2:
                RatingHeaderCol.LocaleID = 856;
                rank_list_packet = new RatingByWinsPacket(_period, ratingSlider.currentStep + 1, _isRatingLocked);
                ServerHandler.QueuePacketWithCallback(rank_list_packet, OnRatingGetData);
                break;

        }
    }

    void OnRatingGetData(object sender, EventArgs e)
    {
        if ((UnityEngine.Object)this == (UnityEngine.Object)null)
            return;

        if(World.UseDebugLog)
            Debug.LogWarning("### OnRatingGetData");
        // Re-enabled before the null check, so an empty reply does not leave the button disabled.
        WhereIButtonEnable(true);
        if (sender == null)
            return;

        // Reset on every reply, so a reply without user_place leaves the user unplaced.
        _posUser = -1;
        _pageUser = -1;

        var response = (Dictionary<string, object>)sender;

        // Stays 0 unless the reply has both "rating" and "total_pages"; the slider then gets zero
        // steps.
        _totalPageCount = 0;

        if (response.ContainsKey("rating"))
        {
            if (response.ContainsKey("user_place"))
            {
                var user_place = (Dictionary<string, object>)response["user_place"];

                if (user_place != null)
                {
                    if (user_place.ContainsKey("position"))
                        _posUser = (int)user_place["position"];
                    if (user_place.ContainsKey("page"))
                        _pageUser = (int)user_place["page"];
                }
            }

            if (response.ContainsKey("total_pages"))
            {
                _totalPageCount = (int)response["total_pages"];
            }

            if (response.ContainsKey("rating"))
            {
                ArrayList ratings = (ArrayList)response["rating"];

                if (ratings == null)
                    return;

                InfoBoardTools.FillRating(ratings, ratingForm, tableRating, new Vector3(360, 6f, -1f));

                tableRating.repositionNow = true;
            }
        }

        // Slider steps equal the page count, and the page label is refreshed from them.
        ratingSlider.NumberOfSteps = _totalPageCount;

        UpdatePageRatingLabel();
        WhereIButtonEnable(true);

        if (_isDeaultSelectPage)
        {

            Vector3 newPos = tableRating.transform.parent.localPosition;

            // Turns the overall position into a row on the user's page (20 rows per page) minus 3,
            // clamped to 0 to 16; values below 3 snap to 0. E.g. position 47 on page 3: 47 - 3 -
            // 40 = 4, so y = 4 × 46 - 6 = 178 and clip y = -184.
            int newY = _posUser - 3 - Mathf.Clamp(_pageUser - 1, 0, _totalPageCount) * 20;
            if (newY < 3)
                newY = 0;
            if (newY > 16)
                newY = 16;

            // Panel offset and clip offset move together by 46 per row, keeping the clip window
            // over the same rows.
            newPos.y = newY * 46f - 6;

            tableRating.transform.parent.localPosition = newPos;

            Vector4 newClip = tableRating.transform.parent.GetComponent<UIPanel>().clipRange;
            newClip.y = -newY * 46;
            tableRating.transform.parent.GetComponent<UIPanel>().clipRange = newClip;
        }
        else
        {
            // With no pending jump, a list scrolled down is moved back to its top at y -6 with
            // clip y 0.
            if (tableRating.transform.parent.localPosition.y > 0)
            {
                Vector3 newPos = tableRating.transform.parent.localPosition;
                newPos.y = -6f;
                tableRating.transform.parent.localPosition = newPos;

                Vector4 newClip = tableRating.transform.parent.GetComponent<UIPanel>().clipRange;
                newClip.y = 0;
                tableRating.transform.parent.GetComponent<UIPanel>().clipRange = newClip;
            }
        }

        // One reply uses up the jump request.
        _isDeaultSelectPage = false;

    }

    #region OnClickRatingUser
    void OnRatingClick(GameObject sender)
    {
        InfoboardRatingHandler ratHandler = sender.transform.parent.GetComponent<InfoboardRatingHandler>();

        GameObject viewPlayerWindow = World.CreateDialogSnapped("GUIInterface/GUIPlayerProfile", ScreenOptions.PlayerProfile(), true, true);
        if (viewPlayerWindow == null)
            return;


        UserProfileHandler uph = viewPlayerWindow.GetComponent<UserProfileHandler>();
        if (uph == null)
            return;

        // Opens the profile for the rating row's numeric id.
        uph.RequestProfile(ratHandler.id, true, true, false);
    }
    #endregion

    void OnRatingAddClick(GameObject sender)
    {
        InfoboardRatingHandler ratHandler = sender.transform.parent.GetComponent<InfoboardRatingHandler>();
        GameObject addFriendsWindow = World.CreateDialogSnapped("GUIInterface/GUIAddFriends", ScreenOptions.AddFriends(), true, true);
        if (addFriendsWindow == null)
            return;

        NewFriendHandler handler = addFriendsWindow.GetComponent<NewFriendHandler>();
        if (handler == null) return;

        // Opens the add-friend dialog prefilled with the row's id and name.
        handler.Init(ratHandler.id, ratHandler.nameLabel.text);
    }

    #region UI Events

    void OnNextClick()
    {
        // Keeps the step within 0 to NumberOfSteps - 1; no request is sent from these two
        // handlers.
        if (ratingSlider.currentStep < ratingSlider.NumberOfSteps - 1)
            ratingSlider.currentStep++;
    }

    void OnPrevClick()
    {
        if (ratingSlider.currentStep > 0)
            ratingSlider.currentStep--;
    }

    void OnSliderChangeEnd(UISlider sender)
    {
        // Reloads only when the slider settles on a page other than the loaded one; e.g. step 4 is
        // page 5 and is skipped if _pageCount is already 5.
        if (_pageCount != sender.currentStep + 1)
        {
            _pageCount = sender.currentStep + 1;
            LoadRatingList();
        }
    }

    void UpdatePageRatingLabel()
    {
        // Shows the one-based page over the page count, e.g. step 2 of 5 gives "3/5".
        pageRatingLabel.text = Locale.GetText(1193) + " " + (ratingSlider.currentStep + 1) + "/" + ratingSlider.NumberOfSteps;
    }

    private void WhereIButtonEnable(bool _enable)
    {
        // Both helpers return quietly when their transform is not assigned.
        if (buttonWhereI == null)
            return;

        buttonWhereI.GetComponent<UIButtonColored>().IsEnable = _enable;
    }

    private void RatingPeriodsEnable(bool _enable)
    {
        if (periodToggles == null)
            return;

        UICheckbox[] rpc = periodToggles.GetComponentsInChildren<UICheckbox>();
        for (int i = 0; i < rpc.Length; i++)
        {
            rpc[i].IsEnable = _enable;
        }
    }

    void OnWhereIClick()
    {
        // Both values are -1 when the last reply had no place for the user.
        if (_posUser != -1 && _pageUser != -1)
        {
            // When another page is shown, the user's page is loaded and the scroll is deferred to
            // OnRatingGetData through _isDeaultSelectPage.
            if (ratingSlider.currentStep != _pageUser - 1)
            {
                _isDeaultSelectPage = true;
                WhereIButtonEnable(false);
                _pageCount = _pageUser;
                ratingSlider.currentStep = _pageUser - 1;
                LoadRatingList();
            }
            else
            {
                // Already on the user's page: scrolls at once with the same row math as
                // OnRatingGetData.
                Vector3 newPos = tableRating.transform.parent.localPosition;

                int newY = _posUser - 3 - Mathf.Clamp(_pageUser - 1, 0, _totalPageCount) * 20;
                if (newY < 3)
                    newY = 0;
                if (newY > 16)
                    newY = 16;

                newPos.y = newY * 46f - 6;

                tableRating.transform.parent.localPosition = newPos;

                Vector4 newClip = tableRating.transform.parent.GetComponent<UIPanel>().clipRange;
                newClip.y = -newY * 46;
                tableRating.transform.parent.GetComponent<UIPanel>().clipRange = newClip;

            }
        }
        else
        {
            // The caption is the type text for money or wins, empty for level, followed by a space
            // and the period text.
            string text = string.Empty;
            if (World.UseDebugLog)
                Debug.LogWarning(_ratType + _period);
            switch (_ratType)
            {
                case 1:
                    text = Locale.GetText(1035);
                    break;
                case 2:
                    text = Locale.GetText(1036);
                    break;
            }

            if(World.UseDebugLog)
                Debug.LogWarning(text);

            switch (_period)
            {
                case "month":
                    text = text + " " + Locale.GetText(1037);
                    break;
                case "week":
                    text = text + " " + Locale.GetText(1038);
                    break;
                case "day":
                    text = text + " " + Locale.GetText(1039);
                    break;
            }
            Dlg.ShowDialogWindowNGUI(new WrapWndParams(1039)
            {
                Message = Locale.GetText(1040),
                Caption = text,
                sound = EDialogSound.ui_negative,
                IconName = "ib_notice",
                Buttons = new ArrayList() { EButton.Back }
            });
        }
    }
    #endregion
    #endregion
}
