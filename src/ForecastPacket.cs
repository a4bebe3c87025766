/*
 * Asks fight/forecast/ for a forecast against the opponent whose id is sent as field id.
 */
using UnityEngine;

class ForecastPacket : Packet
{
	internal ForecastPacket(int opponent_id)
	{
		m_form.AddParam("id", opponent_id);
	}

	internal override string GetAddUrl()
	{
		return "fight/forecast/";
	}

	internal override string GetModelName()
	{
		return "forecast_result";
	}
}
