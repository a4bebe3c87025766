/*
 * Request that deletes friendship with the player whose id is posted as with, returning
 * current_user.
 */
using UnityEngine;

internal class DeleteFriendshipPacket2 : Packet
	{
		internal DeleteFriendshipPacket2(int id)
		{
			this.m_form.AddParam("with", id);
		}
		
		internal override string GetAddUrl()
		{
			return "player/delete_friendship/";
		}
		
		internal override string GetModelName()
		{
			return "current_user";
		}
	}
