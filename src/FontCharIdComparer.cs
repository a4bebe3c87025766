/*
 * Sorts EasyMotion2D font characters by ascending id through the shared static comparer instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

class FontCharIdComparer : IComparer<EasyMotion2D.FontChar>
{
    public static FontCharIdComparer comparer;

    static FontCharIdComparer()
    {
        comparer = new FontCharIdComparer();
    }

    public int Compare(EasyMotion2D.FontChar lhs, EasyMotion2D.FontChar rhs)
    {
        // Ids 3 and 7 give -4, placing lhs first.
        return lhs.id - rhs.id;
    }
}
