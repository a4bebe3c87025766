/*
 * Serializable record of a name and two positions that can be written to and read from a binary
 * stream or appended to text as semicolon-separated fields.
 */
#region using

using System.Text;
using UnityEngine;
using System.IO;

#endregion

[System.Serializable]
internal class TextureData
{
    #region internal fields

    [SerializeField] internal string m_Name = string.Empty;
    [SerializeField] internal Vector3 m_Pos = Vector3.zero;
    [SerializeField] internal Vector3 m_PosSpot = Vector3.zero;
  
    #endregion

    #region internal methods

    internal void WriteTo(BinaryWriter bw)
    {
        bw.Write(m_Name);
        bw.Write(m_Pos.x);
        bw.Write(m_Pos.y);
        bw.Write(m_Pos.z);
        bw.Write(m_PosSpot.x);
        bw.Write(m_PosSpot.y);
        bw.Write(m_PosSpot.z);

    }

    internal void AppendTo(StringBuilder bw)
    {
        bw.Append(m_Name + ";");
        // Floats use the current culture's ToString, so the decimal separator may be a comma;
        // every field, the last included, ends with a semicolon.
        bw.Append(m_Pos.x.ToString() + ";");
        bw.Append(m_Pos.y.ToString() + ";");
        bw.Append(m_Pos.z.ToString() + ";");

        bw.Append(m_PosSpot.x.ToString() + ";");
        bw.Append(m_PosSpot.y.ToString() + ";");
        bw.Append(m_PosSpot.z.ToString() + ";");

    }

    /// <summary>
    /// Must read in WriteTo's order: a length-prefixed string, then six floats for m_Pos and
    /// m_PosSpot.
    /// </summary>
    internal void ReadFrom(BinaryReader br)
    {
        m_Name = br.ReadString();
        m_Pos = Vector3.zero;
        m_Pos.x = br.ReadSingle();
        m_Pos.y = br.ReadSingle();
        m_Pos.z = br.ReadSingle();
        m_PosSpot = Vector3.zero;
        m_PosSpot.x = br.ReadSingle();
        m_PosSpot.y = br.ReadSingle();
        m_PosSpot.z = br.ReadSingle();
    }
    #endregion
}
