/*
 * Passes the object to a non-null callback as sender, with null args.
 */
using System;
using UnityEngine;


class DictionaryAction : Action
{
    internal DictionaryAction(object dic, EventHandler e)
    {
        if (e != null)
        {
            e(dic, null);
        }
    }
}
