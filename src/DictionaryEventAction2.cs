/*
 * Passes the dictionary to a non-null callback as sender, with null event args.
 */
using System;
using System.Collections.Generic;


class DictionaryEventAction2 : Action
{
    internal DictionaryEventAction2(Dictionary<string, object> dic, EventHandler e)
    {
        if (e != null)
        {
            e(dic, null);
        }
    }
}
