/*
 * Builds the rows of an info board (events, news, friends and rating lines) from server data
 * shaped as string-keyed dictionaries. Each row is a clone of a template Transform placed under a
 * UITableChat, and its handler component gets the text, icon and click parameters. The friend
 * builders fill the shared myFriends map, and FillEvent reads that map to name the friend in
 * friend events, so friends should be filled before friend events. Event, news and friend rows
 * record a prefixed, zero-padded id in the caller's list ("e", "fe", "n", "f") so that repeated
 * calls skip rows already built. Rating rows keep no such list.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class InfoBoardTools
{
    /// <summary>
    /// Maps a friend's numeric user id to the display name. FillFriends replaces it with a new
    /// dictionary and FillFriend adds to it. FillEvent reads it to fill the &amp;friend
    /// placeholder.
    /// </summary>
    public static Dictionary<int, string> myFriends = new Dictionary<int, string>();
    /// <summary>
    /// FillEvents sets this back to true before each batch. FillEvent sets it to false when a
    /// friend event names nobody found in myFriends. A direct call to FillEvent never resets it.
    /// </summary>
    public static bool canReturn = true;
    
	/// <summary>
	/// Each list element must be a dictionary holding an "event" dictionary whose "kind" is a boxed
	/// int. The loop stops at the first event that FillEvent rejects, and rows already built stay
	/// in place. With a null form it returns true before canReturn is reset.
	/// </summary>
	public static bool FillEvents(ArrayList list, Transform form, UITableChat table, Vector3 startPos, string functionName, bool isFriends,
        ref List<string> lstOj)
    {
        if (form == null)
            return true;
        canReturn = true;
		foreach (Dictionary<string, object> infoHash in list)
		{
			Dictionary<string, object> en = (Dictionary<string, object>)infoHash["event"];
			EKind m_kind = (EKind)(int)en["kind"];
			Dictionary<string, object> evnt = en;
			// A false result only comes from a friend event with an unknown friend, so the return
			// tells the caller that the friend list is missing names.
			if (!FillEvent(m_kind, evnt, form, table, startPos, functionName, isFriends, ref lstOj))
			    return false;
		}
        return true;
    }
    
    /// <summary>
    /// Builds one event row. Text destined for the short label with an action button goes into
    /// _str, and text destined for the long plain label goes into _plSt. Only one of the two labels
    /// survives on the clone. It returns false only when isFriends is set and no friend name
    /// resolves. Every other exit, including a skipped duplicate, returns true.
    /// </summary>
    public static bool FillEvent(EKind m_kind, Dictionary<string, object> e, Transform form, UITableChat table, Vector3 startPos, string functionName, bool isFriends, ref List<string> lstOj)
	{
		if (form == null)
		    return true;

		// The id is zero-padded to ten digits and prefixed by the list it belongs to. For example,
		// id 42 gives "e0000000042", or "fe0000000042" for friends, so the same event can appear
		// once in each list.
		string Id = e["id"].ToString();
	    string id_generated = (isFriends ? "fe" : "e") + Id.PadLeft(10, '0');
		if (lstOj.Contains(id_generated))
			return true;

		// This is the default icon for the kind. Only the gift-pack and discount branches of
		// ITEM_EXPIRED replace it.
		string ph = TextureManager.GetTexture(m_kind);
		string _str = string.Empty;
	    string _plSt = string.Empty;
	    // A locID of 0 means the row gets no label button, because the button's parent is
	    // destroyed further down.
	    int locID = 0;
	    int LocationID = 0;
	    bool onlyPlayerPhoto = false;
    	
	    string methodName = string.Empty;
        string strParam2 = string.Empty;
	    // intParam, methodName, strParam2 and LocationID are passed unchanged to the handler as
	    // the click parameters.
	    int intParam = -1;
    	
		// This is empty when "created_at" is missing or is not an int.
		string _dt = GetDate(e);
        switch(m_kind)
        {
            case EKind.FIGHT_USER_WON:
                // A true "used_boost" switches to a separate boosted text. The value must be a
                // boxed bool, or the cast throws.
                if (e.ContainsKey("used_boost") && (bool)e["used_boost"])
                {
                    _str = Locale.GetText(isFriends ? 1502 : 1482).Replace("&reward", GetReward(m_kind, e)).Replace("&name", GetName(m_kind, e));
                }
                else
                {
                    _str = GetModifiEvt(m_kind, e, isFriends).Replace("&reward", GetReward(m_kind, e)).Replace("&name", GetName(m_kind, e));
                }
                // Friend and own fights use different button texts and actions. Own fights open
                // the arena log by fight_log_id, and friend fights open a fight by opponent_id.
                locID = isFriends ? 616 : 1024;
                methodName = isFriends ? "fight" : "arena";
                // The chosen key must be present and hold an int, or the lookup or cast throws.
                intParam = isFriends ? (int)e["opponent_id"] : (int)e["fight_log_id"];
                // The two-argument overload returns the bare name without colour markup, for use
                // as a click parameter.
                strParam2 = GetModifiEvt(m_kind, e);
                break;
            case EKind.FIGHT_USER_LOOSE:
                if (e.ContainsKey("used_boost") && (bool)e["used_boost"])
                {
                    _str = Locale.GetText(isFriends ? 1500 : 1479).Replace("&reward", GetReward(m_kind, e)).Replace("&name", GetName(m_kind, e));
                }
                else
                {
                    _str = GetModifiEvt(m_kind, e, isFriends).Replace("&reward", GetReward(m_kind, e)).Replace("&name", GetName(m_kind, e));
                }
                locID = isFriends ? 1025 : 1024;
                methodName = isFriends ? "fight" : "arena";
                intParam = isFriends ? (int)e["opponent_id"] : (int)e["fight_log_id"];
                strParam2 = GetModifiEvt(m_kind, e);
                break;
            case EKind.FIGHT_OPPONENT_WON:
                if (e.ContainsKey("used_boost") && (bool)e["used_boost"])
                {
                    _str = Locale.GetText(isFriends ? 1501 : 1480).Replace("&reward", GetReward(m_kind, e)).Replace("&name", GetName(m_kind, e));
                }
                else
                {
                    _str = GetModifiEvt(m_kind, e, isFriends).Replace("&reward", GetReward(m_kind, e)).Replace("&name", GetName(m_kind, e));
                }
                locID = isFriends ? 616 : 1024;
                methodName = isFriends ? "fight" : "arena";
                intParam = isFriends ? (int)e["opponent_id"] : (int)e["fight_log_id"];            
                strParam2 = GetModifiEvt(m_kind, e);
                break;
            case EKind.FIGHT_OPPONENT_LOOSE:
                if (e.ContainsKey("used_boost") && (bool)e["used_boost"])
                {
                    _str = Locale.GetText(isFriends ? 1503 : 1481).Replace("&reward", GetReward(m_kind, e)).Replace("&name", GetName(m_kind, e));
                }
                else
                {
                    _str = GetModifiEvt(m_kind, e, isFriends).Replace("&reward", GetReward(m_kind, e)).Replace("&name", GetName(m_kind, e));
                }
                locID = isFriends ? 1025 : 1024;
                methodName = isFriends ? "fight" : "arena";
                intParam = isFriends ? (int)e["opponent_id"] : (int)e["fight_log_id"];
                strParam2 = GetModifiEvt(m_kind, e);
                break;
            // Draw kinds carry no reward, so only &name is filled.
            case EKind.FIGHT_USER_DRAW:
                _str = GetModifiEvt(m_kind, e, isFriends).Replace("&name", GetName(m_kind, e));
                locID = 1024;
                methodName = "arena";
                intParam = (int)e["fight_log_id"];
                break;
            case EKind.FIGHT_ZOMBIE_USER_WON:
                _str = GetModifiEvt(m_kind, e, isFriends).Replace("&reward", GetReward(m_kind, e)).Replace("&name", GetName(m_kind, e));
                // Token items are appended only when the value is an ArrayList. Each element's
                // "user_item" becomes an Item, and its icon markup is appended to the text.
                if (e.ContainsKey("token_items"))
                {
                    if (e["token_items"].GetType() == typeof(ArrayList))
                    {
                        ArrayList arrt = (ArrayList)e["token_items"];
                        for (int i=0;i<arrt.Count;i++)
                        {
                            ItemCategory errorLY = ItemCategory.count;
                            Dictionary<string, object> dcs = (Dictionary<string, object>)arrt[i];
                            Item aIt = Item.CreateFromDataOut((Dictionary<string, object>)(dcs["user_item"]), out errorLY, ECategory.invalid);
                            _str += GetModifiEvt(aIt);
                        }
                    }
                }
                locID = 1024;
                methodName = "arena";
                intParam = (int)e["fight_log_id"];
                break;
            case EKind.FIGHT_ZOMBIE_USER_LOOSE:
                _str = GetModifiEvt(m_kind, e, isFriends).Replace("&reward", GetReward(m_kind, e)).Replace("&name", GetName(m_kind, e));
                locID = 1024;
                methodName = "arena";
                intParam = (int)e["fight_log_id"];
                break;
            case EKind.FIGHT_ZOMBIE_DRAW:
                _str = GetModifiEvt(m_kind, e, isFriends).Replace("&name", GetName(m_kind, e));
                locID = 1024;
                methodName = "arena";
                intParam = (int)e["fight_log_id"];
                break;
            case EKind.FIGHT_OPPONENT_DRAW:
                _str = GetModifiEvt(m_kind, e, isFriends).Replace("&name", GetName(m_kind, e));
                locID = 1024;
                methodName = "arena";
                intParam = (int)e["fight_log_id"];
                break;
            // Avoid-battle, cave, guard, level and similar kinds go into _plSt, so they leave
            // locID at 0 and get no action button.
            case EKind.FIGHT_OPPONENT_AVOID_BATTLE:
                _plSt = GetModifiEvt(m_kind, e, isFriends).Replace("&name", GetName(m_kind, e));
                break;
            case EKind.FIGHT_USER_AVOID_BATTLE:
                _plSt = GetModifiEvt(m_kind, e, isFriends).Replace("&name", GetName(m_kind, e));                
                break;
            case EKind.SHROOMS_CAVE_SUCCESS:
                _plSt = GetModifiEvt(m_kind, e, isFriends);
                break;
            case EKind.SHROOMS_CAVE_FAIL:
                _plSt = GetModifiEvt(m_kind, e, isFriends);
                break;
            case EKind.QUEST_SUCCESS:
                _str = GetModifiEvt(m_kind, e, isFriends).Replace("&reward", GetReward(m_kind, e)).Replace("&name", GetName(m_kind, e));
                if (e.ContainsKey("token_items"))
                {
                    if (e["token_items"].GetType() == typeof(ArrayList))
                    {
                        ArrayList arrt = (ArrayList)e["token_items"];
                        for (int i = 0; i < arrt.Count; i++)
                        {
                            ItemCategory errorLY = ItemCategory.count;
                            Dictionary<string, object> dcs = (Dictionary<string, object>)arrt[i];
                            Item aIt = Item.CreateFromDataOut((Dictionary<string, object>)(dcs["user_item"]), out errorLY, ECategory.invalid);
                            _str += GetModifiEvt(aIt);
                        }
                    }
                }
                locID = 1024;
                methodName = "quest";
                // "location" and "fight_log_id" are both required here, and the casts throw if
                // either is absent or is not an int.
                LocationID = (int)e["location"];
                intParam = (int)e["fight_log_id"];
                // strParam2 carries the reward text, including its colour and icon markup.
                strParam2 = GetReward(m_kind, e);
                break;
            case EKind.QUEST_FAIL:
                _str = GetModifiEvt(m_kind, e, isFriends).Replace("&name", GetName(m_kind, e));
                locID = 1024;
                methodName = "quest";
                LocationID = (int)e["location"];
                intParam = (int)e["fight_log_id"];
                break;
            case EKind.GUARD_FINISHED:
                _plSt = GetModifiEvt(m_kind, e, isFriends);
			    // Without "time" the &hours placeholder stays in the text as is.
			    if (e.ContainsKey("time"))
                {
                   _plSt = _plSt.Replace("&hours", "[feb7b5]" + e["time"].ToString() + "[-]");
                }
				
                _plSt = _plSt.Replace("&reward", "[feb7b5]" + GetReward(m_kind, e) + "[-]");
                break;
            // A gift with a sender id becomes a short-label row that keeps the info button and
            // opens the sender's profile. Because locID stays 0, its label button is still
            // destroyed. Without a sender id it becomes a plain long-label row.
            case EKind.GIFT:
                string bst = string.Empty;
                bst = GetModifiEvt(m_kind, e, isFriends);
                if (e.ContainsKey("from"))
                {
                    bst = bst.Replace("&name", "[FEA388]" + e["from"].ToString() + "[-]");
                }
                if (e.ContainsKey("from_id"))
                {
                    _str = bst;
                    intParam = (int)e["from_id"];
                    methodName = "profile";
                    onlyPlayerPhoto = true;
                }
                else
                {
                    _plSt = bst;
                }
                break;
            case EKind.LEVEL_UP:
                _plSt = GetModifiEvt(m_kind, e, isFriends);
                // &value is replaced only when "level" is present. A missing "money4" then shows
                // as a plain "0" without a colour tag.
                if (e.ContainsKey("level"))
                {
                    _plSt = _plSt.Replace("&level", "[feb7b5]" + e["level"].ToString() + "[-]");
                    if (e.ContainsKey("money4"))
                        _plSt = _plSt.Replace("&value", "[feb7b5]" + ((int)e["money4"]).ToString() + "[-]");
                    else
                        _plSt = _plSt.Replace("&value", "0");
                }
                break;
            case EKind.MANSION_UPDATE_BLD:
                _plSt = GetModifiEvt(m_kind, e, isFriends);
                if (e.ContainsKey("level"))
                {
					_plSt = _plSt.Replace("&level", "[feb7b5]" + e["level"].ToString() + "[-]");
                }
                // An unrecognised building key gives an empty name inside the colour tags.
                if (e.ContainsKey("userbuilding"))
                {
					_plSt = _plSt.Replace("&building", "[feb7b5]" + ConvertBuildingStringIDToString(e["userbuilding"].ToString()) + "[-]");
                }
				break;
            case EKind.GAME_WELLCOME:
                _plSt = GetModifiEvt(m_kind, e, isFriends);
                break;
			case EKind.SHROOMS_BOUGHT:
                _plSt = GetModifiEvt(m_kind, e, isFriends);
                // "money3" is required. A positive bonus is appended, so 100 with a bonus of 20
                // shows "100+20", and a bonus of 0 or less adds nothing.
                string bg = ((int)e["money3"]).ToString();
                if (e.ContainsKey("money3_bonus"))
                {
                    int bonSho = (int)e["money3_bonus"];
                    if (bonSho > 0)
                        bg += "+" + bonSho.ToString();
                }
                _plSt = _plSt.Replace("&value", bg);
                break;
			// This kind takes its template directly instead of from GetModifiEvt. Without
			// "ern_money" the text stays empty and the row shows an empty long label.
			case EKind.TEMP_ERN_MONEY:
                if (e != null && e.ContainsKey("ern_money"))
                {
                    _plSt = Locale.GetText(1248);
                    _plSt = _plSt.Replace("&value", e["ern_money"].ToString());
                }
                break;
            // Only the two treasury buildings produce text, matched against the enum names. Any
            // other building leaves _plSt empty.
            case EKind.BUILDING_EXPIRE:
                string bldEx = string.Empty;
                if (e.ContainsKey("userbuilding"))
                    bldEx = (string)e["userbuilding"];
                if (bldEx == EBuildings.gold_treasury.ToString())
                    _plSt = Locale.GetText(1249);
                if (bldEx == EBuildings.shrooms_treasury.ToString())
                    _plSt = Locale.GetText(1250);                    
                break;
            case EKind.GLOBAL_WON_MONEY2_JACKPOT:
                _plSt = GetModifiEvt(m_kind, e, isFriends);
                if (e != null && e.ContainsKey("username"))
                    _plSt = _plSt.Replace("&username", "[FEA388]" + e["username"].ToString() + "[-]");
                break;
            case EKind.GLOBAL_WON_MONEY1_JACKPOT:
                _plSt = GetModifiEvt(m_kind, e, isFriends);
                if (e != null && e.ContainsKey("username"))
                    _plSt = _plSt.Replace("&username", "[FEA388]" + e["username"].ToString() + "[-]");
                break;
            case EKind.FRIENDSHIP_CONFIRMED:
                _plSt = GetModifiEvt(m_kind, e, isFriends);
                if (e != null && e.ContainsKey("user_name"))
                    _plSt = _plSt.Replace("&name", "[FEA388]" + e["user_name"].ToString() + "[-]");
                break;
            case EKind.FRIENDSHIP_CANCELED:
                _plSt = GetModifiEvt(m_kind, e, isFriends);
                if (e != null && e.ContainsKey("user_name"))
                    _plSt = _plSt.Replace("&name", "[FEA388]" + e["user_name"].ToString() + "[-]");
                break;
            case EKind.FRIENDSHIP_REQUEST:
                _plSt = GetModifiEvt(m_kind, e, isFriends);
                if (e != null && e.ContainsKey("user_name"))
                    _plSt = _plSt.Replace("&name", "[fea388]" + e["user_name"].ToString() + "[-]");
                break;
            case EKind.ITEM_EXPIRED:
                _plSt = GetModifiEvt(m_kind, e, isFriends);
                if (e != null && e.ContainsKey("key"))
                {
                    // Gift-pack and discount keys use their own templates and icons, and the break
                    // inside the if leaves the whole case. Their "title" must be a boxed int.
                    if (e["key"].ToString().StartsWith("g_")) // gift pack
                    {
                        _plSt = Locale.GetText(1903);
                        string giftName = Locale.GetText((int)e["title"]);
                        _plSt = _plSt.Replace("&gift", "[FEA388]" + giftName + "[-]");
                        ph = "inf_gift_time";
                        break;
                    }
                    else if (e["key"].ToString().StartsWith("d_")) // discount
                    {
                        _plSt = Locale.GetText(1931);
                        string discountName = Locale.GetText((int)e["title"]);
                        _plSt = _plSt.Replace("&name", "[FEA388]" + discountName + "[-]");
                        ph = "inf_discount_time";
                        break;
                    }
                    // For other items, "title" is parsed leniently, and a failed parse gives key
                    // 0. When the lookup yields an empty string, the name falls back to the fixed
                    // key table in GetPotionName.
                    string potionName = string.Empty;
                    if (e.ContainsKey("title"))
                    {
                        int locKey = 0;
                        int.TryParse(e["title"].ToString(), out locKey);
                        potionName = Locale.GetText(locKey);
                    }
                    if (potionName == string.Empty)
                    {
                        potionName = GetPotionName(e["key"].ToString());
                    }
                    _plSt = _plSt.Replace("&potion", "[FEA388]" + potionName + "[-]");
                }
                break;
            case EKind.DISCOUNT_EXPIRED:
                _plSt = GetModifiEvt(m_kind, e, isFriends);
                if (e != null && e.ContainsKey("title"))
                {
                    string dissName = Locale.GetText((int)e["title"]);
                    _plSt = _plSt.Replace("&name", "[FEA388]" + dissName + "[-]");
                }
                break;
            case EKind.DISCOUNT_USED:
                _plSt = GetModifiEvt(m_kind, e, isFriends);
                if (e != null && e.ContainsKey("title"))
                {
                    string disusName = Locale.GetText((int)e["title"]);
                    _plSt = _plSt.Replace("&name", "[FEA388]" + disusName + "[-]");
                }
                break;
            case EKind.DISCOUNT_USED_EXPIRED:
                _plSt = GetModifiEvt(m_kind, e, isFriends);
                if (e != null && e.ContainsKey("title"))
                {
                    string disukName = Locale.GetText((int)e["title"]);
                    _plSt = _plSt.Replace("&name", "[FEA388]" + disukName + "[-]");
                }
                break;
            case EKind.YOU_INVITE:
                _plSt = GetModifiEvt(m_kind, e, isFriends);
                if (e != null && e.ContainsKey("user_name"))
                {
                    _plSt = _plSt.Replace("&name", "[FEA388]" + e["user_name"].ToString() + "[-]");
                }
                break;
            case EKind.YOU_HAVE_BEEN_INVITED:
                _plSt = GetModifiEvt(m_kind, e, isFriends);
                if (e != null && e.ContainsKey("user_name"))
                {
                    _plSt = _plSt.Replace("&name", "[FEA388]" + e["user_name"].ToString() + "[-]");
                }
                break;
            case EKind.REFERRAL_GAIN_MIN_LEVEL_BONUS:
                _plSt = GetModifiEvt(m_kind, e, isFriends);
                if (e != null && e.ContainsKey("referal_name"))
                {
                    _plSt = _plSt.Replace("&name", "[FEA388]" + e["referal_name"].ToString() + "[-]");
                }

                // &money3 is filled with the raw value and no colour tag.
                if (e != null && e.ContainsKey("money3"))
                {
					_plSt = _plSt.Replace("&money3", e["money3"].ToString());
                }

                break;
            case EKind.GIFT_FROM_ADMIN:
                _plSt = GetModifiEvt(m_kind, e, isFriends);
                break;
            case EKind.MARKET_ITEM:
                _plSt = GetModifiEvt(m_kind, e, isFriends);
                if (e != null && e.ContainsKey("key"))
                {
                    string itemName = GetPotionName(e["key"].ToString());
                    _plSt = _plSt.Replace("&potion", "[FEA388]" + itemName + "[-]");
                }
                break;
            case EKind.MARKET_ITEM_RETURNED:
                _plSt = GetModifiEvt(m_kind, e, isFriends);
                if (e != null && e.ContainsKey("key"))
                {
                    string itemName = GetPotionName(e["key"].ToString());
                    _plSt = _plSt.Replace("&potion", "[FEA388]" + itemName + "[-]");
                }
                break;
            case EKind.DRAGON_LOSE:
                _plSt = GetModifiEvt(m_kind, e, isFriends);
                if (e != null)
                {
                    // A missing "total_users" shows as 0 rather than leaving the placeholder.
                    int total = 0;
                    if (e.ContainsKey("total_users"))
                    {
                        total = (int)e["total_users"];
                    }
                    _plSt = _plSt.Replace("&value", "[FEA388]" + total + "[-]");
                }
                break;
            case EKind.DRAGON_WIN:
                _str = GetModifiEvt(m_kind, e, isFriends);
                if (e != null)
                {
                    if (e.ContainsKey("total_users"))
                    {
                        int total = (int)e["total_users"];
                        _str = _str.Replace("&value", "[FEA388]" + total + "[-]");
                    }
                    if (e.ContainsKey("total_money"))
                    {
                        int totalMoney = (int)e["total_money"];
                        _str = _str.Replace("&count", "[e9b93d]" + totalMoney + "[-]");
                    }
                    // This builds the gold and mushroom amounts, with mushrooms prefixed by " + ",
                    // and appends them through a second template's &value. When neither key is
                    // present nothing is appended.
                    string cnt = string.Empty;
                    if (e.ContainsKey("money"))
                        cnt += "[e9b93d]" + e["money"].ToString() + "[-] [i:i_gold]";
                    if (e.ContainsKey("money2"))
                        cnt += " + [bb44bb]" + e["money2"].ToString() + "[-] [i:i_shroo]";
                    if (cnt != string.Empty)
                        _str += Locale.GetText(2093).Replace("&value", cnt);
                    // Only a dragon id gives the win row a button. Without one, locID stays 0 and
                    // the button is destroyed.
                    if (e.ContainsKey("dragon_id"))
                    {
                        locID = 1089;
                        methodName = "dragon_rating";
                        intParam = (int)e["dragon_id"];
                    }
                }
                break;
        }

        // The friend name is looked up by "opponent_id" first and then by "user_id", and a hit on
        // "user_id" overrides the first. When neither key names a known friend, no row is created
        // and the id is not recorded, so a later call with a filled myFriends map can still build
        // the row.
        if (isFriends)
        {
            string frNme = string.Empty;
            if (e.ContainsKey("opponent_id"))
            {
                if (myFriends.ContainsKey((int)e["opponent_id"]))
                    frNme = myFriends[(int)e["opponent_id"]];
            }
            if (e.ContainsKey("user_id"))
            {
                if (myFriends.ContainsKey((int)e["user_id"]))
                    frNme = myFriends[(int)e["user_id"]];
            }
            if (frNme == string.Empty)
            {
                canReturn = false;
                return false;
            }
            _plSt = _plSt.Replace("&friend", "[FEA388]" + frNme + "[-]");
            _str = _str.Replace("&friend", "[FEA388]" + frNme + "[-]");
        }

        if (form == null)
            return true;
		// The clone copies the whole template, including the handler, both labels and both
		// buttons, and the code below removes the parts the event does not use.
		GameObject newEvent = (GameObject)UnityEngine.Object.Instantiate(form.gameObject);
		if (newEvent == null)
		    return true;

		// Rows share the table as parent, a unit scale and the caller's start position. The name
		// is the padded id without the "e" or "fe" prefix.
		newEvent.transform.parent = table.transform;
		newEvent.transform.localScale = Vector3.one;
		newEvent.transform.localPosition = startPos;
		newEvent.name = Id.PadLeft(10, '0');

        InfoboardEventHandler ih = newEvent.GetComponent<InfoboardEventHandler>();
		// Without a handler the clone stays in the table unfilled, and its id is not recorded.
		if (ih == null)
		    return true;

		ih.icon.spriteName = ph;

        // The label button's parent is removed when there is no action. Otherwise the first
        // UIButtonMessage found in the row is pointed at the caller's handler function.
        if (locID == 0)
            GameObject.Destroy(ih.labelButton.transform.parent.gameObject);
        else
            newEvent.GetComponentInChildren<UIButtonMessage>().functionName = functionName;
        // Only a gift with a sender id keeps the info button.
        if (!onlyPlayerPhoto)
            GameObject.Destroy(ih.infoButton.gameObject);
        else
		    ih.infoButton.GetComponentInChildren<UIButtonMessage>().functionName = functionName;

        ih.labelButton.LocaleID = locID;
        ih.strParam = methodName;
        ih.intParam = intParam;
        ih.strParam2 = strParam2;
        ih.LocationID = LocationID;
		ih.dateLabel.text = _dt;
	    ih.isFriends = isFriends;

	    // When _str is empty the long label is used and the short one destroyed, and the reverse
	    // otherwise. The surviving label reports recalculation to "OnLabelCalc" on the row's
	    // transform.
	    if (_str == string.Empty)
	    {
		    ih.longLabel.text = _plSt;
		    ih.longLabel.eventReciever = ih.transform;
		    ih.longLabel.functionNameOnRecalc = "OnLabelCalc";
		    GameObject.Destroy(ih.shortLabel.gameObject);
	    } else {
		    ih.shortLabel.text = _str;
		    ih.shortLabel.eventReciever = ih.transform;
		    ih.shortLabel.functionNameOnRecalc = "OnLabelCalc";
		    GameObject.Destroy(ih.longLabel.gameObject);
	    }

	    // The id is recorded only after the row has been fully built, so rejected or failed events
	    // are retried on the next call.
	    lstOj.Add(id_generated);

		// Rows added while the table is hidden are deactivated with it, using Unity's legacy
		// recursive activation call.
		if (!table.gameObject.active)
		    newEvent.SetActiveRecursively(false);

		return true;
	}

	/// <summary>
	/// Returns icon markup, with a leading space, for an item won as a token. Known ingredient and
	/// discount keys map to fixed sprites. Any other key is used only if the icon atlas has a
	/// sprite named "i_" plus the key; for example, key "x_5" needs "i_x_5". Any exception leaves
	/// the result as built so far, usually empty.
	/// </summary>
	static string GetModifiEvt(Item it)
    {
        string s = string.Empty;
        try
        {
            switch (it.Key)
            {
                case "i_001":
                    s += " [i:alch_sl_fang]";
                    break;
                case "i_002":
                    s += " [i:alch_sl_bat]";
                    break;
                case "i_003":
                    s += " [i:alch_sl_tooth]";
                    break;
                case "i_004":
                    s += " [i:alch_sl_cola]";
                    break;
                case "i_005":
                    s += " [i:alch_sl_hair]";
                    break;
                case "i_006":
                    s += " [i:alch_sl_glasses]";
                    break;
                case "i_007":
                    s += " [i:alch_sl_tail]";
                    break;
                case "i_008":
                    s += " [i:alch_sl_horn]";
                    break;
                case "d_001":
                    s += " [i:i_d_001]";
                    break;
                case "d_002":
                    s += " [i:i_d_002]";
                    break;
                case "d_003":
                    s += " [i:i_d_003]";
                    break;
                case "d_004":
                    s += " [i:i_d_004]";
                    break;
            }
            
            if (s == string.Empty)
            {
                if (World.IconAtlas.GetListOfSprites().Contains("i_" + it.Key))
                    s += " [i:i_" + it.Key + "]";
            }                
        }
        catch (System.Exception)
        {}
        return s;
    }

	/// <summary>
	/// Maps ingredient and essence keys to "t:" sprite markup, which differs from the "i:" markup
	/// used in event text. An unknown key gives an empty string.
	/// </summary>
	public static string GetIngredientsIcoByKey(string key)
	{
		string iyu = string.Empty;
		switch (key)
		{
			case "i_001":
				iyu = "[t:alch_sl_fang]";
				break;
			case "i_002":
				iyu = "[t:alch_sl_bat]";
				break;
			case "i_003":
				iyu = "[t:alch_sl_tooth]";
				break;
			case "i_004":
				iyu = "[t:alch_sl_cola]";
				break;
			case "i_005":
				iyu = "[t:alch_sl_hair]";
				break;
			case "i_006":
				iyu = "[t:alch_sl_glasses]";
				break;
			case "i_007":
				iyu = "[t:alch_sl_tail]";
				break;
			case "i_008":
				iyu = "[t:alch_sl_horn]";
				break;
			case "e_001":
				iyu = "[t:i_essence]";
				break;
		}
	    return iyu;
	}

	/// <summary>
	/// Returns the base text template for an event kind, before FillEvent fills its placeholders.
	/// Some kinds use a separate friend template. Kinds not listed here, such as TEMP_ERN_MONEY and
	/// BUILDING_EXPIRE, return an empty string, and FillEvent sets their text itself.
	/// </summary>
	static string GetModifiEvt(EKind m_kind, Dictionary<string, object> e, bool isFriends)
    {
        string s = string.Empty;
        switch (m_kind)
        {
            case EKind.FIGHT_USER_WON:
                s = Locale.GetText(isFriends ? 1347 : 1013);
                break;
            case EKind.FIGHT_USER_LOOSE:
                s = Locale.GetText(isFriends ? 1348 : 1014);
                break;
            case EKind.FIGHT_OPPONENT_WON:
                s = Locale.GetText(isFriends ? 1347 : 1015);
                break;
            case EKind.FIGHT_OPPONENT_LOOSE:
                s = Locale.GetText(isFriends ? 1348 : 1016);
                break;
            case EKind.FIGHT_USER_DRAW:
                s = Locale.GetText(1090);
                break;
            case EKind.FIGHT_ZOMBIE_USER_WON:
                s = Locale.GetText(1013);
                break;
            case EKind.FIGHT_ZOMBIE_USER_LOOSE:
                s = Locale.GetText(1014);
                break;
            case EKind.FIGHT_ZOMBIE_DRAW:
                s = Locale.GetText(1090);
                break;
            case EKind.FIGHT_OPPONENT_DRAW:
                s = Locale.GetText(1091);
                break;
            case EKind.SHROOMS_CAVE_SUCCESS:
                s = Locale.GetText(1017);
                break;
            case EKind.SHROOMS_CAVE_FAIL:
                s = Locale.GetText(1018);
                break;
            case EKind.QUEST_SUCCESS:
                s = Locale.GetText(1019);
                break;
            case EKind.QUEST_FAIL:
                s = Locale.GetText(1020);
                break;
            case EKind.GUARD_FINISHED:
                s = Locale.GetText(1021);
                break;
            case EKind.GIFT:
                s = Locale.GetText(1022);
                break;
            case EKind.LEVEL_UP:
                s = Locale.GetText(isFriends ? 1350 : 1094);
                break;
            case EKind.FIGHT_USER_AVOID_BATTLE:
                s = Locale.GetText(1095);
                break;
            case EKind.FIGHT_OPPONENT_AVOID_BATTLE:
                s = Locale.GetText(1096);
                break;
            case EKind.MANSION_UPDATE_BLD:
                s = Locale.GetText(isFriends ? 1349 : 1097);                    
                break;
            case EKind.GAME_WELLCOME:
                s = Locale.GetText(1144);
                break;
            case EKind.SHROOMS_BOUGHT:
                s = Locale.GetText(725);
                break;
            case EKind.GLOBAL_WON_MONEY1_JACKPOT:
                s = Locale.GetText(1315);
                break;
            case EKind.GLOBAL_WON_MONEY2_JACKPOT:
                s = Locale.GetText(1315);
                break;
            case EKind.FRIENDSHIP_CONFIRMED:
                s = Locale.GetText(1335);
                break;
            case EKind.FRIENDSHIP_CANCELED:
                s = Locale.GetText(1337);
                break;
            case EKind.FRIENDSHIP_REQUEST:
                s = Locale.GetText(1333);
                break;
            case EKind.ITEM_EXPIRED:
                s = Locale.GetText(1483);
                break;
            case EKind.YOU_INVITE:
                s = Locale.GetText(1341);
                break;
            case EKind.YOU_HAVE_BEEN_INVITED:
                s = Locale.GetText(1511);
                break;
            case EKind.REFERRAL_GAIN_MIN_LEVEL_BONUS:
                s = Locale.GetText(1340);
                break;
            case EKind.BONUS_FOR_REFERRAL_REGISTRATION:
                s = Locale.GetText(1511);
                break;
            case EKind.GIFT_FROM_ADMIN:
                s = Locale.GetText(1724);
                break;
            case EKind.MARKET_ITEM:
                // The price comes from "money1" first and then from "money2", and each picks its
                // own template. With neither key, the third template is used and &value becomes
                // empty. For example, money1 = 50 selects the first template with &value "50".
                string price = string.Empty;
                if (e.ContainsKey("money1"))
                {
                    s = Locale.GetText(1886);
                    price = ((int)e["money1"]).ToString();
                }
                else if (e.ContainsKey("money2"))
                {
                    s = Locale.GetText(1887);
                    price = ((int)e["money2"]).ToString();
                }
                else
                {
                    s = Locale.GetText(1888);
                }

                string name = string.Empty;
                if (e.ContainsKey("buyer_name"))
                    name = (string)e["buyer_name"];

                string itemName = string.Empty;
                if (e.ContainsKey("item_title"))
                {
                    int itemKey = (int)e["item_title"];
                    itemName = Locale.GetText(itemKey);
                }

                // Missing buyer or item keys leave empty names inside the colour tags rather than
                // raw placeholders.
                s = s.Replace("&name", "[feb7b5]" + name + "[-]").Replace("&item", "[feb7b5]" + itemName + "[-]").Replace("&value", price);
                break;
            case EKind.MARKET_ITEM_RETURNED:
                s = Locale.GetText(1888);
                string itemName1 = string.Empty;
                if (e.ContainsKey("item_title"))
                {
                    int itemKey = (int)e["item_title"];
                    itemName1 = Locale.GetText(itemKey);
                }

                s = s.Replace("&item", "[feb7b5]" + itemName1 + "[-]");
                break;
            case EKind.DISCOUNT_EXPIRED:
                s = Locale.GetText(1932);
                break;
            case EKind.DISCOUNT_USED:
                s = Locale.GetText(1933);
                break;
            case EKind.DISCOUNT_USED_EXPIRED:
                s = Locale.GetText(1931);
                break;
            case EKind.DRAGON_LOSE:
                s = Locale.GetText(2046);
                break;
            case EKind.DRAGON_WIN:
                s = Locale.GetText(2047);
                break;
        }
        return s;
    }

    /// <summary>
    /// "created_at" must be a boxed int of Unix seconds; a negative value wraps when cast to uint.
    /// A missing key or a wrong type returns an empty string and logs only when debug logging is
    /// enabled. The result follows the pattern dd/MM/yyyy HH:mm.
    /// </summary>
    public static string GetDate(Dictionary<string, object> data)
    {
        uint u = 0;
        try
        {
            u = (uint)((int)data["created_at"]);
        }
        catch (System.Exception ex)
        {
            if (World.UseDebugLog)
                UnityEngine.Debug.LogError("ERROR : " + ex.Message);
            return string.Empty;
        }

        System.DateTime theTime = Utility.GetDateTimeFromUnixTime(u);
        return string.Format("{0:dd/MM/yyyy HH:mm}", theTime);
    }

    /// <summary>
    /// Prefers "name" over "user_name" and wraps the value in a colour tag. With neither key it
    /// returns an empty string, so &amp;name disappears from the text.
    /// </summary>
    static string GetName(EKind m_kind, Dictionary<string, object> e)
    {
        if (e.ContainsKey("name"))
        {
			return "[FEA388]" + (string)e["name"] + "[-]";
        }
        else if (e.ContainsKey("user_name"))
        {
			return "[FEA388]" + (string)e["user_name"] + "[-]";
        }
        return string.Empty;
    }


    /// <summary>
    /// This is the same lookup as GetName but without markup. FillEvent stores the result in
    /// strParam2 for fight rows.
    /// </summary>
    static string GetModifiEvt(EKind m_kind, Dictionary<string, object> e)
    {
        if (e.ContainsKey("name"))
        {
            return (string)e["name"];
        }
        else if (e.ContainsKey("user_name"))
        {
            return (string)e["user_name"];
        }
        return string.Empty;
    }

    /// <summary>
    /// Concatenates each reward amount as a coloured number followed by its icon and a space. A
    /// missing "money1" still adds an explicit zero-gold entry, while a present but zero or
    /// negative amount adds nothing. For example, money1 = 30 and experience = 5 give the gold
    /// entry followed by the experience entry. Every present value must be a boxed int.
    /// </summary>
    public static string GetReward(EKind m_kind, Dictionary<string, object> e)
    {
        string s = string.Empty;

        if (e.ContainsKey("money1"))
        {
			int cnt = (int)e["money1"];
            if (cnt > 0)
				s += "[e9b93d]" + cnt.ToString() + "[-] [i:i_gold] ";
        }
        else
        {
            s += "[e9b93d]0[-] [i:i_gold] ";
        }

        if (e.ContainsKey("money2"))
        {
			int cnt = (int)e["money2"];
            if (cnt > 0)
				s += "[dc66c2]" + cnt.ToString() + "[-] [i:i_shroo] ";
        }

        if (e.ContainsKey("experience"))
        {
            int cnt = (int)e["experience"];
            if (cnt > 0)
				s += "[feb7b5]" + cnt.ToString() + "[-] [i:i_exper] ";
        }

        if (e.ContainsKey("money4"))
        {
			int cnt = (int)e["money4"];
            if (cnt > 0)
				s += "[e9b93d]" + cnt.ToString() + "[-] [i:i_token] ";
        }

		if (e.ContainsKey("loose_money"))
        {
			int cnt = (int)e["loose_money"];
            if (cnt > 0)
				s += "[e9b93d]" + cnt.ToString() + "[-] [i:i_gold] ";
        }

        if (e.ContainsKey("loose_money2"))
        {
			int cnt = (int)e["loose_money2"];
            if (cnt > 0)
				s += "[dc66c2]" + cnt.ToString() + "[-] [i:i_shroo] ";
        }

        if (e.ContainsKey("loose_money4"))
        {
			int cnt = (int)e["loose_money4"];
            if (cnt > 0)
				s += "[e9b93d]" + cnt.ToString() + "[-] [i:i_token] ";
        }
        
        return s; 
    }

    /// <summary>
    /// Maps a building key to its localised name. An unknown key gives an empty string.
    /// </summary>
    static string ConvertBuildingStringIDToString(string str_key)
    {
        switch (str_key)
        {
            case "gold_treasury":
                return Locale.GetText(681);
            case "golden_mine":
                return Locale.GetText(660);
            case "landscape":
                return Locale.GetText(662);
            case "road":
                return Locale.GetText(658);
            case "shrooms_treasury":
                return Locale.GetText(682);
            case "stable":
                return Locale.GetText(661);
            case "tower":
                return Locale.GetText(659);
            case "wall":
                return Locale.GetText(657);
            case "cage":
                return Locale.GetText(653);
        }
        return string.Empty;
    }

	/// <summary>
	/// Maps fixed item keys to localised names. ITEM_EXPIRED uses it as a fallback, and the market
	/// kinds use it directly. An unknown key gives an empty string.
	/// </summary>
	static string GetPotionName(string key)
    {
        switch (key)
        {
            case "b_001":
                return Locale.GetText(30365);
            case "b_002":
                return Locale.GetText(30366);
            case "b_003":
                return Locale.GetText(30367);
            case "b_004":
                return Locale.GetText(30369);
            case "b_005":
                return Locale.GetText(30368);
            case "b_006":
                return Locale.GetText(30370);
            case "b_007":
                return Locale.GetText(30371);
            case "b_008":
                return Locale.GetText(30372);
            case "b_009":
                return Locale.GetText(30374);
            case "b_010":
                return Locale.GetText(30373);
            case "p_008":
                return Locale.GetText(30396);
            case "p_009":
                return Locale.GetText(30397);
        }
        return string.Empty;
    }

    /// <summary>
    /// Each element must be a dictionary holding a "news" dictionary. Unlike FillEvents, it has no
    /// early stop and returns nothing.
    /// </summary>
    public static void FillNews(ArrayList list, Transform form, UITableChat table, Vector3 startPos, string functionName, ref List<string> lstObj)
    {
        if (form == null)
            return;
        foreach (Dictionary<string, object> infoHash in list)
        {
            Dictionary<string, object> en = (Dictionary<string, object>)infoHash["news"];            
            FillNewsOne(en, form, table, startPos, functionName, ref lstObj);
        }
    }

    /// <summary>
    /// Builds one news row keyed "n" plus the ten-digit id, and skips the row if that key is
    /// already in the list. The "id" value must be a boxed int, because it is also cast for the
    /// click parameter. The handler is used without a null check, and both labels stay on the row.
    /// </summary>
    public static void FillNewsOne(Dictionary<string, object> news, Transform form, UITableChat table, Vector3 startPos, string functionName, ref List<string> lstObj)
    {
        if (form == null)
            return;

        string Id = news["id"].ToString();
        if (lstObj.Contains("n" + Id.PadLeft(10, '0')))
            return;

        string ph = string.Empty;
        string _str = string.Empty;
        string methodName = "news";
        int intParam = -1;
        string _dt = GetDate(news);

        // Without "icon" the sprite name stays empty.
        if (news.ContainsKey("icon"))
        {
            ph = ConvertIconName((string)news["icon"]);
        }
        intParam = (int)news["id"];
        if (news.ContainsKey("short_description"))
        {
            _str = (string)news["short_description"];
        }        

        GameObject newEvent = (GameObject)UnityEngine.Object.Instantiate(form.gameObject);
        newEvent.transform.parent = table.transform;
        newEvent.transform.localScale = Vector3.one;
        newEvent.transform.localPosition = startPos;
        newEvent.name = "n" + Id.PadLeft(10, '0');
        newEvent.GetComponentInChildren<UIButtonMessage>().functionName = functionName;

        InfoboardEventHandler ih = newEvent.GetComponent<InfoboardEventHandler>();
        ih.icon.spriteName = ph;     
        ih.strParam = methodName;
        ih.intParam = intParam;
        ih.dateLabel.text = _dt;
        ih.shortLabel.text = _str;

        // The recalculation callback is hooked only for a non-empty description.
        if (_str != string.Empty)
        {
            ih.shortLabel.eventReciever = ih.transform;
            ih.shortLabel.functionNameOnRecalc = "OnLabelCalc";
        }
        
        lstObj.Add("n" + Id.PadLeft(10, '0'));

        if (!table.gameObject.active)
            newEvent.SetActiveRecursively(false);

    }

    /// <summary>
    /// Replaces every "ib_" in the name, not only the leading one. For example, "ib_star" becomes
    /// "inf_star". Names without that prefix are returned unchanged.
    /// </summary>
    internal static string ConvertIconName(string ib_icon)
    {
        string ret = ib_icon;
        if (ib_icon.StartsWith("ib_"))
        {
            ret = ret.Replace("ib_", "inf_");
        }
        return ret;
    }

    /// <summary>
    /// Replaces myFriends with an empty map before rebuilding, so the map ends up holding exactly
    /// the friends in this list. A null form or a null list returns before the reset and keeps the
    /// old map. The running index is passed to each call.
    /// </summary>
    internal static void FillFriends(ArrayList friendsList, Transform form, UITableChat table, 
        Vector3 startPos, ref List<string> lstObj)
    {
        if (form == null)
            return;

        if (friendsList == null)
            return;

        int id = 0;
        myFriends = new Dictionary<int, string>();
        foreach (Dictionary<string, object> friendHash in friendsList)
	    {
            FillFriend(friendHash, form, table, startPos, id, ref lstObj);
            ++id;
        }
    }

    /// <summary>
    /// Each entry holds a "user" dictionary with both ids of the friendship pair. The friend is
    /// whichever id differs from the current character's id. The row key joins both ids, so for "7"
    /// and "12" it is "f" plus "7_12" padded to ten characters.
    /// </summary>
    internal static void FillFriend(Dictionary<string, object> friendHash, Transform form, UITableChat table, Vector3 startPos, int frId, ref List<string> lstObj)
    {
        if (form == null)
            return;
        
        Dictionary<string, object> user = (Dictionary<string, object>)friendHash["user"];
        string user_id = user["user_id"].ToString();
        string user_id1 = user["user_id1"].ToString();
        string friendID = "0";
        if (user_id == World.Instance.Character.m_UserID)
        {
            friendID = user_id1;
        }
        else
        {
            friendID = user_id;
        }
        // An existing row is not rebuilt, but its name is registered again. This is needed because
        // FillFriends has just cleared myFriends. The friend id must parse as an int.
        if (lstObj.Contains("f" + (user_id + "_" + user_id1).PadLeft(10, '0')))
        {
            if (!myFriends.ContainsKey(int.Parse(friendID)))
                myFriends.Add(int.Parse(friendID), user.ContainsKey("name") ? user["name"].ToString() : string.Empty);
            return;
        }

        string ph = string.Empty;
        string name = string.Empty;
        // These defaults apply when a field is missing: level 1, a human male, and body 0.
        int level = 1;
        int indexBody = 0;
        ERace race = ERace.human;
        EGender gender = EGender.male;
        bool isConfirmedFr = true;

        // Only a "confirmed" value of "0" marks a pending friendship. Pending rows get the green
        // frame and the add icon.
        if (user.ContainsKey("confirmed") && user["confirmed"].ToString() == "0")
            isConfirmedFr = false;
        if (user.ContainsKey("name"))
            name = user["name"].ToString();
        if (user.ContainsKey("level"))
            level = (int)user["level"];
        if (user.ContainsKey("gender"))
        {
            // Any gender value other than "m" counts as female.
            if (user["gender"].ToString() == "m")
                gender = EGender.male;
            else
                gender = EGender.female;
        }
        if (user.ContainsKey("race"))
            race = (ERace)((int)user["race"]);
        if (user.ContainsKey("body"))
            indexBody = (int)user["body"];


        ph = getTextureByGenderRaceBody(gender, race, indexBody);

        GameObject newEvent = (GameObject)UnityEngine.Object.Instantiate(form.gameObject);
        newEvent.transform.parent = table.transform;
        newEvent.transform.localScale = Vector3.one;
        newEvent.transform.localPosition = startPos;
        newEvent.name = "f" + (user_id + "_" + user_id1).PadLeft(10, '0');

        InfoboardFriendHandler ih = newEvent.GetComponent<InfoboardFriendHandler>();
        if (!isConfirmedFr)
            ih.bg.spriteName = "win_frame_green";
        if (!isConfirmedFr)
            ih.MsgSprite.spriteName = "inf_add";
        ih.isConfirmed = isConfirmedFr;
        ih.avatar.TextureName = ph;
        ih.id = friendID;
        ih.nameLabel.text = name;
        ih.descrLabel.text = World.GetRaceName(race) + "\n" + Locale.GetText(624) + " " + level.ToString();


        // The first name registered for an id is kept, and later duplicates are ignored.
        if (!myFriends.ContainsKey(int.Parse(friendID)))
        {
            myFriends.Add(int.Parse(friendID), name);
        }

        
        lstObj.Add("f" + (user_id + "_" + user_id1).PadLeft(10, '0'));

        if (!table.gameObject.active)
            newEvent.SetActiveRecursively(false);
    }
    /// <summary>
    /// Builds the avatar head texture name from the gender enum name, "hum" for humans or the race
    /// enum name otherwise, and the body index padded to two digits. For example, a male human with
    /// body 3 gives "male_hum_03_head".
    /// </summary>
    static string getTextureByGenderRaceBody(EGender gender, ERace race, int indexBody)
    {        
        string index = indexBody.ToString().PadLeft(2, '0');
        string g = gender.ToString();
        string r = race == ERace.human ? "hum" : race.ToString();
        string s = g + "_" + r + "_" + index + "_head";
        return s;
    }

	/// <summary>
	/// Rating rows are not recorded in any id list, so each call adds a new row for every line.
	/// </summary>
	public static void FillRating(ArrayList ratingList, Transform form, UITableChat table, Vector3 startPos)
	{
		if(form == null)
            return;
		
		if (ratingList == null)
			return;
		
		foreach (Dictionary<string, object> ratingLine in ratingList)
		{
			FillRatingLine(ratingLine, form, table, startPos);
		}
	}
	
	/// <summary>
	/// Lines without "user_name" are skipped, but "position" is read before that check and must be
	/// present. "user_id" must parse as an int. Rows are named "r" plus the position padded to ten
	/// digits.
	/// </summary>
	public static void FillRatingLine(Dictionary<string, object> ratingLine, Transform form, UITableChat table, Vector3 startPos)
	{
		if (form == null)
			return;
		
		string position = ratingLine["position"].ToString();
		if (!ratingLine.ContainsKey("user_name"))
			return;
		string id = ratingLine["user_id"].ToString();
		string name = ratingLine["user_name"].ToString();
		string points = ratingLine["points"].ToString();

		GameObject newEvent = (GameObject)UnityEngine.Object.Instantiate(form.gameObject);
		newEvent.transform.parent = table.transform;
		newEvent.transform.localScale = Vector3.one;
		newEvent.transform.localPosition = startPos;
		newEvent.name = "r" + position.PadLeft(10, '0');
		
		InfoboardRatingHandler ratingHandler = newEvent.GetComponent<InfoboardRatingHandler>();
		ratingHandler.nameLabel.text = name;
		ratingHandler.positionLabel.text = position;
		ratingHandler.pointsLabel.text = points;
        ratingHandler.id = int.Parse(id);
		// On the current player's own line, every sliced sprite in the row is switched to the same
		// highlight sprite.
		if (id == World.GetCharacter().m_UserID)
		{
            UISlicedSprite[] sprts = newEvent.GetComponentsInChildren<UISlicedSprite>();
            for(int i = 0; i < sprts.LongLength;++i)
                sprts[i].spriteName = "c_gre";
		}

		if (!table.gameObject.active)
			newEvent.SetActiveRecursively(false);
	}
}
