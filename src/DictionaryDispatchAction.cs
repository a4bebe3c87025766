/*
 * Passes the dictionary to a non-null callback as sender, with null event args.
 */
using System;
using System.Collections.Generic;

class DictionaryDispatchAction : Action
{
    internal DictionaryDispatchAction(Dictionary<string, object> dic, EventHandler ev)
    {
        if (ev != null)
        {
            ev(dic, null);
        }
    }
}
