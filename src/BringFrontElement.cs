/*
 * Serializable pair of a name and a Z order, with the name starting empty rather than null.
 */
using System;
using UnityEngine;

[Serializable]
internal class BringFrontElement
{
    public String name;
    public int ZOrder;

    public BringFrontElement()
    {
        this.name = String.Empty;
    }
}
