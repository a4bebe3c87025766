/*
 * Request that confirms friendship with the player whose id is posted as from, returning the
 * current_user model.
 */
using UnityEngine;

internal class ConfirmFriendshipPacket : Packet
	{
		internal ConfirmFriendshipPacket(int id)
		{
			this.m_form.AddParam("from", id);
		}
		
		internal override string GetAddUrl()
		{
			return "player/confirm_friendship/";
		}
		
		internal override string GetModelName()
		{
			return "current_user";
		}
	}
