/*
 * Groups the link strings by their text before the first slash and orders the groups by
 * LinkKeyComparer. It passes the flattened list, with size and base URL, to the callback, with
 * timestr as sender. Nothing is built when the callback is null.
 */
using System;
using System.Collections;
using System.Collections.Generic;

class LinkListAction : Action
{
    internal LinkListAction(string timestr, string base_url, ArrayList lst, int size, EventHandler evnt)
    {
        if (evnt != null)
        {
            SortedDictionary<LinkGroupKey, List<string>> groups = new SortedDictionary<LinkGroupKey, List<string>>(new LinkKeyComparer());
            LinkListData data = new LinkListData();

            for (int i = 0; i < lst.Count; i++)
            {
                string link = (string)lst[i];
                // A link without a slash keys on the whole string: "a/b/c" keys on "a", "abc" on
                // "abc"; a null entry throws.
                string[] parts = link.Split('/');
                LinkGroupKey key = new LinkGroupKey(parts[0]);

                if (!groups.ContainsKey(key))
                {
                    groups.Add(key, new List<string>());
                }

                // Links keep input order within a group, so ["b/1", "a/2", "b/3"] becomes a/2,
                // b/1, b/3 when the comparer puts a first.
                groups[key].Add((string)lst[i]);
            }

            ArrayList links = new ArrayList();

            foreach (KeyValuePair<LinkGroupKey, List<string>> pair in groups)
            {
                links.AddRange(pair.Value.ToArray());
            }

            data.m_links = links;
            data.m_Size = size;
            data.m_BaseUrl = base_url;

            if (evnt != null)
            {
                // LinkListData goes in the EventArgs slot, so it must derive from EventArgs.
                evnt(timestr, data);
            }
        }
    }
}
