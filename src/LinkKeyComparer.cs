/// <summary>
/// Orders LinkGroupKey values by GetIntValue for sorting; equal packed values give 0.
/// </summary>
class LinkKeyComparer : System.Collections.Generic.IComparer<LinkGroupKey>
{
    public int Compare(LinkGroupKey a, LinkGroupKey b)
    {
        int res = 0;
        if (a > b)
        {
            res = 1;
        }

        if (a < b)
        {
            res = -1;
        }
        return res;
    }
}
