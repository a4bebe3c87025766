using System;
using System.Collections.Generic;

/// <summary>
/// Context of the dialog shown when using an item would end an active one of the same title
/// (server error 12015): the two items' data ("title" holds a text id), the item tried, how it
/// was used, and what runs when the dialog closes.
/// </summary>
internal class ItemTitleInfo
{
	internal Dictionary<string, object> FirstData = new Dictionary<string, object>();
	internal Dictionary<string, object> SecondData = new Dictionary<string, object>();
	internal Item item;
	internal UseMode Mode;
	internal EventHandler Callback;
}
