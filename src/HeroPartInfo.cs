/*
 * Serializable record pairing a gender, race and part type with a background texture.
 */
using System;
using UnityEngine;

[Serializable]
public class HeroPartInfo
{
    public EGender m_Gender;
    public ERace m_Race;
    public ETypePart m_TypePart;
    public Texture2D m_Background;

    public HeroPartInfo()
    {
    }
}
