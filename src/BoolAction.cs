/*
 * Passes the bool to a non-null callback as sender, with null args.
 */
using System;

class BoolAction : Action
{
    internal BoolAction(bool sended, EventHandler e)
    {
        if (e != null)
        {
            e(sended, null);
        }
    }
}
