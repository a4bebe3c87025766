/*
 * Sends a puzzle size as x and y, each cast to int, which drops the fraction: (3.7, 4.2) gives 3
 * and 4. The request goes to gambling/puzzle/ without a spinner.
 */
using UnityEngine;


internal class PuzzlePacket : Packet
{
	string m_url;
	internal PuzzlePacket(Vector2 size)
	{
		m_url = string.Empty;
		m_form.AddParam("x", (int)size.x);
		m_form.AddParam("y", (int)size.y);
		m_url = "gambling/puzzle/";
		return;
	}

	internal override string GetAddUrl()
	{
		return m_url;
	}

	internal override string GetModelName()
	{
		return "puzzle";
	}

	internal override bool IsSendSpinner()
	{
		return false;
	}
}
