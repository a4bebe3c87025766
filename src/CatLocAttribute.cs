/*
 * Attribute carrying a single category string given to its constructor.
 */
using UnityEngine;
using System;

public class CatLocAttribute : Attribute
{
    public string Category;

    public CatLocAttribute(string val)
    {
        this.Category = val;
    }
}
