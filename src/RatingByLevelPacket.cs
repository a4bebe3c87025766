/*
 * Requests one page of the level rating, posting by_level as 1 or 0 from the filter flag; it
 * returns rating_by_level.
 */
using UnityEngine;

internal class RatingByLevelPacket : Packet
	{
		internal RatingByLevelPacket(int page, bool filterByLevel)
		{
			this.m_form.AddParam("page", page);
			this.m_form.AddParam("by_level", filterByLevel ? 1 : 0);
		}
		
		internal override string GetAddUrl()
		{
			return "info_board/rating_by_level/";
		}
		
		internal override string GetModelName()
		{
			return "rating_by_level";
		}
	}
