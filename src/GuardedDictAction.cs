/*
 * Forwards the table only to a callback bound to an instance; static-method handlers have a null
 * Target.
 */
using System;
using System.Collections.Generic;

class GuardedDictAction : Action
{
    internal GuardedDictAction(Dictionary<string, object> ht_table, EventHandler e)
    {
        if (e != null && e.Target != null)
        {
            e(ht_table, null);
        }
    }
}
