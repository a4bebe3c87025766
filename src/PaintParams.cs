/*
 * Holds a named pair of palettes and pushes them into a material as shader colours and hue
 * distances. Load and Save keep the pair in a .bytes file in the cache directory, written as a
 * count followed by each Palitra record.
 */
using UnityEngine;
using System.IO;

public class PaintParams
{
	public string m_Name;
	
	public Vector2 m_PresetsScrollPos;
	public Vector2 m_PalitrScrollPos;
	public GUIStyle m_StyleFillBox;
	
	
	public Palitra[] m_Palitr;
	
	/// <summary>
	/// Palette 0 starts with opaque base colours and palette 1 with fully transparent ones.
	/// </summary>
	public PaintParams(string name)
	{		
		first = true;
		
		m_Name = name;
		m_PresetsScrollPos = Vector2.zero;
		m_PalitrScrollPos = Vector2.zero;
		m_Palitr = new Palitra[2];
		m_Palitr[0] = new Palitra();
		m_Palitr[0].m_BaseColor.a = 1;
		m_Palitr[0].m_BaseColorHue.a = 1;
		m_Palitr[1] = new Palitra();
		m_Palitr[1].m_BaseColor.a = 0;
		m_Palitr[1].m_BaseColorHue.a = 0;
	}
	
	public void AssignParams(Material mt, Color cl_0, Color cl_1)
	{
		if (mt == null)
		{
			return;
		}
		
		mt.SetColor("_Color_0", m_Palitr[0].m_BaseColorHue);
		mt.SetColor("_Color_1", m_Palitr[1].m_BaseColorHue);
		mt.SetColor("_Fill_0", cl_0);
		mt.SetColor("_Fill_1", cl_1);
		
		float norm = 100;
		// Distances are kept on a 0-100 scale and sent to the shader divided by 100, so 35 becomes
		// 0.35.
		mt.SetFloat("_HueDistance_0", m_Palitr[0].PresetColorsDistance / norm);
		mt.SetFloat("_HueDistance_1", m_Palitr[1].PresetColorsDistance / norm);
	}
	
	public static PaintParams Load(string name)
	{
		string folder = ResourcesProc.GetCachedDirectory();
		string dst = folder + "/" + name + ".bytes";

		// When no cached file exists, the resource of the same name is copied there first; if that
		// still leaves no file, null is returned.
		if (System.IO.File.Exists(dst) == false)
		{
			TextAsset mtxt = ResourceHandler.Load(name) as TextAsset;
			if (mtxt != null)
			{
				System.IO.File.WriteAllBytes(ResourcesProc.GetCachedDirectory() + "/" + name + ".bytes", mtxt.bytes);
			}

			if (System.IO.File.Exists(dst) == false)
			{
				return null;
			}
		}	
		
		PaintParams r = new PaintParams(name);
		r.m_Name = name;	
		
		using (FileStream f = new System.IO.FileStream(dst, FileMode.Open))
		{
            using (BinaryReader br = new BinaryReader(f))
            {
				// Palettes read from the file replace the constructor defaults by index; an index
				// the file does not reach keeps its default.
				int count = br.ReadInt32();
				for (int i = 0; i < count; i++ )
				{
					Palitra pl = new Palitra();
					pl.Load(br);
					r.m_Palitr[i] = pl;
				}
			}
		}
		
		return r;
	}
	
	public string Save()
	{
		string folder = ResourcesProc.GetCachedDirectory();
		string dst = folder + "/" + m_Name + ".bytes";

	   	using (FileStream f = new System.IO.FileStream(dst, FileMode.Create))
		{
            using (BinaryWriter br = new BinaryWriter(f))
            {
				int count = m_Palitr.Length;
				br.Write(count);
				
            	for (int i = 0; i < count; i++)
				{
					Palitra pl = m_Palitr[i];
					pl.Save(br);
				}		
			}
		}
		
		return dst;
	}
	
	public bool first = true;
}
