/*
 * Passes the list to a non-null callback as sender, with null args.
 */
using System;
using System.Collections;

class TableListAction : Action
{
    internal TableListAction(ArrayList tbl, EventHandler ev)
    {
        if (ev != null)
        {
            ev(tbl, null);
        }
    }
}
