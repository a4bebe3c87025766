using System;
using System.Collections;

/// <summary>
/// The resource links of a login reply: the base url, the links grouped by version and their total
/// size.
/// </summary>
class LinkListData : EventArgs
{
	internal string m_BaseUrl = string.Empty;

	internal ArrayList m_links;

	internal int m_Size;
}
