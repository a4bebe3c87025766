/*
 * Parses one semicolon-separated record made of a screen id, a building type, a count and then
 * entry names.
 */
using System;
using UnityEngine;

[Serializable]
public class BuildingData
{
    public EScreenID m_screen;
    public EBuildings m_TypeBuild;
    public string[] m_EntryNames;
    public int count;

    public void Load(string str)
    {
        // Enum.Parse and int.Parse throw on unknown names or non-numbers.
        string[] strArray = str.Split(';');
        this.m_screen = (EScreenID)Enum.Parse(typeof(EScreenID), strArray[0]);
        this.m_TypeBuild = (EBuildings)Enum.Parse(typeof(EBuildings), strArray[1]);
        this.count = int.Parse(strArray[2]);
        // Names are copied only when strictly more than count fields follow. "A;B;2;x;y" returns
        // here and leaves m_EntryNames unchanged.
        if (strArray.Length - 3 <= this.count)
            return;
        this.m_EntryNames = new string[this.count];
        for (int index = 0; index < this.count; ++index)
            this.m_EntryNames[index] = strArray[index + 3];
    }
}
