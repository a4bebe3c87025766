/*
 * Sends the given ids string to kettle/cook/ with model name cook_result. IsOwner returns true for
 * this request.
 */
using UnityEngine;


internal class CookResultPacket : Packet
{
	internal CookResultPacket(string ids)
	{
		m_form.AddParam("ids", ids);
		return;
	}

	internal override bool IsOwner()
	{
		return true;
	}

	internal override string GetAddUrl()
	{
		return "kettle/cook/";
	}

	internal override string GetModelName()
	{
		return "cook_result";
	}
}
