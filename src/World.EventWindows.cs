/*
 * Turns server game events into NGUI dialog windows and follow-up actions for the World
 * MonoBehaviour. CreateEventWnd switches on the event kind and reads optional values from ev.Data.
 * It fills a WrapWndParams with icon, message, a caption whose placeholders are replaced, sound,
 * buttons, context and result handler, then hands it to Dlg; some kinds also clear HUD
 * notifications, queue server packets or start coroutines. Several methods chain server requests
 * through callbacks: GoToLastScreen runs PlayerItemsPacket, then MansionPacket, then GiftsPacket,
 * and GiftsLoaded is set only for that last step. The treasury methods chain BuyBuildingPacket
 * requests and end by showing a building upgrade dialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public partial class World : MonoBehaviour  {
	
	/// <summary>
	/// Entry point for one server event. A null event is logged (when debug logging is on) and
	/// reported through ErrorReporter, then ignored. Any kind without a case below falls through
	/// the switch and does nothing.
	/// </summary>
	internal void CreateEventWnd(GameEvent ev) {
		if (ev == null) {
			if (UseDebugLog) {
				Debug.LogWarning("########  WORLD CreateEventWnd  eh = NULL");
			}
			ErrorReporter.SentFormattedMSG("WORLD CreateEventWnd  eh = NULL", "WORLD CreateEventWnd  eh = NULL");
			return;
		}
		if (UseDebugLog) {
			Debug.LogWarning("########  WORLD CreateEventWnd "+ev.Kind);
		}

		switch (ev.Kind) {
			// Every branch that reads ev.Data with a cast such as (int) or (string) needs the
			// boxed value to have exactly that type, otherwise the cast throws
			// InvalidCastException.
			case EKind.ITEM_EXPIRED:
				CreateEventWnd_ShowNews_ItemExpired(ev);
				break;
			case EKind.BUILDING_EXPIRE:
				CreateEventWnd_ShowNews_BuildingExpire(ev);
				break;
			// All six fight outcome kinds share the same arena news window, which also clears the
			// arena HUD notification.
			case EKind.FIGHT_USER_WON:
				CreateEventWnd_ShowNews_ArenaWindow(ev);
				break;
			case EKind.FIGHT_USER_LOOSE:
				CreateEventWnd_ShowNews_ArenaWindow(ev);
				break;
			case EKind.FIGHT_OPPONENT_WON:
				CreateEventWnd_ShowNews_ArenaWindow(ev);
				break;
			case EKind.FIGHT_OPPONENT_LOOSE:
				CreateEventWnd_ShowNews_ArenaWindow(ev);
				break;
			case EKind.FIGHT_OPPONENT_DRAW:
				CreateEventWnd_ShowNews_ArenaWindow(ev);
				break;
			case EKind.FIGHT_OPPONENT_AVOID_BATTLE:
				CreateEventWnd_ShowNews_ArenaWindow(ev);
				break;
			// Both mining outcomes clear the mining notification after showing their numbered
			// dialog.
			case EKind.SHROOMS_CAVE_SUCCESS:
				Dlg.ShowDialogWindowNGUI(25);
				GetHudHandler().RemoveNotification(ENotificationType.mining);
				break;
			case EKind.SHROOMS_CAVE_FAIL:
				Dlg.ShowDialogWindowNGUI(26);
				GetHudHandler().RemoveNotification(ENotificationType.mining);
				break;
			// The quest window is deferred through a coroutine rather than shown at once. On
			// success the player's items are also re-requested, with no callback.
			case EKind.QUEST_SUCCESS:
				CreateEventWnd_WaitWhileSpecificScreen_ShowNews_QuestWindow(ev);
				ServerHandler.QueuePacketWithCallback(new PlayerItemsPacket(),null);
				break;
			case EKind.QUEST_FAIL:
				CreateEventWnd_WaitWhileSpecificScreen_ShowNews_QuestWindow(ev);
				break;
			
			// Clears the guard notification and converts every event value to a string for the
			// numbered dialog's parameters. "experience" defaults to "0", so the dialog always
			// receives that key even when the server omits it.
			case EKind.GUARD_FINISHED:
				GetHudHandler().RemoveNotification(ENotificationType.guard);
				Dictionary<string, string> pr= new Dictionary<string, string>();
			
				foreach (KeyValuePair<string, object> par in ev.Data) {
					if (!pr.ContainsKey(par.Key)) {
						pr.Add(par.Key, par.Value.ToString());
					}
				}
				if (!pr.ContainsKey("experience"))
					pr.Add("experience", "0");
				Dlg.ShowDialogWindowNGUI(40, pr, null);
				break;
			case EKind.GIFT:
				// Refreshes the player's own gift list. The response is handled by
				// CreateEventWnd_ShowIncomeGift, which runs independently of the popup shown
				// below.
				ServerHandler.QueuePacketWithCallback(new GiftsPacket(true, new string[]{GetCharacter().m_UserID}), new EventHandler(CreateEventWnd_ShowIncomeGift));
				GetHudHandler().RemoveNotification(ENotificationType.gift);
				string giftKey = string.Empty;
				string giftFrom = string.Empty;
				int giftTitle = 0;
				if(ev.Data.ContainsKey("gift_key"))
				{
					giftKey=ev.Data["gift_key"].ToString();
				}
				if(ev.Data.ContainsKey("gift_title"))
				{
					giftTitle=(int)ev.Data["gift_title"];
				}
				if(ev.Data.ContainsKey("from"))
				{
					giftFrom=ev.Data["from"].ToString();
				}
				// NGUI colour markup: [FEA388] starts a coloured run and [-] ends it. With from
				// "Bob" and a title id, this gives the sender's name coloured, then text 1808,
				// then the localized title coloured. A missing gift_title leaves giftTitle at 0,
				// which is then passed to Locale.GetText.
				string giftText="[FEA388]"+giftFrom+"[-] "+Locale.GetText(1808)+" [FEA388]"+Locale.GetText(giftTitle)+"[-]";
				
				WrapWndParams paramGift=new WrapWndParams();
				paramGift.AutoHide=true;
				paramGift.TextScale=1.2f;
				paramGift.IconName=giftKey;
				paramGift.Message=Locale.GetText(1806);
				paramGift.Caption=giftText;
				paramGift.sound=EDialogSound.ui_pop_up;
				// A Profile button is added only when the sender's id is known. OnGiftProfileClick
				// opens the profile only if this context is an int.
				if(ev.Data.ContainsKey("from_id"))
				{
					paramGift.Context=ev.Data["from_id"];
					paramGift.Buttons=new ArrayList { EButton.Profile, EButton.Ok };
					paramGift.ResultHandler=new ButtonResultHandler(OnGiftProfileClick);
				}
				Dlg.ShowDialogWindowNGUI(paramGift);
				break;
			case EKind.SHROOMS_BOUGHT:
				// When a first-pay bonus price is still registered, the bonus packs are cleared
				// and every object under the UI anchor is asked to remove its bonus balloon.
				// DontRequireReceiver avoids an error when no object handles that message.
				if(PriceRegistry.GetPrice(ConfigKey.money2_bonus_packs_first_pay)!=null){
					PriceRegistry.ClearBonusPacks(); 
					m_UIAnchor.BroadcastMessage("RemoveBonusBaloon",SendMessageOptions.DontRequireReceiver);	
				}
				// The string form of StopCoroutine stops only coroutines started by the name
				// "CheckBalance".
				Instance.StopCoroutine("CheckBalance");
				// money3 is read without a ContainsKey check, unlike the other keys here. The
				// bonus is appended only when positive: money3 100 with money3_bonus 20 gives
				// "100+20", and bonus 0 gives "100".
				string ValShrooms=((int)ev.Data["money3"]).ToString();
				if(ev.Data.ContainsKey("money3_bonus"))
				{
					
					int bonusShrooms=(int)ev.Data["money3_bonus"];
					if(bonusShrooms>0)
						ValShrooms+="+"+bonusShrooms.ToString();
				}
				
				WrapWndParams param=new WrapWndParams();
				param.WindowId=52;
				param.IconName="ib_success";
				param.Message=Locale.GetText(674);
				param.sound=EDialogSound.ui_positive;
				param.Caption=Locale.GetText(725).Replace("&value",ValShrooms);
	            Dlg.ShowDialogWindowNGUI(param);
				
				// After the purchase window, the special_boost merchant category is requested
				// unless it is already present.
				Merchant.RequestCategoryIfMissing(ItemCategory.special_boost.ToString());
				break;
			case EKind.LEVEL_UP:
				// The level checks here read the character's current level, not ev.Data["level"].
				// Reaching level 3 also shows the rate-us dialog, handled by onRateUs.
				if(Character.GetLevel()==3)
				{
					Dlg.ShowDialogWindowNGUI(161,new ButtonResultHandler(onRateUs));
				}
				
				WrapWndParams param2=new WrapWndParams();
				param2.WindowId=56;
				param2.IconName="ib_success";
				param2.Message=Locale.GetText(804);
				param2.sound=EDialogSound.ui_level_up;
				param2.Caption=Locale.GetText(805);
				
				// For level 5 the caption's &new_lvl becomes "[fea388]5[-]". Placeholders whose
				// key is missing stay in the text unchanged.
				if(ev.Data.ContainsKey("level"))
				{
					param2.Caption=param2.Caption.Replace("&new_lvl","[fea388]"+ev.Data["level"].ToString()+"[-]");	
				}
				if(ev.Data.ContainsKey("money4"))
				{
					param2.Caption=param2.Caption.Replace("&value","[fea388]"+ev.Data["money4"].ToString()+"[-]");	
				}
	            Dlg.ShowDialogWindowNGUI(param2);
				
				// The level-up animation prefab is loaded through ResourceHandler.
				// CreateEventWnd_ShowLevelUpAnimation parents the loaded object under the UI
				// anchor.
				WrapAssignDelegate w = new WrapAssignDelegate(new AssignDelegate(CreateEventWnd_ShowLevelUpAnimation), null);
				ResourceHandler.Load("guilevelupanimation", w);
				if(Character.GetLevel()==2)
				{
					CheckTutorialStep(33u);
					Progression.AddFlag(TutorialFlag.LEVEL_UP);
				}
				// An optional server command rides on the level-up event and is run through
				// CommandProc.
				if(ev.Data.ContainsKey("command")){
					CommandProc((string) ev.Data["command"]);
				}
				break;
			
			// The inviter's name is coloured, but the money2 amount is inserted as plain text.
			case EKind.IVITE_BONUS:
				WrapWndParams param3=new WrapWndParams();
				param3.IconName="ib_notice";
				param3.Message=Locale.GetText(1086);
				param3.sound=EDialogSound.ui_message;
				param3.Caption=Locale.GetText(1318);
				
				if(ev.Data.ContainsKey("name"))
				{
					param3.Caption=param3.Caption.Replace("&name","[fea388]"+ev.Data["name"].ToString()+"[-]");	
				}
				if(ev.Data.ContainsKey("money2"))
				{
					param3.Caption=param3.Caption.Replace("&value",ev.Data["money2"].ToString());	
				}
				Dlg.ShowDialogWindowNGUI(param3);
				
				break;
			case EKind.GLOBAL_WON_MONEY1_JACKPOT:
				// The jackpot news is suppressed for the winner, by comparing trimmed user id
				// strings.
				if(ev.Data.ContainsKey("winner_id")){
					if(ev.Data["winner_id"].ToString().Trim()==World.Instance.Character.m_UserID.Trim())
						return;
				}
				WrapWndParams param4=new WrapWndParams();
				param4.IconName="ib_jackpot_gold";
				param4.Message=Locale.GetText(1292);
				param4.sound=EDialogSound.ui_message;
				param4.Caption=Locale.GetText(1315);
				
				// During the tutorial the Attack button is left out. OnAttackClick is attached
				// either way and only acts on Attack.
				if (GetCharacter().InTutorial) {
					param4.Buttons=new ArrayList { EButton.Ok };
				} else {
					param4.Buttons=new ArrayList { EButton.Attack, EButton.Ok };
				}
				
           		param4.ResultHandler = new ButtonResultHandler(OnAttackClick);
				if(ev.Data.ContainsKey("username"))
				{
					// The username becomes the window context, which OnAttackClick casts to string
					// as the arena search name. Without a username the context stays unset.
					param4.Context = ev.Data["username"];
					param4.Caption=param4.Caption.Replace("&username","[fea388]"+ev.Data["username"].ToString()+"[-]");	
				}
				if(ev.Data.ContainsKey("winning"))
				{
					param4.Caption=param4.Caption.Replace("&winning",ev.Data["winning"].ToString());	
				}
				Dlg.ShowDialogWindowNGUI(param4);
				break;
			// Same texts as the money1 jackpot, but with a different icon and no buttons, handler
			// or context.
			case EKind.GLOBAL_WON_MONEY2_JACKPOT:
				if(ev.Data.ContainsKey("winner_id")){
					if(ev.Data["winner_id"].ToString().Trim()==World.Instance.Character.m_UserID.Trim())
						return;
				}
				WrapWndParams param5=new WrapWndParams();
				param5.IconName="ib_jackpot";
				param5.Message=Locale.GetText(1292);
				param5.sound=EDialogSound.ui_message;
				param5.Caption=Locale.GetText(1315);
				if(ev.Data.ContainsKey("username"))
				{
					param5.Caption=param5.Caption.Replace("&username","[fea388]"+ev.Data["username"].ToString()+"[-]");	
				}
				if(ev.Data.ContainsKey("winning"))
				{
					param5.Caption=param5.Caption.Replace("&winning",ev.Data["winning"].ToString());	
				}
				
				Dlg.ShowDialogWindowNGUI(param5);
				break;
			case EKind.FRIENDSHIP_REQUEST:
				GetHudHandler().RemoveNotification(ENotificationType.friend);
				
				// user_id and request id both default to 0 when absent. The request id goes into
				// WindowId and the user id into Context, and OnFriendAnswerClick puts an int
				// context into its friendship packet.
				int user_id=0;
				if(ev.Data.ContainsKey("user_id"))
				{
					user_id=(int)ev.Data["user_id"];
				}
				
				int request_id=0;
				if(ev.Data.ContainsKey("id"))
				{
					request_id=(int)ev.Data["id"];
				}
				
				WrapWndParams param6=new WrapWndParams();
				param6.WindowId=request_id;
				param6.Context=user_id;
				param6.IconName="ib_friends";
				param6.Buttons=new ArrayList { EButton.Accept, EButton.Reject };
				param6.ResultHandler = new ButtonResultHandler(OnFriendAnswerClick);
				param6.Message=Locale.GetText(1331);
				param6.sound=EDialogSound.ui_message;
				param6.Caption=Locale.GetText(1333);
				if(ev.Data.ContainsKey("user_name"))
				{
					param6.Caption=param6.Caption.Replace("&name","[fea388]"+ev.Data["user_name"].ToString()+"[-]");	
				}
				Dlg.ShowDialogWindowNGUI(param6);
				
				// Raising the friends-changed flag and event lets listeners refresh their friend
				// data. All three friendship kinds do this after showing their window.
				SaveFriensData_CMessageSwithc(null,null);
				break;
			case EKind.FRIENDSHIP_CONFIRMED:
				WrapWndParams param7=new WrapWndParams();
				param7.IconName="ib_friends";
				param7.Message=Locale.GetText(1334);
				param7.sound=EDialogSound.ui_message;
				param7.Caption=Locale.GetText(1335);
				if(ev.Data.ContainsKey("user_name"))
				{
					param7.Caption=param7.Caption.Replace("&name","[fea388]"+ev.Data["user_name"].ToString()+"[-]");
					// The friend is cached in InfoBoardTools.myFriends only when both user_name
					// and user_id are present, and only once per id.
					if(ev.Data.ContainsKey("user_id"))
					{
						int friend_id=(int)ev.Data["user_id"];
						if(! InfoBoardTools.myFriends.ContainsKey(friend_id))
							InfoBoardTools.myFriends.Add(friend_id,ev.Data["user_name"].ToString()); 
					}
				}
				Dlg.ShowDialogWindowNGUI(param7);
				
				SaveFriensData_CMessageSwithc(null,null);
				break;
			case EKind.FRIENDSHIP_CANCELED:
				WrapWndParams param8=new WrapWndParams();
				param8.IconName="ib_friends";
				param8.Message=Locale.GetText(1336);
				param8.sound=EDialogSound.ui_message;
				param8.Caption=Locale.GetText(1337);
				if(ev.Data.ContainsKey("user_name"))
				{
					param8.Caption=param8.Caption.Replace("&name","[fea388]"+ev.Data["user_name"].ToString()+"[-]");
				}
				Dlg.ShowDialogWindowNGUI(param8);
				
				SaveFriensData_CMessageSwithc(null,null);
				break;
			case EKind.MAIL_REQUIRED_CONFIRM:
				// Calls ConfirmEmail with locked false, so nothing is shown while the character is
				// in the tutorial. time_left is concatenated as an object after the colour tag.
				ConfirmEmail(false,"[feb7b5]"+ev.Data["time_left"]);
				break;
			case EKind.YOU_INVITE:
				WrapWndParams param9=new WrapWndParams();
				param9.IconName="ib_inv_friends";
				param9.Message=Locale.GetText(1510);
				param9.sound=EDialogSound.ui_message;
				param9.Caption=Locale.GetText(1341);
				if(ev.Data.ContainsKey("user_name"))
				{
					param9.Caption=param9.Caption.Replace("&name","[fea388]"+ev.Data["user_name"].ToString()+"[-]");
				}
				Dlg.ShowDialogWindowNGUI(param9);
				break;
			case EKind.YOU_HAVE_BEEN_INVITED:
				WrapWndParams param10=new WrapWndParams();
				param10.IconName="ib_inv_friends";
				param10.Message=Locale.GetText(1510);
				param10.sound=EDialogSound.ui_message;
				param10.Caption=Locale.GetText(1511);
				if(ev.Data.ContainsKey("user_name"))
				{
					param10.Caption=param10.Caption.Replace("&name","[fea388]"+ev.Data["user_name"].ToString()+"[-]");
				}
				Dlg.ShowDialogWindowNGUI(param10);
				break;
			case EKind.REFERRAL_GAIN_MIN_LEVEL_BONUS:
			
				WrapWndParams param11=new WrapWndParams();
				param11.IconName="ib_inv_friends";
				param11.Message=Locale.GetText(1510);
				param11.sound=EDialogSound.ui_message;
				param11.Caption=Locale.GetText(1340);
				// Unlike most cases, the names here are inserted without colour tags. The caption
				// placeholder is &money3, not &value.
				if(ev.Data.ContainsKey("referal_name"))
				{
					param11.Caption=param11.Caption.Replace("&name",ev.Data["referal_name"].ToString());
				}
				if(ev.Data.ContainsKey("money3"))
				{
					param11.Caption=param11.Caption.Replace("&money3",ev.Data["money3"].ToString());
				}
				Dlg.ShowDialogWindowNGUI(param11);
				break;
			// Uses the same caption text (1511) as YOU_HAVE_BEEN_INVITED, but also fills &money3.
			case EKind.BONUS_FOR_REFERRAL_REGISTRATION:
				WrapWndParams param12=new WrapWndParams();
				param12.IconName="ib_inv_friends";
				param12.Message=Locale.GetText(1510);
				param12.sound=EDialogSound.ui_message;
				param12.Caption=Locale.GetText(1511);
				if(ev.Data.ContainsKey("user_name"))
				{
					param12.Caption=param12.Caption.Replace("&name",ev.Data["user_name"].ToString());
				}
				if(ev.Data.ContainsKey("money3"))
				{
					param12.Caption=param12.Caption.Replace("&money3",ev.Data["money3"].ToString());
				}
				Dlg.ShowDialogWindowNGUI(param12);
				break;	
			case EKind.GIFT_FROM_ADMIN:
				WrapWndParams paramM=new WrapWndParams();
				paramM.IconName="ib_shr_find";
				paramM.Message=Locale.GetText(1721);
				paramM.sound=EDialogSound.ui_message;
				paramM.Caption=Locale.GetText(1722);
				Dlg.ShowDialogWindowNGUI(paramM);
				break;
			case EKind.MARKET_ITEM:
				string winner= "";
				string value = "";
				// The caption text follows the currency: money1 wins over money2, and with neither
				// key text 1888 is used and value stays empty. So &value then becomes "".
				if(ev.Data.ContainsKey("money1"))
				{
					winner=Locale.GetText(1886);
					value = ((int) ev.Data["money1"]).ToString();
				}
				else if(ev.Data.ContainsKey("money2"))
				{
					winner=Locale.GetText(1887);
					value =  ((int) ev.Data["money2"]).ToString();
				}
				else
				{
					winner=Locale.GetText(1888);
				}
				
				string buyerName="";
				if(ev.Data.ContainsKey("buyer_name")){
					buyerName = (string) ev.Data["buyer_name"];
				}
				
				string itemName="";
				if(ev.Data.ContainsKey("item_title"))
				{
					int itemTitle= (int)ev.Data["item_title"];	
					itemName=Locale.GetText(itemTitle);
				}
				
				// WindowId carries 100000 plus the item id (item_id 42 gives 100042). Without
				// item_id it is 147.
				int itemTextrure=147;
				if(ev.Data.ContainsKey("item_id"))
				{
					itemTextrure=100000+(int)ev.Data["item_id"];
				}
	          
				// The Replace calls are chained, so text inserted for &name is itself scanned for
				// &item and &value.
				winner=winner.Replace("&name","[feb7b5]"+buyerName+"[-]").Replace("&item","[feb7b5]"+itemName+"[-]").Replace("&value",value);
				
				Dlg.ShowDialogWindowNGUI(new WrapWndParams(){
					WindowId = itemTextrure,
		            IconName = "ib_alch_dealer",
		            Message = Locale.GetText(1655), 
		            sound = EDialogSound.ui_message,
		            Caption = winner});
				break;
			case EKind.MARKET_ITEM_RETURNED:
				string itemName2="";
				if(ev.Data.ContainsKey("item_title"))
				{
					int itemTitle2= (int)ev.Data["item_title"];	
					itemName2=Locale.GetText(itemTitle2);
				}
				// Reuses text 1888, the no-currency market text, with only &item filled in.
				string fMessage= Locale.GetText(1888).Replace("&item","[feb7b5]"+itemName2+"[-]");
				Dlg.ShowDialogWindowNGUI(new WrapWndParams(){
		            IconName = "ib_alch_dealer",
		            Message = Locale.GetText(1656), 
		            sound = EDialogSound.ui_message,
		            Caption = fMessage});
				break;
			
			case EKind.CAN_PLAY_WHEEEL_OF_FORTUNE:
				// Once the player has pressed Dismiss, the PlayerPrefs key exists and the offer is
				// skipped. This file never deletes the key.
				if(PlayerPrefs.HasKey("WheelFortuneDissmiss"))
				{
					break;
				}
				WrapWndParams param13=new WrapWndParams();
				param13.Message=Locale.GetText(1890);
				param13.Caption=Locale.GetText(1896);
				param13.sound=EDialogSound.ui_pop_up;
				param13.Buttons=new ArrayList { EButton.Spin, EButton.Dismiss };
				param13.IconName="ib_fairgirl";
				param13.ResultHandler= new ButtonResultHandler(OnWheelFairyClick);
				
				Dlg.ShowDialogWindowNGUI(param13);
				break;
			case EKind.DISCOUNT_USED_EXPIRED:
				WrapWndParams param14=new WrapWndParams();
				param14.sound=EDialogSound.ui_pop_up;
				param14.IconName="ib_notice";
				string mess=Locale.GetText(1932);
				// The discount title is a locale id, so the value must be a boxed int. The
				// discount is cancelled in the inventory after the window is queued, whether or
				// not a title was supplied.
				if(ev!=null && ev.Data.ContainsKey("title"))
				{
					string title=Locale.GetText((int)ev.Data["title"]);
					mess=mess.Replace("&name","[FEA388]"+title+"[-]");
				}
				param14.Caption=mess;
				
				Dlg.ShowDialogWindowNGUI(param14);
				GetCharacter().GetInventory().CancelDiscount();
				break;
		}
	}
	
	/// <summary>
	/// Load callback for the level-up animation; a null sender means nothing was loaded and it
	/// returns. The object is reparented under the UI anchor at unit scale, centred, with a local z
	/// of -100.
	/// </summary>
	void CreateEventWnd_ShowLevelUpAnimation(UnityEngine.Object sender, WrapAssignDelegate wd) {
		if (sender == null) {
			return;
		}
		GameObject obj = (GameObject) sender;
		obj.transform.parent = m_UIAnchor.transform;
		obj.transform.localScale = Vector3.one;
		obj.transform.localPosition = new Vector3(0f, 0f, - 100);
	}
	
	/// <summary>
	/// Always returns true. Only the Profile button with an int context opens the player profile
	/// window; if the window or its UserProfileHandler cannot be obtained, it does nothing more.
	/// </summary>
	bool OnGiftProfileClick(object sender, EButton btn) {
		if (sender == null) {
			return true;
		}
		if (btn == EButton.Profile && sender is int) {
			GameObject profileWnd = CreateDialogSnapped("GUIInterface/GUIPlayerProfile", ScreenOptions.GetDefaultParent(), true, true);
			if (profileWnd == null) {
				return true;
			}
			UserProfileHandler profile = profileWnd.GetComponent<UserProfileHandler>();
			if (profile == null) {
				return true;
			}
			profile.RequestProfile((int)sender, true, true, false);
		}
		return true;
	}

	/// <summary>
	/// Spin opens the fortune screen. Dismiss stores the flag that CreateEventWnd checks for
	/// CAN_PLAY_WHEEEL_OF_FORTUNE, and PlayerPrefs.Save writes it to disk immediately.
	/// </summary>
	bool OnWheelFairyClick (object sender , EButton b)
	{
		switch (b) {
			case EButton.Spin:
				GoToScreenWithData(EScreenID.game_fortune, new ScreenState());
				break;
			case EButton.Dismiss:
				PlayerPrefs.SetInt("WheelFortuneDissmiss",1);
				PlayerPrefs.Save();
				break;
		}
		return true;
	}
			
	void CommandProc (string cmd)
	{
		// Only "show_wheel" is recognised; any other command is ignored. It acts only when the
		// dragon intro timer is 0 and the dragon screen is not current.
		switch (cmd) {
		case "show_wheel":				
			if(GetDragonIntroTimer()==0 && GetCurrentScreen()!=EScreenID.game_dragon){
				if (UseDebugLog) {
					Debug.LogWarning("########## CommandProc === show_wheel");
				}
				// The last play time is set to the current server time minus 86400, moving it back
				// before the wheel event is raised.
				GetCharacter().wheel_last_play_time=(int) GetServerTime() - 86400;
				// A synthetic event with no Data is fed back through ProcessGameEvent. This is
				// safe because the wheel case never reads ev.Data.
				GameEvent ev =new GameEvent();
				ev.Kind=EKind.CAN_PLAY_WHEEEL_OF_FORTUNE;
				Instance.StartCoroutine("ProcessGameEvent",ev);
				
			}
			break;
		}
	}
	
	/// <summary>
	/// Callback for GiftsPacket. The response dictionary's vars.gifts list is passed to the
	/// inventory, or null when either key is missing. Instance.GiftsLoaded is forwarded as well; it
	/// is non-null only during the BonusTimeLoaded chain.
	/// </summary>
	static internal void CreateEventWnd_ShowIncomeGift (object sender, EventArgs e)
	{
		if (sender == null)
			return;
		
		Dictionary<string,object> dict = (Dictionary<string,object>)sender;
		ArrayList gifts = null;
		if (dict.ContainsKey("vars")) {
			Dictionary<string,object> vars = (Dictionary<string,object>)dict["vars"];
			if (vars.ContainsKey("gifts")) {
				gifts = (ArrayList)vars["gifts"];
			}
		}
		
		GetCharacter().GetInventory().UpdateGiftItems(gifts, Instance.GiftsLoaded);
	}

	/// <summary>
	/// Only Attack acts. It does nothing while the fight timer runs, and shows dialog 21 instead
	/// when gold is below 1. Otherwise the arena opens in auto-search mode for the given name.
	/// </summary>
	bool OnAttackClick(object sender, EButton b) {
		if (b == EButton.Attack) {
			if (Instance.TimerServiceInstance.IsTimerRunning(ETimer.fight_timer)) {
				return true;
			}
			if (GetCharacter().GetGold() < 1) {
				Dlg.ShowDialogWindowNGUI(21);
				return true;
			}
			ArenaHandler.AutoSearchByName = true;
			// The context here is the "username" value from the jackpot event, cast to string (null
			// when the event has none).
			ArenaHandler.AutoSearchName = (string)sender;
			AssignScreenSimple(EScreenID.arena);
		}
		return true;
	}
	
	/// <summary>
	/// An unlocked prompt is skipped during the tutorial. A locked prompt swaps Later for Exit. The
	/// locked flag becomes the window context so OnConfirmEmailClick can read it back.
	/// </summary>
	internal static void ConfirmEmail(bool locked, string date) {
		if (GetCharacter().InTutorial && !locked) {
			return;
		}
		string text = Locale.GetText(1460);
		text = text.Replace("&email", "[feb7b5]" + Instance.Character.Mail + "[-]");
		ArrayList buttons = new ArrayList { EButton.ReSend, EButton.Later };
		text = text.Replace("&date", date);
		if (locked) {
			buttons = new ArrayList { EButton.ReSend, EButton.Exit };
		}
		Dlg.ShowDialogWindowNGUI(new WrapWndParams(){
			Caption = text,
			IconName = "ib_shr_find",
			Buttons = buttons,
			ResultHandler = new ButtonResultHandler(Instance.OnConfirmEmailClick),
			sound = EDialogSound.ui_negative,
			Context = locked});
	}
	
	/// <summary>
	/// A non-bool context counts as unlocked. When locked, ReSend quits the application only after
	/// the server answers the request; when unlocked, the mail request is queued without a
	/// callback. Exit quits at once, and Application.Quit has no effect in the Unity editor.
	/// </summary>
	bool OnConfirmEmailClick(object sender, EButton b) {
		bool locked = false;
		if (sender != null && sender is bool) {
			locked = (bool)sender;
		}
		if (b == EButton.ReSend) {
			SendConfirmationMailPacket p = new SendConfirmationMailPacket();
			if (locked) {
				ServerHandler.QueuePacketWithCallback(p, new EventHandler(OnConfirmationMailSent));
			} else {
				ServerHandler.QueuePacket(p);
			}
		}
		if (b == EButton.Exit) {
			Application.Quit();
		}
		return true;
	}
	
	void OnConfirmationMailSent(object sender, EventArgs e) {
		Application.Quit();
	}

	/// <summary>
	/// Rate opens the store through OpenMarket; every button closes the dialog by returning true.
	/// </summary>
	internal static bool onRateUs (object sender , EButton b){
		if ( b == EButton.Rate){
			OpenMarket();
		}
		return true;
	}		

	/// <summary>
	/// The id is used only when the context is exactly an int; otherwise 0 is sent. Accepting
	/// re-raises the friends-changed event once the server replies, while rejecting sends the
	/// delete request with no callback.
	/// </summary>
	bool OnFriendAnswerClick(object d, EButton b) {
		int friendRequestID = 0;
		if (d != null && d.GetType() == typeof(int))
			friendRequestID = (int)d;
		
		if (b == EButton.Accept) {
			Packet p = new ConfirmFriendshipPacket(friendRequestID);
			ServerHandler.QueuePacketWithCallback(p, new EventHandler(SaveFriensData_CMessageSwithc));
		}
		if (b == EButton.Reject) {
			Packet p = new DeleteFriendshipPacket(friendRequestID);
			ServerHandler.QueuePacket(p);
		}
		return true;
	}
	/// <summary>
	/// Sets FriendsChanged and raises FriendsDataChanged with null arguments. The null check avoids
	/// a NullReferenceException when nothing is subscribed.
	/// </summary>
	void SaveFriensData_CMessageSwithc(object sender, EventArgs e) {
		FriendsChanged=true;
		if (FriendsDataChanged != null) {
			FriendsDataChanged(null, null);
		}
	}
	
	/// <summary>
	/// Treasury opens the gold treasury screen, and every button returns true.
	/// </summary>
	bool goto_proper_screen_after_treasure_quiz_answer(object d, EButton b) {
		if (b == EButton.Treasury) {
			GoToScreenWithData(EScreenID.gold_treasury, new ScreenState());
		}
		return true;
	}
	
	/// <summary>
	/// Treasury opens the shrooms treasury screen, and every button returns true.
	/// </summary>
	bool goto_proper_screen_after_diamond_quiz_answer(object d, EButton b) {
		if (b == EButton.Treasury) {
			GoToScreenWithData(EScreenID.shrooms_treasury, new ScreenState());
		}
		return true;
	}
	
	/// <summary>
	/// Buys the building when TryCheckUpgradeCost (called with -1) allows it. The callback chosen
	/// for gold_treasury shows the gold_treasury upgrade dialog; any other building shows the
	/// shrooms_treasury one. When the check fails, nothing is sent.
	/// </summary>
	void GetTreasureIndex(EBuildings m_Building) {
		TwoSlotState info;
		if (BuildingScreen.TryCheckUpgradeCost(out info, -1, m_Building)) {
			Packet p = new BuyBuildingPacket(m_Building.ToString());
			EventHandler action = null;
			if (m_Building == EBuildings.gold_treasury) {
				action = new EventHandler(CreateEventWin_goto_shrooms_treasury);
			} else {
				action = new EventHandler(CreateEventWin_go_to_screen);
			}
			ServerHandler.QueuePacketWithCallback(p, action);
		}
	}
	
	bool OnPickTreasureWindow_ShowWindow(object d, EButton b) {
		// Dialog 93 is removed before navigating, so it closes even for buttons other than Cave,
		// Dealer or Arena.
		Dlg.RemoveDialog(93);
		switch (b) {
			case EButton.Cave:
				GoToScreenWithData(EScreenID.cave, new ScreenState());
				break;
			case EButton.Dealer:
				GoToScreenWithData(EScreenID.shrooms, new ScreenState());
				break;
			case EButton.Arena:
				GoToScreenWithData(EScreenID.arena, new ScreenState());
				break;
		}
		return true;
	}

	/// <summary>
	/// Buys the given building when TryCheckUpgradeCost (called with 1) allows it. For
	/// gold_treasury, CreateEventWin_goto_gold_treasury may buy gold_treasury again before showing
	/// its dialog. For other buildings, CreateEventWin_ShowGoldTreasuryWindow may buy
	/// shrooms_treasury before showing the shrooms_treasury dialog.
	/// </summary>
	void CreateEventWnd_ShowNews_Treasury(EBuildings m_Building) {
		TwoSlotState nfo;
		if (BuildingScreen.TryCheckUpgradeCost(out nfo, 1, m_Building)) {
			Packet p = new BuyBuildingPacket(m_Building.ToString());
			EventHandler q = new EventHandler(CreateEventWin_ShowGoldTreasuryWindow);
			if (m_Building == EBuildings.gold_treasury) {
				q = new EventHandler(CreateEventWin_goto_gold_treasury);
			}
			ServerHandler.QueuePacketWithCallback(p, q);
		}
	}

	void CreateEventWin_ShowGoldTreasuryWindow(object sender, EventArgs e) {
		// Unity's overloaded == makes a destroyed component compare equal to null. This guard
		// stops a late server callback from touching a destroyed World.
		if (this == null) {
			return;
		}
		if (Character.CanUpgradeBuilding(EBuildings.shrooms_treasury)) {
			Packet p = new BuyBuildingPacket(EBuildings.shrooms_treasury.ToString());
			ServerHandler.QueuePacketWithCallback(p, new EventHandler(CreateEventWin_go_to_screen));
		} else {
		 // When no upgrade is possible, the next step is called directly instead of through a
		 // server callback.
		 CreateEventWin_go_to_screen(null, null);
		}
	}
	
	/// <summary>
	/// Despite its name, this only shows the shrooms_treasury upgrade dialog.
	/// </summary>
	void CreateEventWin_go_to_screen(object sender, EventArgs e) {
		if (this == null) {
			return;
		}
		CreateEventWin_ShowChestWindow(EBuildings.shrooms_treasury, null);
	}

	/// <summary>
	/// Despite its name, this only shows the gold_treasury upgrade dialog.
	/// </summary>
	void CreateEventWin_goto_shrooms_treasury(object sender, EventArgs e) {
		if (this == null) {
			return;
		}
		CreateEventWin_ShowChestWindow(EBuildings.gold_treasury, null);
	
	}
	
	/// <summary>
	/// Reads the building's current level from the character and opens the upgrade dialog for that
	/// level.
	/// </summary>
	void CreateEventWin_ShowChestWindow (EBuildings m_Building, object sender)
	{
		int v = Character.GetBuildingLevel(m_Building);
		BuildingScreen.ShowUpgradeDialog(v, m_Building);
	}
	
	void CreateEventWin_goto_gold_treasury(object sender, EventArgs e) {
	 	if (Character.CanUpgradeBuilding(EBuildings.gold_treasury)) {
			Packet p = new BuyBuildingPacket(EBuildings.gold_treasury.ToString());
			ServerHandler.QueuePacketWithCallback(p, new EventHandler(CreateEventWin_goto_shrooms_treasury));
		} else {
		 	CreateEventWin_goto_shrooms_treasury(null, null);
		}
	}
	
	void CreateEventWnd_ShowNews_ItemExpired(GameEvent ev) {
		Dlg.ShowDialogWindowNGUI(new WrapWndParams(){sound=EDialogSound.ui_pop_up, IconName = "ib_notice", Caption = Locale.GetText(1483)});
	}

	/// <summary>
	/// The mansion data is re-requested without waiting for a reply. Only gold and shrooms
	/// treasuries get a news dialog; any other expiring building just triggers the refresh. A
	/// missing userbuilding gives an empty name.
	/// </summary>
	void CreateEventWnd_ShowNews_BuildingExpire(GameEvent ev) {
		Packet p = new MansionPacket();
		ServerHandler.QueuePacket(p);
		
		Dictionary<string,string> args = new Dictionary<string,string>();
		string building = string.Empty;
		if (ev.Data.ContainsKey("userbuilding")) {
			building = (string)ev.Data["userbuilding"];
		}
		args.Add("userbuilding", GetLocalizedBuildingName(building));
		
		if (building == EBuildings.gold_treasury.ToString()) {
			Dlg.ShowDialogWindowNGUI(148, args, new ButtonResultHandler(goto_proper_screen_after_treasure_quiz_answer));
		}
		if (building == EBuildings.shrooms_treasury.ToString()) {
			Dlg.ShowDialogWindowNGUI(149, args, new ButtonResultHandler(goto_proper_screen_after_diamond_quiz_answer));
		}
	}
	
	void CreateEventWnd_ShowNews_ArenaWindow(GameEvent ev) {
		GetHudHandler().RemoveNotification(ENotificationType.arena);
		if (UseDebugLog) {
			Debug.LogWarning(" ########   ShowNewsArenaWindow");
		}
		
		// Falls back to the literal "name". When both keys exist, user_name wins because it is
		// read last.
		string uname = "name";
		if (ev.Data.ContainsKey("name")) {
			uname = (string)ev.Data["name"];
		}
		if (ev.Data.ContainsKey("user_name")) {
			uname = (string)ev.Data["user_name"];
		}
		
		Dictionary<string,string> args = new Dictionary<string,string>();
		args.Add("name", uname);
		Dlg.ShowDialogWindowNGUI(123, args, null);
	}
	
	/// <summary>
	/// Callback run by the WaitWhileSpecificScreen coroutine; the event comes back from
	/// wd.m_Params. The window is skipped when the event's fight_log_id equals
	/// QuestBattleFieldHandler.activeCount.
	/// </summary>
	void CreateEventWnd_ShowQuestWindow(UnityEngine.Object assigned, WrapAssignDelegate wd) {
		GameEvent ev = (GameEvent)wd.m_Params;
		GetHudHandler().RemoveNotification(ENotificationType.quest);
		if(ev.Data.ContainsKey("fight_log_id") && QuestBattleFieldHandler.activeCount == (int)ev.Data["fight_log_id"])
			return;
        if (UseDebugLog) {
			Debug.Log(" + QuestHandle + ");
		}
		if (GetCurrentScreen() == EScreenID.quest) {
			if (UseDebugLog) {
				Debug.Log(" + QuestHandle + 2");
			}
			// On the quest screen, it switches straight to the quest battlefield with the event
			// data.
			AssignScreen(EScreenID.battlefield_quest, null, ev.Data);
		} else {
			if (UseDebugLog) {
				Debug.Log(" + QuestHandle + 3");
			}
			if (GetCurrentScreen() == EScreenID.battlefield_quest) {
				if (UseDebugLog) {
					Debug.Log(" + QuestHandle + 4");
				}
				// Already on the quest battlefield, it reassigns that screen with the new data and
				// the two extra flags set to true.
				AssignScreen(EScreenID.battlefield_quest, null, ev.Data, true, true);
			} else {
				// On any other screen the data is parked in PendingQuestData until the player
				// answers. The tutorial dialog has no handler; otherwise a Yes in dialog 115 opens
				// the battlefield through OnQuestSucceedClicked.
				PendingQuestData = ev.Data;
				Dictionary<string,string> dict = new Dictionary<string, string>();
				if (PendingQuestData.ContainsKey("quest_name")) {
					dict.Add("questname", PendingQuestData["quest_name"].ToString());
				}
				if (GetCharacter().InTutorial) {
					Dlg.ShowDialogWindowNGUI(213, dict, null);
				} else {
					Dlg.ShowDialogWindowNGUI(115, dict, new ButtonResultHandler ( OnQuestSucceedClicked ));
				}
			}
		}
	}
	
	/// <summary>
	/// The event is carried as the wrapper's params and started as a named coroutine.
	/// CreateEventWnd_ShowQuestWindow receives it back from wd.m_Params.
	/// </summary>
	void CreateEventWnd_WaitWhileSpecificScreen_ShowNews_QuestWindow(GameEvent ev) {
		WrapAssignDelegate wd = new WrapAssignDelegate(new AssignDelegate(CreateEventWnd_ShowQuestWindow), ev);
		StartCoroutineByName("WaitWhileSpecificScreen", wd);
	}
	
	/// <summary>
	/// Relies on PendingQuestData having been stored by CreateEventWnd_ShowQuestWindow.
	/// </summary>
	void CreateEventWnd_ShowScreen(object sender, EventArgs e) {
		AssignScreen(EScreenID.battlefield_quest, new ScreenState(), PendingQuestData);
	}
	
	bool OnQuestSucceedClicked(object sender, EButton btn) {
		if (btn == EButton.Yes) {
			// If Close returns true, the battlefield is assigned immediately. Otherwise it opens
			// later through the close callback.
			if (GetCurrentScreenBase().Close(new EventHandler(CreateEventWnd_ShowScreen), false)) {
				CreateEventWnd_ShowScreen(null, null);
			}
		} else {
			ScreenBase cscreen = GetCurrentScreenBase();
			// On any answer other than Yes, only a merchant screen is closed.
			if (cscreen.ScreenID == EScreenID.merchant) {
				cscreen.Close(new EventHandler(CloseScreen), false);
			}
		}
		return true;
	}
	
	/// <summary>
	/// No-op close callback used by OnQuestSucceedClicked.
	/// </summary>
	void CloseScreen(object sender, EventArgs e) {
	
	}
	
	internal void GoToLastScreen(EScreenID id) {
		// LastScreen comes from PlayerPrefs, with 25 as the default screen value. The id argument
		// is not read.
		int ls = PlayerPrefs.GetInt("LastScreen", 25);
		LastScreen = (EScreenID)ls;
		Packet p = new PlayerItemsPacket();
		// Starts a request chain: player items, then mansion data (CheckFriendRequests), then
		// gifts (BonusTimeLoaded), then the final setup (GiftsLastLoaded).
		ServerHandler.QueuePacketWithCallback(p, new EventHandler(CheckFriendRequests));
	}
	
	void CheckFriendRequests(object sender, EventArgs e) {
		ServerHandler.QueuePacketWithCallback((Packet)new MansionPacket(), new EventHandler(BonusTimeLoaded));
	}
	
	void BonusTimeLoaded(object sender, EventArgs e) {
		// GiftsLoaded must be set before the gifts request, because CreateEventWnd_ShowIncomeGift
		// forwards it to UpdateGiftItems.
		GiftsLoaded = new EventHandler(GiftsLastLoaded);
		ServerHandler.QueuePacketWithCallback(new GiftsPacket(true, new string[]{GetCharacter().m_UserID}), new EventHandler(World.CreateEventWnd_ShowIncomeGift));
	}
	
	void GiftsLastLoaded(object sender, EventArgs e) {
		// Clearing GiftsLoaded keeps later gift refreshes, such as those from GIFT events, from
		// repeating the notification setup.
		GiftsLoaded = null;

		HandleNotificationSetup(null, null);
		IsDebugOverlayOn = true;
	}
	
	/// <summary>
	/// Callback that has the character load its tower costs.
	/// </summary>
	void OnTowerCostsRequested(object sender, EventArgs e) {
		Character.LoadTowerCosts();
	}
	
	void OnEmptyResponse(object sender, EventArgs e) {
	}
}
