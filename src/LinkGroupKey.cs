/*
 * Parses a dotted four-part version string into bytes so that versions compare as packed integers;
 * ToString returns the text as given.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

partial class LinkGroupKey
{
    byte[] _nums = new byte[4];
    string _vers = string.Empty;

    internal LinkGroupKey(string str_v)
    {      
        _vers = str_v;

        // The string needs at least four parts, each from 0 to 255, or parsing throws; parts after
        // the fourth are ignored.
        string[] arr = str_v.Split('.');

        for (int i = 0; i < _nums.Length; i++)
        {
            _nums[i] = byte.Parse(arr[_nums.Length - 1 - i]);        
        }
    }

    public override string ToString()
    {
        return _vers;       
    }

    /// <summary>
    /// The four numbers as one value, the first of the version string in the highest byte.
    /// </summary>
    internal int GetIntValue()
    {
        return (_nums[3] << 24) | (_nums[2] << 16) | (_nums[1] << 8) | _nums[0];
    }

    public static bool operator >(LinkGroupKey a, LinkGroupKey b)
    {
        return a.GetIntValue() > b.GetIntValue();
    }

    public static bool operator <(LinkGroupKey a, LinkGroupKey b)
    {
        return a.GetIntValue() < b.GetIntValue();
    }
   

    
}
