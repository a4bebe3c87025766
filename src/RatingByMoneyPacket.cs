/*
 * Requests one page of the money rating for a period string, with by_level as 1 or 0.
 */
using UnityEngine;

internal class RatingByMoneyPacket : Packet
	{
		internal RatingByMoneyPacket(string periodType, int page, bool filterByLevel)
		{
			// Logs the period and page as a warning only when debug logging is on.
			if (World.UseDebugLog)
			{
				Debug.LogWarning(periodType + "  " + page);
			}
			this.m_form.AddParam("period", periodType);
			this.m_form.AddParam("page", page);
			this.m_form.AddParam("by_level", filterByLevel ? 1 : 0);
		}
		
		internal override string GetAddUrl()
		{
			return "info_board/rating_by_money/";
		}
		
		internal override string GetModelName()
		{
			return "rating_by_money";
		}
	}
