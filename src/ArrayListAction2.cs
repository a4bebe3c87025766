/*
 * Passes the list to the callback as sender, with null args; a null callback is skipped.
 */
using System;
using System.Collections;

class ArrayListAction2 : Action
{
    internal ArrayListAction2(ArrayList list, EventHandler e)
    {
        if (e != null)
        {
            e(list, null);
        }
    }
}
