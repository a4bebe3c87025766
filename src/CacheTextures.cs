/*
 * Serializable holder for a list of texture names.
 */
using UnityEngine;
using System;

[Serializable]
internal class CacheTextures
{
    [SerializeField]
    internal string[] m_TextureNames;

    public CacheTextures()
    {
    }
}
