/*
 * Passes the list to a non-null callback as sender, with null args.
 */
using System;
using System.Collections;

class ListEventAction : Action
{
    internal ListEventAction(ArrayList list, EventHandler e)
    {
        if (e != null)
        {
            e(list, null);
        }
    }
}
