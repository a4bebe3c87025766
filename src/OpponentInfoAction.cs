/*
 * Builds an opponent CharacterInfo from the server reply and hands it to the callback as sender.
 * info must hold opponent with a user dictionary, opponent_items and a string state. is_friend and
 * wall_defence are optional, and items are loaded only when opponent_items has user_items.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// информация с сервера об оппоненте
/// </summary>
class OpponentInfoAction : Action
{
    internal OpponentInfoAction(Dictionary<string, object> info, EventHandler e, bool from_vars)
    {
        CharacterInfo charac = new CharacterInfo(TargetKind.opponent);

        var opponent = (Dictionary<string, object>)info["opponent"];
        var user = (Dictionary<string, object>)opponent["user"];
        var items_dictionary = (Dictionary<string, object>)info["opponent_items"];

        charac.ServerItemKey = (string)info["state"];

        bool bIsFriend = false;

        if (info.ContainsKey("is_friend"))
            bIsFriend = (bool)info["is_friend"];

        if (info.ContainsKey("wall_defence"))
            charac.SetWallDefence((int)info["wall_defence"]);

        charac.ApplyPlayerData(user, from_vars);
        // IsReady carries the friend flag, which stays false when is_friend is absent.
        charac.IsReady = bIsFriend;
        
        if (items_dictionary.ContainsKey("user_items")) charac.LoadItemsFromServer(items_dictionary);
        
        if (e != null)
        {
            e(charac, null);
        }
    }
}
