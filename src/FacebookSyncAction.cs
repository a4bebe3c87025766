/*
 * Reads the user record under user1 and the one under user2 and applies each to a new
 * CharacterInfo. It then opens the facebook_synch screen with the current character's body,
 * gender, name, race and user id.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

class FacebookSyncAction : Action
{
    internal FacebookSyncAction(Dictionary<string, object> tbl, EventHandler evnt)
    {
        CharacterInfo m_this = new CharacterInfo(TargetKind.existing);
        CharacterInfo m_fb = new CharacterInfo(TargetKind.existing);

        // tbl must hold user1 and user2, each with a user dictionary; a missing key or a value of
        // another type throws.
        var user1 = (Dictionary<string, object>)((Dictionary<string, object>)(tbl["user1"]))["user"];
        var user2 = (Dictionary<string, object>)((Dictionary<string, object>)(tbl["user2"]))["user"];

        m_this.ApplyPlayerData(user1,true);
        m_fb.ApplyPlayerData(user2,true);

        FacebookUserData fsyn = new FacebookUserData();

        fsyn.body = World.Instance.Character.GetBody();
        fsyn.gender = World.Instance.Character.CurrGender;
        fsyn.name = World.Instance.Character.GetPlayerName();
        fsyn.race = World.Instance.Character.CurrRace;
        fsyn.id = World.Instance.Character.m_UserID;

        World.AssignScreen(EScreenID.facebook_synch, new ScreenState(), fsyn);
    }
}
