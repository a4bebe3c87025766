/*
 * Hands a dictionary or a list, whichever overload is used, to the callback as sender with null
 * args; a null callback is skipped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

class DispatchAction : Action
{
    internal DispatchAction(Dictionary<string, object> tbl, EventHandler e)
    {
        if(e != null)
        {
            e(tbl, null);
        }
    }

    internal DispatchAction(ArrayList tbl, EventHandler e)
    {
        if(e != null)
        {
            e(tbl, null);
        }
    }
}
