/*
 * Requests one page of the rating for a dragon id from dragon/rating/, and logs the request as a
 * warning when debug logging is on.
 */
using UnityEngine;

internal class DragonRatingPacket : Packet
{
    internal DragonRatingPacket(string dragonID, int page)
    {
        if (World.UseDebugLog)
        {
            // Produces text such as "PacketGetDragonRatingInf ID = 7, page = 2".
            Debug.LogWarning(string.Concat(new object[]
	        {
		        "PacketGetDragonRatingInf ID = ",
		        dragonID,
		        ", page = ",
		        page
	        }));
        }
        this.m_form.AddParam("dragon_id", dragonID);
        this.m_form.AddParam("page", page);
    }

    internal override string GetAddUrl()
    {
        return "dragon/rating/";
    }

    internal override string GetModelName()
    {
        return "dragon_rating";
    }
}
