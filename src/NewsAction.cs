/*
 * Starts the WaitForNews coroutine on the World with the parsed news, then forwards the raw table
 * only to instance-bound callbacks.
 */
using System;
using System.Collections.Generic;

class NewsAction : Action
{
    internal NewsAction(Dictionary<string, object> ht_table, EventHandler e)
    {
        NewsData news = new NewsData(ht_table);
        World.Instance.StartCoroutineByName("WaitForNews", news);

        if (e != null && e.Target != null)
        {
            e(ht_table, null);
        }
    }
}
