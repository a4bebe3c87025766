/*
 * Stores a named item's index and screen rectangle, sized from its texture, and tests points
 * against it.
 */
using System;
using UnityEngine;

class ItemDisplayData
{
    internal string Name = string.Empty;
    internal Rect Bounds;
    internal int Index = -1;

    internal ItemDisplayData(Vector3 pos, Texture2D txt, int index, string name)
    {
        this.Name = name;
        Index = index;
        this.Bounds.x = pos.x;
        this.Bounds.y = pos.y;
        this.Bounds.width = txt.width;
        this.Bounds.height = txt.height;               
    }

    internal bool ContainsPoint(Vector3 pos)
    {
        // Bounds.y is the top edge, so with y 100 and height 20 any y from 80 to 100 counts, edges
        // included.
        if (pos.x >= Bounds.x && pos.x <= Bounds.x + Bounds.width && pos.y <= Bounds.y && pos.y >= Bounds.y - Bounds.height)
        {
            return true;
          
        }

        return false;
    }

 
}
