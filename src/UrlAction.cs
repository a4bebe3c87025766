/*
 * Passes the URL to a non-null callback as sender, with null args.
 */
using System;

class UrlAction : Action
{
    internal UrlAction(string _url, EventHandler e)
    {
        if (e != null)
        {
            e(_url, null);
        }
    }
}
