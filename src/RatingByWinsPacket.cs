/*
 * Requests one page of the wins rating for a period string, with by_level sent as 1 or 0 from the
 * filter flag.
 */
using UnityEngine;

internal class RatingByWinsPacket : Packet
	{
		internal RatingByWinsPacket(string periodType, int page, bool filterByLevel)
		{
			this.m_form.AddParam("period", periodType);
			this.m_form.AddParam("page", page);
			this.m_form.AddParam("by_level", filterByLevel ? 1 : 0);
		}
		
		internal override string GetAddUrl()
		{
			return "info_board/rating_by_wins/";
		}
		
		internal override string GetModelName()
		{
			return "rating_by_wins";
		}
	}
