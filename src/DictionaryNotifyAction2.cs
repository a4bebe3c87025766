/*
 * Passes the dictionary to a non-null callback as sender, with null event args.
 */
using System;
using System.Collections.Generic;

class DictionaryNotifyAction2 : Action
{
    internal DictionaryNotifyAction2(Dictionary<string, object> dic, EventHandler ev)
    {
        if (ev != null)
        {
            ev(dic, null);
        }
    }
}
