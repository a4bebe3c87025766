/*
 * Request that posts the friendly setting as opt, 1 for true and 0 for false, and returns the user
 * model.
 */
using UnityEngine;

internal class ChangeFriendlyPacket : Packet
	{
		internal ChangeFriendlyPacket(bool _addToFriends)
		{
			this.m_form.AddParam("opt", _addToFriends ? 1 : 0);
		}
		
		internal override string GetAddUrl()
		{
			return "player/change_is_friendly/";
		}
		
		internal override string GetModelName()
		{
			return "user";
		}
	}
