/*
 * Forwards the list only to a callback bound to an instance; static-method handlers have a null
 * Target.
 */
using System;
using System.Collections;
using UnityEngine;

class GuardedListAction : Action
{
    internal GuardedListAction(ArrayList ht_table, EventHandler e)
    {
        if (e != null && e.Target != null)
        {
            e(ht_table, null);
        }
    }
}
