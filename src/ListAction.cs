/*
 * Passes the list to a non-null callback as sender, with null args.
 */
using System;
using UnityEngine;
using System.Collections;

class ListAction : Action
{
    internal ListAction(ArrayList list, EventHandler e)
    {
        if (e != null)
        {
            e(list, null);
        }
    }
}
