/*
 * Holds ValueItem entries keyed by string, starting with an empty dictionary.
 */
using System.Collections.Generic;

internal class MagicItemStore
{
	public Dictionary<string, ValueItem> m_Magic;

	public MagicItemStore()
	{
		m_Magic = new Dictionary<string, ValueItem>();
	}
}
