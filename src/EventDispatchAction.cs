/*
 * Passes the table to a non-null callback as sender, with null args.
 */
using System;
using System.Collections.Generic;


class EventDispatchAction : Action
{
    internal EventDispatchAction(Dictionary<string, object> tbl, EventHandler ev)
    {
        if (ev != null)
        {
            ev(tbl, null);
        }
    }
}
