/*
 * Asks for the last bundle version. It always sends the 800x480 screen type name as resolution,
 * whatever the real screen is, and asks for no spinner.
 */
using UnityEngine;


internal class BundleVersionPacket : Packet
{
	internal BundleVersionPacket()
	{
		m_form.AddParam("resolution", EScreenTypes.screen800x480.ToString());
		return;
	}

	internal override string GetAddUrl()
	{
		return "get_last_bundle_version/";
	}

	internal override string GetModelName()
	{
		return "list_bundles";
	}

	internal override bool IsSendSpinner()
	{
		return false;
	}
}
