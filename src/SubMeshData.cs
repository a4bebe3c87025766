/*
 * Material paired with an index base and a triangle count.
 */
using UnityEngine;

class SubMeshData
{
    public int indexBase;
    public Material mat;
    public int triangleCnt;
}
