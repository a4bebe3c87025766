/*
 * Request for the user events path on the info board, returning events.
 */
using UnityEngine;

internal class EventsPacket : Packet
	{
		internal override string GetAddUrl()
		{
			return "info_board/user_events/";
		}
		
		internal override string GetModelName()
		{
			return "events";
		}
	}
