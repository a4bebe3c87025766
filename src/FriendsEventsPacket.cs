/*
 * Request for friends' events from the info board; EventCallAllways returns true, and the result
 * model is friends_events.
 */
using UnityEngine;

internal class FriendsEventsPacket : Packet
	{
		public FriendsEventsPacket()
		{
		}
		
		internal override bool EventCallAllways()
		{
			return true;
		}
		
		internal override string GetAddUrl()
		{
			return "info_board/friends_events/";
		}
		
		internal override string GetModelName()
		{
			return "friends_events";
		}
	}
