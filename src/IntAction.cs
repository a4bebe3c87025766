/*
 * Passes the int to a non-null callback as sender, with null args.
 */
using System;

class IntAction : Action
{
    internal IntAction(int arm, EventHandler e)
    {
        if (e != null)
        {
            e(arm, null);
        }
    }
}
