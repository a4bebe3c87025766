/*
 * Passes the name to a non-null callback as sender, with null args.
 */
using System;


class NameAction : Action
{
    internal NameAction(string name, EventHandler e)
    {
        if (e != null)
        {
            e(name, null);
        }
    }
}
