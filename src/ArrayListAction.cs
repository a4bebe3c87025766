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
}
