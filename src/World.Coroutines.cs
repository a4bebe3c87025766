using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class World : MonoBehaviour
{
    #region game_events
    /// <summary>
    /// The source must be a GameEvent, or the cast throws InvalidCastException. Every wait below
    /// polls once a second, and the gates run in a fixed order. A later wait can last long, so the
    /// dragon condition is checked again just before the window is created.
    /// </summary>
    private IEnumerator ProcessGameEvent(object source)
    {
        GameEvent push = (GameEvent)source;
        while (!IsLoggedIn)
        {
            yield return new WaitForSeconds(1);
        }
        // The slot-spin wait runs only when a World instance exists. The dragon wait below runs
        // either way.
        if (World.Instance != null)
        {
            while (World.GetCurrentScreen() == EScreenID.slot_mashine && World.IsSlotSpinning)
            {
                yield return new WaitForSeconds(1);
            }
        }
        while (World.GetCurrentScreen() == EScreenID.game_dragon || DragonOutroHandler.OutroActive || DragonIntroHandler.isActive || DragonMapHandler.IsInstanceActive)
        {
            yield return new WaitForSeconds(1);
        }

        // Quest results that arrive while the quest screen is open skip every remaining wait.
        // Dialogs are cleared on both the current screen base and Dlg, and the event window opens
        // at once.
        if (push.Kind == EKind.QUEST_FAIL || push.Kind == EKind.QUEST_SUCCESS)
        {
            if (World.GetCurrentScreen() == EScreenID.quest)
            {
                World.GetCurrentScreenBase().RemoveAllDialogs();
                Dlg.RemoveAllDialogs();
                CreateEventWnd(push);
                yield break;
            }
        }

        // Events wait here until no NGUI dialog is open and the battle debriefing screen has
        // closed, so two windows never stack.
        while (Dlg.DialogListNGUI.Count > 0 || World.GetCurrentScreen() == EScreenID.battle_debriefing)
        {
            yield return new WaitForSeconds(1);
        }

        // In a summary event, Data keys are EKind values written as numeric strings. A value is
        // either an Int32 count or a nested dictionary of details. Each recognised kind appends a
        // line that starts with a newline to Caption, and a header is put in front afterwards.
        // After the dialog is shown, execution continues into the waits below and still reaches
        // CreateEventWnd with the same push.
        if (push.Kind == EKind.SUMMARY_EVENT)
        {
            Dictionary<string, object> data = push.Data;
            WrapWndParams mess = new WrapWndParams();
            mess.WindowId = 124;
            mess.IconName = "ib_minion";
            mess.sound = EDialogSound.ui_message;
            mess.Message = Locale.GetText(1233);
            mess.Caption = string.Empty;

            bool haveMessages = false;
            bool attackBatleEvent = false;
            bool haveLastEnterMoreThetWeek = false;
            bool haveGift = false;

            if(data.Count > 0)
            foreach (KeyValuePair<string, object> kvp in data)
            {
                int kind = 0;                
                // Keys that do not parse as integers are skipped silently.
                if (Int32.TryParse(kvp.Key, out kind))
                {
                    EKind EKindItem = (EKind)kind;
                    Dictionary<string, object> dict = null;
                    // dict is set only for non-Int32 values. A value of any other type, such as
                    // long or string, throws InvalidCastException here, and a null value throws at
                    // GetType.
                    if (kvp.Value.GetType() != typeof(Int32)) dict = (Dictionary<string, object>)kvp.Value;

                    if (World.UseDebugLog)
                    {
                        UnityEngine.Debug.LogWarning(">>>>>>>>>>>>>>>>>>>. KIND " + EKindItem);
                    }
                   
                    if (EKindItem == EKind.FIGHT_OPPONENT_AVOID_BATTLE
                       || EKindItem == EKind.FIGHT_OPPONENT_DRAW
                       || EKindItem == EKind.FIGHT_OPPONENT_LOOSE
                       || EKindItem == EKind.FIGHT_OPPONENT_WON)
                    {
                        attackBatleEvent = true;
                        haveMessages = true;
                        string manyAttackMess = string.Empty;
                        if (kvp.Value.GetType() == typeof(Int32))
                        {
                            manyAttackMess = Locale.GetText(1161);
                            manyAttackMess = manyAttackMess.Replace("&count", "[feb7b5]" + (int)kvp.Value + "[-]");
                        }
                        else
                        {
                            manyAttackMess = Locale.GetText(1160);
                            if (dict != null)
                            {
                                // Both keys target the same "&name" placeholder. When "name" is
                                // present it consumes the placeholder, so a "user_name" entry then
                                // changes nothing.
                                if (dict.ContainsKey("name")) manyAttackMess = manyAttackMess.Replace("&name", "[feb7b5]" + dict["name"].ToString() + "[-]");
                                if (dict.ContainsKey("user_name")) manyAttackMess = manyAttackMess.Replace("&name", "[feb7b5]" + dict["user_name"].ToString() + "[-]");
                            }
                        }
                        mess.Caption += "\n" + manyAttackMess;
                    }
                    // A gift entry sets haveGift, which makes the method send a GiftsPacket
                    // request before the dialog opens.
                    if (EKindItem == EKind.GIFT)
                    {
                        haveGift = true;
                        string giftMessage = string.Empty;
                        if (kvp.Value.GetType() == typeof(Int32))
                        {
                           
                            giftMessage = Locale.GetText(1902);
                            
                        }
                        else
                        {

                            giftMessage = Locale.GetText(1901);
                            if (dict != null)
                                if (dict.ContainsKey("from") && dict.ContainsKey("gift_title"))
                                {
                                    giftMessage = giftMessage.Replace("&name", "[FEA388]" + dict["from"].ToString() + "[-]");
                                    // gift_title must be boxed as an Int32 because it is cast
                                    // directly to a locale ID. Any other numeric type throws.
                                    giftMessage = giftMessage.Replace("&gift", "[FEA388]" + Locale.GetText((int)dict["gift_title"]) + "[-]");
                                }
                        }
                        mess.Caption += "\n" + giftMessage;
                    }

                    // An expired item whose key starts with "g_" only triggers the gift request.
                    // It adds no caption line.
                    if (EKindItem == EKind.ITEM_EXPIRED)
                    {
                        if (dict != null && dict.ContainsKey("key") && dict["key"].ToString().StartsWith("g_"))
                        {

                            haveGift = true;
                        }
                    }

                    if (EKindItem == EKind.GUARD_FINISHED)
                    {
                        haveMessages = true;
                        mess.Caption += "\n" + Locale.GetText(1179);
                    }
                    if (EKindItem == EKind.QUEST_SUCCESS)
                    {
                        haveMessages = true;
                        mess.Caption += "\n" + Locale.GetText(1177);
                    }
                    if (EKindItem == EKind.QUEST_FAIL)
                    {
                        haveMessages = true;
                        mess.Caption += "\n" + Locale.GetText(1178);
                    }
                    if (EKindItem == EKind.SHROOMS_CAVE_SUCCESS)
                    {
                        haveMessages = true;
                        mess.Caption += "\n" + Locale.GetText(1180);
                    }
                    if (EKindItem == EKind.SHROOMS_CAVE_FAIL)
                    {
                        haveMessages = true;
                        mess.Caption += "\n" + Locale.GetText(1181);
                    }

                    // The level line is appended only when dict exists. If "level" is missing, the
                    // template is appended with its placeholders unreplaced. For example, level 5
                    // with money4 20 fills "&level" with 5 and "&value" with 20, and a missing
                    // money4 gives "0".
                    if (EKindItem == EKind.LEVEL_UP)
                    {
                        haveMessages = true;
                        string lvlMess = Locale.GetText(1094);
                        if (dict != null)
                        {
                            if (dict.ContainsKey("level"))
                            {
                                lvlMess = lvlMess.Replace("&level", dict["level"].ToString());
                                if (dict.ContainsKey("money4")) lvlMess = lvlMess.Replace("&value", ((int)dict["money4"]).ToString());
                                else lvlMess = lvlMess.Replace("&value", "0");
                            }

                           mess.Caption += "\n" + lvlMess;
                        }
                    }

                    if (EKindItem == EKind.TEMP_ERN_MONEY)
                    {
                        if (dict != null && dict.ContainsKey("ern_money"))
                        {
                            string money_mess = Locale.GetText(1171);
                            // The longer-absence template is chosen once hours_pass reaches 24.
                            // For example, 30 hours uses text 1201 and 10 hours keeps 1171.
                            // hours_pass must be an Int32 for the cast.
                            if (dict.ContainsKey("hours_pass") && (int)dict["hours_pass"] >= 24) money_mess = Locale.GetText(1201);
                            money_mess = money_mess.Replace("&value", dict["ern_money"].ToString());
                            mess.Caption += "\n" + money_mess;
                        }
                    }

                    // userbuilding is matched against enum member names. Both treasuries share
                    // text 1309 and differ only in the inline icon tag, and any other building
                    // adds no line.
                    if (EKindItem == EKind.BUILDING_EXPIRE)
                    {
                        string bld = string.Empty;
                        string icon = string.Empty;

                        if (dict != null && dict.ContainsKey("userbuilding")) bld = (string)dict["userbuilding"];
                        if (bld == EBuildings.gold_treasury.ToString())
                        {
                            icon = "[i:i_gold]";
                            string expireBldMess = Locale.GetText(1309);
                            expireBldMess = expireBldMess.Replace("&icon", icon);
                            mess.Caption += "\n" + expireBldMess;
                        }
                        if (bld == EBuildings.shrooms_treasury.ToString())
                        {
                            icon = "[i:i_shroo]";
                            string expireBldMess = Locale.GetText(1309);
                            expireBldMess = expireBldMess.Replace("&icon", icon);
                            mess.Caption += "\n" + expireBldMess;
                        }
                    }

                    // If dict lacks user_name, mess_in stays empty and only a bare newline is
                    // appended. The same holds for the confirmed and canceled cases below.
                    if (EKindItem == EKind.FRIENDSHIP_REQUEST)
                    {
                        string mess_in = string.Empty;
                        if (kvp.Value.GetType() == typeof(Int32))
                        {
                            mess_in = Locale.GetText(1370).Replace("&value", "[feb7b5]" + (int)kvp.Value + "[-]");
                        }
                        else
                        {
                            if (dict != null)
                                if (dict.ContainsKey("user_name")) mess_in = Locale.GetText(1367).Replace("&name", "[feb7b5]" + dict["user_name"].ToString() + "[-]");
                        }

                        mess.Caption += "\n" + mess_in;
                    }

                    if (EKindItem == EKind.FRIENDSHIP_CONFIRMED)
                    {
                        string mess_in = string.Empty;
                        if (kvp.Value.GetType() == typeof(Int32))
                        {
                            mess_in = Locale.GetText(1368).Replace("&value", "[feb7b5]" + (int)kvp.Value + "[-]");
                        }
                        else
                        {
                            if (dict != null)
                                if (dict.ContainsKey("user_name")) mess_in = Locale.GetText(1365).Replace("&name", "[feb7b5]" + dict["user_name"].ToString() + "[-]");
                        }

                        mess.Caption += "\n" + mess_in;
                    }

                    if (EKindItem == EKind.FRIENDSHIP_CANCELED)
                    {
                        string mess_in = string.Empty;
                        if (kvp.Value.GetType() == typeof(Int32))
                        {
                            mess_in = Locale.GetText(1369).Replace("&value", "[feb7b5]" + (int)kvp.Value + "[-]");
                        }
                        else
                        {
                            if (dict != null)
                                if (dict.ContainsKey("user_name")) mess_in = Locale.GetText(1366).Replace("&name", "[feb7b5]" + dict["user_name"].ToString() + "[-]");
                        }

                        mess.Caption += "\n" + mess_in;
                    }
                   

                    // This flag later replaces the whole assembled caption with a single text.
                    if (EKindItem == EKind.LAST_ENTER_MORE_THEN_WEEK)
                    {
                        haveLastEnterMoreThetWeek = true;
                    }
                }
            }
            // The caption is built as header 1156, then 1158 if any message was flagged or 1157 if
            // none, then 1159 unless a fight entry was seen, then the collected lines. For
            // example, a lone GUARD_FINISHED entry yields 1156, 1158, 1159 and 1179 on separate
            // lines.
            mess.Caption = Locale.GetText(1156) + "\n" + Locale.GetText(haveMessages ? 1158 : 1157) + ((attackBatleEvent) ? string.Empty : ("\n" + Locale.GetText(1159))) + mess.Caption;
            if (haveLastEnterMoreThetWeek) mess.Caption = Locale.GetText(1723);
            // During the tutorial only Ok is offered, without the second button.
            if(GetCharacter().InTutorial) mess.Buttons = new ArrayList { EButton.Ok };
            else mess.Buttons = new ArrayList { EButton.INFBOARD, EButton.Ok };
            // The gift request is queued before the dialog opens. Its response is handled by
            // CreateEventWnd_ShowIncomeGift.
            if (haveGift) ServerHandler.QueuePacketWithCallback(new GiftsPacket(true, new string[] { World.GetCharacter().m_UserID }), World.CreateEventWnd_ShowIncomeGift);
            Dlg.ShowDialogWindowNGUI(mess);
            yield return 0;

        }


        // Quest result events break out of this loop at once. All other kinds wait while
        // QuestHandler is active.
        while (QuestHandler.isActive)
        {
            if (!(push.Kind == EKind.QUEST_FAIL || push.Kind == EKind.QUEST_SUCCESS))
                yield return new WaitForSeconds(1);
            else
            {
                break;
            }
        }
        // While any of these activities is running, the event is first marked on the HUD with a
        // notification matching its kind. Kinds not listed get no notification. This condition
        // list is repeated in the wait loop below, so the two lists must be changed together.
        if (ArenaBattleFieldHandler.IsActive || 
            QuestBattleFieldHandler.IsActive ||
            AlchemyGameController.gameProcess ||
            GiftsMainUserHandler.giftsIsActive ||
            GiftsUserHandler.giftsIsActive ||
            GUIWheelOfFortuneHandler.IsActive ||
            GUIShellHandler.isActive ||
            FairGameBowHandler.isActive ||
            SlotMashineHandler.isSlotActive ||
            MerchantHandler.IsActive||
            MarketHandler.IsActive ||
            World.GetCurrentScreen() == EScreenID.game_dragon )
        {
            if (push.Kind == EKind.FIGHT_OPPONENT_DRAW || 
                push.Kind == EKind.FIGHT_OPPONENT_LOOSE || 
                push.Kind == EKind.FIGHT_OPPONENT_WON) World.GetHudHandler().AddNotification(ENotificationType.arena);

            if (push.Kind == EKind.QUEST_FAIL || 
                push.Kind == EKind.QUEST_SUCCESS) World.GetHudHandler().AddNotification(ENotificationType.quest);

            if (push.Kind == EKind.GUARD_FINISHED) World.GetHudHandler().AddNotification(ENotificationType.guard);

            if (push.Kind == EKind.SHROOMS_CAVE_FAIL || 
                push.Kind == EKind.SHROOMS_CAVE_SUCCESS) World.GetHudHandler().AddNotification(ENotificationType.mining);

            if (push.Kind == EKind.GIFT) World.GetHudHandler().AddNotification(ENotificationType.gift);

            if (push.Kind == EKind.FRIENDSHIP_REQUEST) World.GetHudHandler().AddNotification(ENotificationType.friend); 
        }

        // The event window is held back until every activity in the list above has ended.
        while (ArenaBattleFieldHandler.IsActive ||
               QuestBattleFieldHandler.IsActive ||
               AlchemyGameController.gameProcess ||
               GiftsMainUserHandler.giftsIsActive ||
               GiftsUserHandler.giftsIsActive ||
               GUIWheelOfFortuneHandler.IsActive ||
               GUIShellHandler.isActive ||
               FairGameBowHandler.isActive ||
               SlotMashineHandler.isSlotActive ||
            MerchantHandler.IsActive||
            MarketHandler.IsActive ||
               World.GetCurrentScreen() == EScreenID.game_dragon)
        {
            yield return new WaitForSeconds(1);
        }

        // Wheel-of-fortune events also wait while the flag checked earlier on GetCharacter() is
        // set or the dragon intro is running.
        if (push.Kind == EKind.CAN_PLAY_WHEEEL_OF_FORTUNE)
        {
            // Wheel-of-fortune events also wait while the flag checked earlier on GetCharacter() is set or
            // the dragon intro is running.
            while (World.GetCharacter() != null && World.GetCharacter().InTutorial || DragonIntroHandler.isActive || World.GetCurrentScreen() == EScreenID.game_dragon)
                yield return new WaitForSeconds(1);
        }
        while (World.GetCurrentScreen() == EScreenID.game_dragon || DragonOutroHandler.OutroActive || DragonIntroHandler.isActive || DragonMapHandler.IsInstanceActive)
        {
            yield return new WaitForSeconds(1);
        }
        CreateEventWnd(push);
        yield return 0;
    }

    /// <summary>
    /// Raises the button's AudioSource volume in steps up to FadeAlpha times customPercentVolume,
    /// using a factor of 1 when AudioOnGameObject is absent. Each step adds deltaTime times 5 but
    /// waits 0.1 s between steps. For example, with deltaTime 0.016 each step adds 0.08, so
    /// reaching 1 takes about 13 steps, or roughly 1.3 s. The Clamp stops the last step from
    /// overshooting the target.
    /// </summary>
    public static IEnumerator VolumenUp(GameObject button)
    {
        if (button != null)
        {
            AudioSource audio = button.GetComponent<AudioSource>();
            AudioOnGameObject aog = button.GetComponent<AudioOnGameObject>();
            float altPer = 1;
            if (aog != null) altPer = aog.customPercentVolume;
            if (audio != null)
            {
                // The loop re-tests the audio reference so that it stops if the component is
                // destroyed mid-fade.
                while (audio != null && audio.volume < FadeAlpha * altPer)
                {
                    audio.volume += Time.deltaTime * 5;
                    audio.volume = Mathf.Clamp(audio.volume, 0, FadeAlpha * altPer);
                    yield return new WaitForSeconds(0.1f);
                }
            }
        }
        yield return 0;
    }
    #endregion

    #region funcs
    /// <summary>
    /// m_Params must hold the element name as a string. The routine polls the in-game screens every
    /// 0.1 s with no limit and calls Callback(null, null) only after the element is found. If the
    /// element never appears, the coroutine keeps running.
    /// </summary>
    public static IEnumerator PerformActionTime(object source)
    {
        WrapAssignDelegate wrapper = (WrapAssignDelegate)source;
        string endColor = (string)wrapper.m_Params;
        GUIJalrizo.ElementBase item;
        while (true)
        {
            item = World.GetScreenManager().guiScreensInGame.FindElementByName(endColor);
            if (item != null)
            {
                break;
            }
            yield return new WaitForSeconds(0.1f);
        }
        if (wrapper.Callback != null)
        {
            wrapper.Callback(null, null);
        }
        yield return 0;
    }
    public static IEnumerator WaitToForcePassChange()
    {
        EScreenID screen = EScreenID.init;
        while (true)
        {
            // The screen is sampled before the 2-second wait, while the tutorial flag is read
            // after it. The screen test therefore uses a value up to 2 s old.
            screen = World.GetCurrentScreen();
            yield return new WaitForSeconds(2f);
            if (!World.GetCharacter().InTutorial)
                if (screen == EScreenID.mansion || screen == EScreenID.village)
                {
                    // The forced password change dialog opens only on the mansion or village
                    // screen while the flag on GetCharacter() is false. The routine then ends, so the
                    // dialog opens at most once per run.
                    GameObject forcePassChange = World.CreateDialogSnapped("GUIInterface/GUIDlgForcePassChange", ScreenOptions.ForcePassChange(), true, true);
                    forcePassChange.SendMessage("SetForcePass", SendMessageOptions.DontRequireReceiver);
                    yield return 0;
                    yield break;
                }
        }
    }
    #endregion

    #region downloads

    /// <summary>
    /// Marks the link as begun, downloads BaseUrl plus LinkName, and sets Status to loaded,
    /// load_error, or load_error after a failed pack check. Callers can poll Status to follow the
    /// result.
    /// </summary>
    private IEnumerator DownloadPack(WrapLinkData wrp)
    {
        if (World.UseDebugLog)
        {
                UnityEngine.Debug.LogWarning("===================================================== LoadByLink " + wrp.LinkName);
        }
        wrp.Status = AssetLoadState.begin;

        string ext = Path.GetExtension(wrp.LinkName);
        bool isText = ext == ".txt";
        // Names containing "list_bundles" are never treated as packs or u3d files, whatever their
        // extension.
        bool isLIST = wrp.LinkName.Contains("list_bundles");
        bool isPack = ext == ".pak" && (!isLIST);
        bool isU3D = ext == ".u3d" && (!isLIST);

        int mBigFiles = 0;
        // BigFiles stays 0 when the owner's string does not parse.
        int.TryParse(wrp.Owner.BigFiles, out mBigFiles);
        WWW www = new WWW(string.Concat(wrp.Owner.BaseUrl, wrp.LinkName));
        yield return www; if (www.error == null)
        {
            wrp.Status = AssetLoadState.loaded;
            if (isPack)
            {
                MemoryStream ms = null;
                try
                {
                    ms = new MemoryStream(www.bytes);
                    // Only .pak data is validated. A failed check sets load_error and disposes the
                    // WWW, which skips the save block below.
                    if (false == BundleArch.CheckPack(ms))
                    {
                        wrp.Status = AssetLoadState.load_error;
                        if (www != null)
                        {
                            www.Dispose();
                            www = null;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // An exception during the check is reported and treated like a failed check.
                    // The finally block still disposes the stream.
                    wrp.Status = AssetLoadState.load_error;
                    ErrorReporter.SentFormattedMSG("Error CheckPack  ? " + ex.Message, string.Empty);
                }
                finally
                {
                    if (ms != null) ms.Dispose();
                    ms = null;
                }
            }

            // The bytes are saved before the file length is read back from PackPath/LinkName, so
            // SavePack must write to that path first. Speed accumulates megabytes, using 1048576
            // bytes per megabyte. For example, a 2,621,440-byte file adds 2.5.
            if (wrp.Status == AssetLoadState.loaded)
            {
                SavePack(wrp, www.bytes);
                if (www != null)
                {
                    www.Dispose();
                    www = null;
                }
                if (wrp.Callback != null)
                {
                    wrp.Callback(wrp, null);
                }
                wrp.Owner.ProgressBar.SetValue(wrp.Owner.ProgressBar.Value + 1);
                FileInfo fI = new FileInfo(string.Concat(wrp.PackPath, "/", wrp.LinkName));
                wrp.Owner.Speed += ((float)fI.Length) / 1048576f;
                // With Progress at zero the custom text is cleared. Otherwise it reads, for
                // example, "12/40 Mb" for Speed 12.7 and Progress 40, because Speed is truncated
                // to an int.
                if (wrp.Owner.Progress == 0)
                {
                    wrp.Owner.ProgressBar.SetCustomText(string.Empty);
                }
                else
                {
                    wrp.Owner.ProgressBar.SetCustomText(((int)wrp.Owner.Speed) + "/" + wrp.Owner.Progress + " Mb");
                }
            }

            yield return new WaitForSeconds(0.05f);
        }
        else
        {
            wrp.Status = AssetLoadState.load_error;
        }
        // This final dispose covers the error path and any WWW the earlier branches did not
        // release.
        if (www != null)
        {
            www.Dispose();
            www = null;
        }

        yield return 0;
    }
    /// <summary>
    /// m_Params must start as the URL string. On success it is replaced by a FileSaver holding the
    /// bytes, so the callback receives the wrapper in the FileSaver form.
    /// </summary>
    private static IEnumerator DownloadFileFromServer(object source)
    {
        WrapAssignDelegate wrapperDelegate = (WrapAssignDelegate)source;
        string url = (string)wrapperDelegate.m_Params;

        // Four straight failures bring attempts from 3 down to -1. Only then does the connection
        // dialog branch run.
        int attempts = 3;
        WWW www = null;
        FileSaver bundle = null;

        bool checkData = true;
        bool haveProblemWithHost = false;

        while (checkData)
        {
            www = new WWW(url);
            yield return www; if (www.error == null)
            {
                checkData = false;
            }
            else
            {
                attempts--;
                www.Dispose();
                www = null;
                if (attempts < 0)
                {
                    // The report and dialog are skipped while dialog 9999 already exists, so
                    // repeated failures do not stack dialogs. The text falls back to fixed English
                    // when a locale entry is empty.
                    if (Dlg.GetDialogWnd(9999) == null)
                    {
                        haveProblemWithHost = true;
                        ErrorReporter.SentFormattedMSG("Error : Load file from server " + url, "LoadFileFromServer");
                        string title = string.Empty;
                        string msgString = string.Empty;
                        title = Locale.GetText(1174);
                        if (title == string.Empty) title = "Internet problem";


                        msgString = Locale.GetText(1175);
                        if (msgString == string.Empty) msgString = "There was a problem with your internet connection. Please check your settings. This is online game and it requires a permanent internet connection.";

                        ServerHandler.ShowDialog(title, msgString, false);
                    }
                    // Attempts reset to 3 only when the dialog is still absent after ShowDialog.
                    // Otherwise attempts stays negative, and each later failure re-enters this
                    // branch. The loop itself exits only after a successful download.
                    if (Dlg.GetDialogWnd(9999) == null && haveProblemWithHost) attempts = 3;
                }
            }
        }

        if (www != null)
        {
            // lastError is set to the URL, so the callback can tell which file the bytes came
            // from.
            bundle = new FileSaver(www.bytes);
            bundle.lastError = url;
            wrapperDelegate.m_Params = bundle;
            www.Dispose();
        }
        www = null;

        if (wrapperDelegate != null && wrapperDelegate.Callback != null)
        {
            if (bundle != null)
            {
                wrapperDelegate.Callback(null, wrapperDelegate);
            }
            else
            {
                wrapperDelegate.Callback(null, null);
            }
        }
        yield return 0;
    }
    #endregion
}
