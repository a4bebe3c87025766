/*
 * Sends the chosen shell as position to fair/play_thimbles/ without a spinner. The value is passed
 * as given, with no range check.
 */
using UnityEngine;


internal class PlayThimblesPacket : Packet
{
	internal PlayThimblesPacket(int selectedShell)
	{
		m_form.AddParam("position", selectedShell);
		return;
	}

	internal override bool IsSendSpinner()
	{
		return false;
	}

	internal override string GetAddUrl()
	{
		return "fair/play_thimbles/";
	}

	internal override string GetModelName()
	{
		return "play_thimbles";
	}
}
