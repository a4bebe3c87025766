using System;
using System.Collections;


internal partial class ArrayListAction : Action
{
	internal ArrayListAction(ArrayList tbl, EventHandler e)
	{
		// The table and handler are kept before bev runs, since bev can use them.
		this.bes = tbl;
		this.beu = e;
		this.bev();
	}

	private ArrayList bes;

	private EventHandler beu;

	/// <summary>
	/// Hands the list on to the handler as the sender.
	/// </summary>
	private void bev()
	{
		if (this.beu != null)
		{
			this.beu(this.bes, null);
		}
	}
}
