using System;
using System.Collections;


internal partial class ArrayListAction : Action
{
	internal ArrayListAction(ArrayList tbl, EventHandler e)
	{
		// The table and handler are kept before PassToHandler runs, since PassToHandler can use them.
		this.list = tbl;
		this.handler = e;
		this.PassToHandler();
	}

	private ArrayList list;

	private EventHandler handler;

	/// <summary>
	/// Hands the list on to the handler as the sender.
	/// </summary>
	private void PassToHandler()
	{
		if (this.handler != null)
		{
			this.handler(this.list, null);
		}
	}
}
