using System;
using UnityEngine;

/// <summary>
/// A table of chat and board lines; after each reposition it calls onEndReposition with the
/// table's object as sender.
/// </summary>
public class UITableChat : UITable
{
	public EventHandler onEndReposition;

	public override void Reposition()
	{
		base.Reposition();
		if (onEndReposition != null)
			onEndReposition(gameObject, EventArgs.Empty);
	}
}
