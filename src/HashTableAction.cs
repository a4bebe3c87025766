/*
 * Passes the dictionary to a non-null callback as sender, with null args.
 */
using System;
using System.Collections.Generic;

class HashTableAction : Action
{
    internal HashTableAction(Dictionary<string, object> ht_table, EventHandler e)
    {
        if (e != null)
        {
            e(ht_table, null);
        }
    }
}
