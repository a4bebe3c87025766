/*
 * Serializable pairing of a building type with a linked object's name.
 */
using System;
using UnityEngine;

[Serializable]
internal class BuildingInfo
{
    public EBuildings m_BuildType;
    public String m_NameLinkedObj;

    public BuildingInfo()
    {
    }
}
