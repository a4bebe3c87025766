/*
 * Logs Unity objects that appeared since a baseline. Setting checkNow makes the next Update take
 * one snapshot of all loaded objects, keyed by hash code. The first snapshot becomes the baseline,
 * and later ones log each object whose hash code is missing from it. The baseline is never
 * replaced.
 */
using System;
using System.Collections.Generic;

using UnityEngine;



public class MemoryAnalizer : MonoBehaviour
{
    public bool checkNow;
    
    private Dictionary<int, string> OldKeys = new Dictionary<int, string>();
    private Dictionary<int, string> nowKeys = new Dictionary<int, string>();

    void Update()
    {
        if (checkNow)
        {
            checkNow = false;
            GetInstances();
        }
    }

    void GetInstances()
    {
        nowKeys = new Dictionary<int, string>();
        UnityEngine.Object[] objs = Resources.FindObjectsOfTypeAll(typeof(UnityEngine.Object));

            Debug.LogWarning("################################## ");
        
        for (int i = 0; i < objs.Length; i++)
        {
            if(!nowKeys.ContainsKey( objs[i].GetHashCode() ))
                nowKeys.Add(objs[i].GetHashCode(),    objs[i].name + " " + objs[i].GetType().ToString()); 
            
            if((OldKeys.Count > 0) && (!OldKeys.ContainsKey( objs[i].GetHashCode() )))
                Debug.LogWarning(">>> " + objs[i].name + "   " +  objs[i].GetType().ToString());
        }

        
            Debug.LogWarning("################################## ");
        
        if(OldKeys.Count == 0)
            OldKeys = nowKeys;
    }
}
