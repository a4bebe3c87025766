/*
 * Passes the list to a non-null callback as sender, with null event args.
 */
using System;
using System.Collections;
using UnityEngine;

class ListDispatchAction : Action
{
    internal ListDispatchAction(ArrayList list, EventHandler ev)
    {
        if (ev != null)
        {
            ev(list, null);
        }
    }
}
