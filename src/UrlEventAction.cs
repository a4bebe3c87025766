/*
 * Passes the URL to a non-null callback as sender, with null args.
 */
using System;

class UrlEventAction : Action
{
    internal UrlEventAction(string url, EventHandler evnt)
    {
        if (evnt != null)
        {
            evnt(url, null);
        }
    }
}
