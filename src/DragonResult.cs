/*
 * Holds a server reply table together with the EKind it was tagged with.
 */
using System.Collections.Generic;
using UnityEngine;

class DragonResult
{
    public EKind Kind;
    public Dictionary<string, object> m_table;
    internal DragonResult(Dictionary<string, object> tbl, EKind knd)
    {
        Kind = knd;
        m_table = tbl;
    }
}
