/*
 * Carries an error message in the errorMSG form field, with an empty address path and a Dispose
 * that does nothing.
 */
using System;


internal class ErrorPacket : Packet, IDisposable
{
	internal ErrorPacket(string msg)
	{
		base.m_form.AddParam("errorMSG", msg);
	}

	public void Dispose()
	{
	}

	internal override string GetAddUrl()
	{
		return string.Empty;
	}
}
