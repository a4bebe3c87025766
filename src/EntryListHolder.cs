/*
 * Owns a list of DragonState sort filters, created empty at construction.
 */
using System.Collections.Generic;
using UnityEngine;


internal class EntryListHolder
{
	List<DragonState> sort_filters;
	public EntryListHolder()
	{
		sort_filters = new List<DragonState>();
		return;
	}
}
