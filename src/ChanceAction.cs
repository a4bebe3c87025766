/*
 * Passes the chance value to a non-null callback as sender, with null args.
 */
using System;

class ChanceAction : Action
{
    internal ChanceAction(int chance, EventHandler ev)
    {
        if (ev != null)
        {
            ev(chance, null);
        }
    }
}
