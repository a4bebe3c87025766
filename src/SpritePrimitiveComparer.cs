/*
 * Orders sprite primitives by compareKey, mapping the difference to -1, 0 or 1; for example, keys
 * 5 and 3 give 1.
 */
using System.Collections.Generic;

class SpritePrimitiveComparer : IComparer<SpritePrimitive>
{
    public static SpritePrimitiveComparer comparer = new SpritePrimitiveComparer();

    public int Compare(SpritePrimitive lhs, SpritePrimitive rhs)
    {
        long diff = (long)(lhs.compareKey - rhs.compareKey);
        if (diff > 0)
        {
            return 1;
        }
        if (diff >= 0)
        {
            return 0;
        }
        return -1;
    }
}
