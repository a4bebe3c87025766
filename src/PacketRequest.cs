/*
 * Groups a request Uri, its packet and its name-value form data.
 */
using System;
using System.Collections.Specialized;

internal class PacketRequest
{
	public Uri m_uri;

	public Packet packet;

	public NameValueCollection _data;
}
