/*
 * A clickable component switches to a configured screen through World.AssignScreen. A serializable
 * twin holds the same settings and can round-trip them through binary or semicolon-separated text.
 * Its writers and readers share one field order: screen id, use, destroy-previous, save-previous.
 * m_Dialog is in neither format.
 */
using System.IO;
using System;

using UnityEngine;
using System.Text;

internal class GotoSubScene : MonoBehaviour
{
    public EScreenID m_Screen;

    public bool m_Use = true;

    public bool m_DestroyPrev = true;

    public bool m_SavePrev = true;

    public bool m_Dialog = false;

    /// <summary>
    /// A tap on the building opens its screen; with m_SavePrev the screen left is kept for Back.
    /// </summary>
    private void OnClick()
    {
        if (m_Use)
        {
            World.AssignScreen(m_Screen, m_SavePrev ? new ScreenState() : null, null, m_Dialog, m_DestroyPrev);
        }
    }
}

[Serializable]
class GotoSubSceneEx
{
	[SerializeField] public EScreenID m_Screen;
	[SerializeField] public bool m_Use = true;
	[SerializeField] public bool m_DestroyPrev = true;
	[SerializeField] public bool m_SavePrev = true;
	[SerializeField] public bool m_Dialog = false;


	internal void WriteBinary(BinaryWriter bw)
	{
		bw.Write((int)m_Screen);
		bw.Write(m_Use);
		bw.Write(m_DestroyPrev);
		bw.Write(m_SavePrev);
	}

	internal void AppendTo(StringBuilder bw)
	{
		// Each value ends with a semicolon, so splitting on ';' gives one entry per field.
		// ParseFrom reads four of them and advances begin past them.
		bw.Append(((int)m_Screen).ToString() + ";");
		bw.Append(m_Use.ToString() + ";");
		bw.Append(m_DestroyPrev.ToString() + ";");
		bw.Append(m_SavePrev.ToString() + ";");
	}

	internal  void ParseFrom(string[] arr, ref int begin)
	{
		// bool.Parse accepts the True/False text that bool.ToString writes.
		m_Screen = (EScreenID)(int.Parse(arr[begin++]));
		m_Use = bool.Parse(arr[begin++]);
		m_DestroyPrev = bool.Parse(arr[begin++]);
		m_SavePrev = bool.Parse(arr[begin++]);
	}

	internal void ReadBinary(BinaryReader bw)
	{
		m_Screen = (EScreenID)bw.ReadInt32();
		m_Use = bw.ReadBoolean();
		m_DestroyPrev = bw.ReadBoolean();
		m_SavePrev = bw.ReadBoolean();
	}

}
