/*
 * Describes one mesh part as a material plus triangle indices local to its own vertices.
 * CalculateIndices shifts those indices by a running vertex offset so that parts can share one
 * vertex buffer. MergeByMaterial folds parts with the same material into one index list.
 */
using System.Collections.Generic;
using UnityEngine;

public class Segment
{
    #region Fields

    public string name;
    public int order;
    public Material Material;
    public List<int> m_tris;
    public int count_vertices;

    #endregion
    internal string GetTrisString()
    {
        string str = string.Empty;
        foreach (int i in m_tris)
        {
            str += "" + i + " , ";
        }
        return str + " mt = " + Material.name;
    }
    #region Constructor

    public Segment()
    {
        name = string.Empty;
        m_tris = new List<int>();
    }

    #endregion

    #region Methods

    public void Clear()
    {
        m_tris.Clear();
    }

    static public Segment Clone(Segment tmp)
    {
        Segment n = new Segment();
        n.Material = tmp.Material;
        n.m_tris.AddRange(tmp.m_tris);
        n.count_vertices = tmp.count_vertices;
        // The new name starts empty, so a segment named wall becomes wall(Clone).
        n.name = n.name + tmp.name + "(Clone)";
        return n;
    }

    /// <summary>
    /// Example: with curr 0, count_vertices 4 and tris 0,1,2, the tris stay 0,1,2 and curr becomes
    /// 4; the next segment's 0,1,2 become 4,5,6. Edits happen in place, so a second call offsets
    /// again, and an empty list leaves curr unadvanced.
    /// </summary>
    public void CalculateIndices(ref int curr)
    {
        if (m_tris.Count == 0)
            return;
        string str = string.Empty;
        for (int i = 0; i < m_tris.Count; i++)
        {
            m_tris[i] += curr;
            str += "" + m_tris[i] + " , ";
        }
        if (World.UseDebugLog)
            Debug.Log(name + " " + curr + " " + count_vertices + " " + str);

        curr += count_vertices;

    }
    static public void CalculateIndices(int[] idx, int count_vertex, ref int curr)
    {
        if (idx.Length == 0)
            return;
        for (int i = 0; i < idx.Length; i++)
        {
            idx[i] += curr;
        }
        curr += count_vertex;
    }
    #region StaticMethods

    /// <summary>
    /// Runs through the segments and combines all that use the same material.
    /// This function returns a new BetterList with the finished segments.
    /// </summary>
    static internal BetterList<Segment> MergeByMaterial(BetterList<Segment> sgs)
    {
        if (World.UseDebugLog)
            Debug.Log("size-------------------  " + sgs.size);

        Dictionary<Material, Segment> tmp = new Dictionary<Material, Segment>();
        BetterList<Segment> resSegments = new BetterList<Segment>();

        // Works on clones, so the input segments' index lists stay unchanged. The output keeps the
        // order of each material's first appearance, and merged segments add their triangles but
        // not their count_vertices.
        for (int i = 0; i < sgs.size; i++)
        {
            Segment tseg = Clone(sgs[i]);
            if (!tmp.ContainsKey(tseg.Material))
            {
                tmp.Add(tseg.Material, tseg);
                resSegments.Add(tseg);
            }
            else
            {
                tmp[tseg.Material].m_tris.AddRange(tseg.m_tris);
            }
        }

        return resSegments;
    }
    #endregion
    #endregion
}
