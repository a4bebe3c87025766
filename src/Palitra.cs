/*
 * Stores a base colour, a colour converted from it, a preset-colour list and a distance, and reads
 * or writes them on a binary stream in one fixed field order.
 */
using UnityEngine;
using System.Collections.Generic;

using System.IO;

public class Palitra
{
	public Color m_BaseColor;
	public Color m_BaseColorHue;
	
	public List<Color> m_PresetColors;
	
	float m_PresetColorsDistance;
	
	public float PresetColorsDistance
	{
		get { return m_PresetColorsDistance; }
		set { m_PresetColorsDistance = value; }
	}
	public int curr_sel;
	
	public Vector2 m_PalitrScrollPos;
	/// <summary>
	/// Five white presets are the default; Load clears them before reading.
	/// </summary>
	public Palitra()
	{
		m_PresetColors = new List<Color>();
		
		m_PalitrScrollPos = new Vector2();
			
		m_PresetColors.Add(Color.white);
		m_PresetColors.Add(Color.white);
		m_PresetColors.Add(Color.white);
		m_PresetColors.Add(Color.white);
		m_PresetColors.Add(Color.white);
	}
	
	/// <summary>
	/// Each colour is read as a, r, g, b floats, the same order Save writes, so the two methods
	/// must change together.
	/// </summary>
	public void Load(BinaryReader br)
	{
		m_PresetColors.Clear();
			
		m_BaseColor = new Color();
		m_BaseColor.a = br.ReadSingle();
		m_BaseColor.r = br.ReadSingle();
		m_BaseColor.g = br.ReadSingle();
		m_BaseColor.b = br.ReadSingle();
		
		m_BaseColorHue = new Color();
		m_BaseColorHue.a = br.ReadSingle();
		m_BaseColorHue.r = br.ReadSingle();
		m_BaseColorHue.g = br.ReadSingle();
		m_BaseColorHue.b = br.ReadSingle();
		
		PresetColorsDistance = br.ReadSingle();
		
		int count = br.ReadInt32();
		for (int i = 0; i < count; i++)
		{
			Color cl = new Color();
			cl.a = br.ReadSingle();
			cl.r = br.ReadSingle();
			cl.g = br.ReadSingle();
			cl.b = br.ReadSingle();
			m_PresetColors.Add(cl);
		}
	}
	
	public void Save(BinaryWriter br)
	{
		br.Write(m_BaseColor.a);
		br.Write(m_BaseColor.r);
		br.Write(m_BaseColor.g);
		br.Write(m_BaseColor.b);
		
		// The converted colour is recomputed from m_BaseColor on each save, so the stored value
		// follows the base colour, not the field's earlier content.
		m_BaseColorHue = ColorConvert.rgb_to_hsv_no_clip(m_BaseColor);
		br.Write(m_BaseColorHue.a);
		br.Write(m_BaseColorHue.r);
		br.Write(m_BaseColorHue.g);
		br.Write(m_BaseColorHue.b);
		
		br.Write(PresetColorsDistance);
		
		// The preset count is written before the colours so Load knows how many to read.
		int count = m_PresetColors.Count;
		br.Write(count);
    	for (int i = 0; i < count; i++)
		{
			Color cl = m_PresetColors[i];
			br.Write(cl.a);
			br.Write(cl.r);
			br.Write(cl.g);
			br.Write(cl.b);
		}		
	}
}
