/*
 * Requests player/users_in_location/ with no form fields; its models are list and user.
 */
using UnityEngine;

class GetUsersInLocationPacket : Packet
{
	internal GetUsersInLocationPacket()
	{
	}

	internal override string GetAddUrl()
	{
		return "player/users_in_location/";
	}

	internal override string GetModelName()
	{
		return "list;user";
	}
}
