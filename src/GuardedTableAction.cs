/*
 * Forwards the table only to a non-null callback bound to an instance; static-method handlers have
 * a null Target.
 */
using System;
using System.Collections.Generic;

class GuardedTableAction : Action
{
    internal GuardedTableAction(Dictionary<string, object> ht_table, EventHandler e)
    {
        if (e != null && e.Target != null)
        {
            e(ht_table, null);
        }
    }
}
