/*
 * Request for the player's friends list, with EventCallAllways returning true; the result model is
 * user_friends.
 */
using UnityEngine;

internal class FriendsListPacket : Packet
	{
		internal FriendsListPacket()
		{
		}
		
		internal override bool EventCallAllways()
		{
			return true;
		}
		
		internal override string GetAddUrl()
		{
			return "player/friends/";
		}
		
		internal override string GetModelName()
		{
			return "user_friends";
		}
	}
