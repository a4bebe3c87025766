/*
 * Dialog showing a guild's profile. Init requests the guild by id and picks the visible action
 * buttons from the player's own guild state. OnClanProfileLoaded fills the flag and labels, stores
 * the profile and chains a request for the leader. OnLoadLiderInfoComplite turns the leader's data
 * into the CharacterInfo that the leader click shows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GuildInfoHandler : MonoBehaviour
{
	public GuildFlag guildFlag;
	public UILabel labelHeader;
	public UILabel guildDescription;
	public UILabel labelFame;
	public UILabel labelMembersCount;
	public UILabel labelLeaderName;

	public UIButtonColored buttonWar;
	public UIButtonColored buttonRequest;

	public UIButtonsGroup buttonGroup;

	CharacterInfo leaderInfo = null;

	FightRecord guildProfile = null;

	internal void Init(int _guildID)
	{
		Packet packet = new GetGuildPacket(_guildID);
		ServerHandler.QueuePacketWithCallback(packet, OnClanProfileLoaded);
        // A guild id of 0 means the player has no guild. Only then does the join request button
        // stay, and the war button shows only for the leader of the player's own guild.
        if (World.GetCharacter().GetGuildId() != 0)
        {
            buttonRequest.gameObject.SetActiveRecursively(false);

            if (!World.OwnGuild.IsLeader())
            {
                buttonWar.gameObject.SetActiveRecursively(false);
            }
        }
        else
        {
            buttonWar.gameObject.SetActiveRecursively(false);
        }
		buttonGroup.repositionNow = true;
	}

	private void OnClanProfileLoaded(object sender, System.EventArgs e)
	{
		// Unity's overloaded == reports a destroyed component as null, so a response that arrives
		// after OnBackClick destroyed the dialog is dropped.
		if (this == null || sender == null)
			return;

		guildProfile = (FightRecord)sender;
		guildFlag.ApplyFlag(guildProfile.Flag);
		labelHeader.text = guildProfile.Name;
		guildDescription.text = guildProfile.Description;
		labelFame.text = "[i:i_glory] " + guildProfile.Score.ToString();
		labelMembersCount.text = "[i:i_s_members] " + guildProfile.MembersCount.ToString();

		// Запрос лидера
		Packet packet = new GuildDetailRequest(guildProfile.CreatorId.ToString());
		ServerHandler.QueuePacketWithCallback(packet, OnLoadLiderInfoComplite);

		// A profile without is_summon also hides the request button, even when Init left it
		// visible.
		if (!guildProfile.is_summon)
		{
			buttonRequest.gameObject.SetActiveRecursively(false);
			buttonGroup.repositionNow = true;
		}
	}

	private void OnLoadLiderInfoComplite(object sender, System.EventArgs e)
	{
		if (this == null)
			return;

		leaderInfo = new CharacterInfo(TargetKind.opponent);
		leaderInfo.CreateBag();
		Dictionary<string, object> response = (Dictionary<string, object>)sender;
		Dictionary<string, object> userMap = new Dictionary<string, object>();

		// Each part of the response is optional. Without "user", the new CharacterInfo gets no
		// player data before its name is read.
		if (response.ContainsKey("user"))
		{
			userMap = (Dictionary<string, object>)response["user"];
			leaderInfo.ApplyPlayerData(userMap, false);
		}

		if (response.ContainsKey("user_items"))
		{
			leaderInfo.LoadItemsFromServer(response);
		}

		labelLeaderName.text = leaderInfo.GetPlayerName();
	}

	private void OnBackClick()
	{
		Destroy(gameObject);
	}

	private void OnLiderInfoClick()
	{
		// Does nothing until the leader response has arrived.
		if (leaderInfo != null)
		{
			GameObject go = World.CreateDialogSnapped("GUIInterface/GUIPlayerProfile", ScreenOptions.GetGuiRoot(), true, true);
			if (go == null)
				return;

			UserProfileHandler userProfile = go.GetComponent<UserProfileHandler>();
			if (userProfile == null)
				return;

            userProfile.SetPlayer(leaderInfo);
		}
	}

	private void OnSendRequestClick()
	{
		// Needs guildProfile, which OnClanProfileLoaded sets when the profile arrives.
		Packet packet = new SendGuildRequestPacket(guildProfile.Id);
		ServerHandler.QueuePacketWithCallback(packet, OnClanRequestCreated);
	}

	private void OnClanRequestCreated(object sender, System.EventArgs e)
	{
		if (this == null || sender == null)
			return;

		if (sender is ServerErrorResponse)
			return;
	}
}
