/*
 * Sends a board size to gambling/puzzle15/ without a spinner, naming puzzle_swap as the model.
 */
using UnityEngine;

internal class Puzzle15Packet : Packet
{
	internal Puzzle15Packet(Vector2 size)
	{
		this.url = string.Empty;
		// The casts cut off fractions, so a size of 3.9 by 4 is sent as 3 and 4.
		base.m_form.AddParam("x", (int)size.x);
		base.m_form.AddParam("y", (int)size.y);
		this.url = "gambling/puzzle15/";
	}

	internal override string GetAddUrl()
	{
		return this.url;
	}

	internal override string GetModelName()
	{
		return "puzzle_swap";
	}

	internal override bool IsSendSpinner()
	{
		return false;
	}

	private string url;
}
