/*
 * Keeps a debug and a release copy of each client setting and stores them in a binary file, with
 * the public m_Debug flag choosing which copy every paired property reads and writes. Read is the
 * only way to get an instance, since the constructor is private; it loads the asset, fills both
 * copies in a fixed field order and, in the editor only, reads two trailing paths. SaveForEditor
 * writes that same order in full, while SaveForGame writes a trimmed file for the built game and
 * leaves out the paths; Save runs both. Any change to the field order must be made in Read and in
 * both save methods together.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

public class GameConfig
{
	private Dictionary<string, string>	m_Hosts_debug	= new Dictionary<string, string>();
	private Dictionary<string, string>	m_Hosts_release	= new Dictionary<string, string>();
	
	private string	m_ActiveHost_debug		= string.Empty;
	private string	m_ActiveHost_release	= string.Empty;
	
	private string	m_Version_debug			= string.Empty;
	private string	m_Version_release		= string.Empty;
	
	private int		m_Referer_debug			= 0;
	private int		m_Referer_release		= 0;
	
	private string	m_Mail_debug			= string.Empty;
	private string	m_Mail_release			= string.Empty;
	
	private string	m_PackageName_release	= string.Empty;
	private string	m_PackageName_debug		= string.Empty;
	
	private int		m_VersionCode			= 0;
	
	/// <summary>
	/// Defaults to true, so a config read from an empty asset exposes the debug copies; Read
	/// overwrites it from the file.
	/// </summary>
	public bool		m_Debug					= true;
	
	/// <summary>
	/// Filled by Read only outside play mode and written only by SaveForEditor, so both stay empty
	/// in a running game.
	/// </summary>
	public string	m_obfusc_path			= string.Empty;
	public string	sign_path				= string.Empty;
	
	private GameConfig()
	{
	}
	
	public int VersionCode
	{
		get { return m_VersionCode; }
		set { m_VersionCode = value; }
	}
	
	public string Mail
	{
		get	{ return m_Debug ? m_Mail_debug : m_Mail_release; }
		set	{
				if (m_Debug)	m_Mail_debug	= value;
				else			m_Mail_release	= value;
			}
	}
	
	public string PackageName
	{
		get	{ return m_Debug ? m_PackageName_debug : m_PackageName_release; }
		set	{
				if (m_Debug)	m_PackageName_debug		= value;
				else			m_PackageName_release	= value;
			}
	}
	
	public string Version
	{
		get	{ return m_Debug ? m_Version_debug : m_Version_release; }
		set	{
				if (m_Debug)	m_Version_debug		= value;
				else			m_Version_release	= value;
			}
	}
	
	public int Referer
	{
		get	{ return m_Debug ? m_Referer_debug : m_Referer_release; }
		set	{
				if (m_Debug)	m_Referer_debug		= value;
				else			m_Referer_release	= value;
			}
	}
	
	public string ActiveHost
	{
		get	{ return m_Debug ? m_ActiveHost_debug : m_ActiveHost_release;	}
		set	{
				if (m_Debug)	m_ActiveHost_debug		= value;
				else			m_ActiveHost_release	= value;
			}
	}
	
	public Dictionary<string, string> Hosts
	{
		// Returns the dictionary of the selected mode itself, so edits through it change what the
		// save methods write.
		get	{ return m_Debug ? m_Hosts_debug : m_Hosts_release; }
		set {
				if (m_Debug)	m_Hosts_debug	= value;
				else			m_Hosts_release	= value;
			}
	}
	
	public static GameConfig Read()
	{
		GameConfig gc = new GameConfig();
		
		TextAsset config = null;
		
		// In play mode the file is found by its Resources name, where SaveForGame writes; outside
		// play mode it is the full copy written by SaveForEditor.
		if(Application.isPlaying)	config = (TextAsset)Resources.Load("config",typeof(TextAsset));
		else						config = (TextAsset)Resources.LoadAssetAtPath("Assets/config/config.bytes", typeof(TextAsset));
		
		// A missing asset yields null, whereas an empty one yields a default instance.
		if (config == null)
		{
			Debug.LogError(" TextAsset config = (TextAsset)Resources.Load(\"config\"); --- FAIL ");
			return null;
		}
		
		if (config.bytes.Length == 0)
			return gc;
		
		try
		{
			MemoryStream istrm = new MemoryStream(config.bytes);
			if (config.bytes.Length == 0)	return gc;
			
			BinaryReader reader = new BinaryReader(istrm);
			gc.m_Version_debug		= reader.ReadString();
			gc.m_Version_release	= reader.ReadString();
			
			gc.m_Referer_debug		= reader.ReadInt32();
			gc.m_Referer_release	= reader.ReadInt32();
			
			gc.m_Mail_debug			= reader.ReadString();
			gc.m_Mail_release		= reader.ReadString();
			
			gc.m_PackageName_debug	= reader.ReadString();
			gc.m_PackageName_release= reader.ReadString();
			
			gc.m_Debug				= reader.ReadBoolean();
			// Assigned through the property after m_Debug has been read, so the host lands in the
			// copy of the mode just loaded and the other mode's active host stays empty.
			gc.ActiveHost			= reader.ReadString();
			
			int count				= reader.ReadInt32();
			
			for (int i = 0; i < count; i++)
			{
				string key		= reader.ReadString();
				string value	= reader.ReadString();
				
				// Dictionary.Add throws on a repeated key; the catch then leaves every later field
				// at its default and returns the partly filled instance.
				gc.m_Hosts_debug.Add(key, value);
			}
			
			count					= reader.ReadInt32();
			
			for (int i = 0; i < count; i++)
			{
				string key		= reader.ReadString();
				string value	= reader.ReadString();
				
				gc.m_Hosts_release.Add(key, value);
			}
			
			// Files made by SaveForGame end after the host lists, so the two paths are read only
			// in the editor, where the file comes from SaveForEditor.
			if (!Application.isPlaying)
			{
				gc.m_obfusc_path	= reader.ReadString();
				gc.sign_path		= reader.ReadString();
			}
			
			reader.Close();
			istrm.Close();
			istrm.Dispose();
			istrm = null;
		}
		catch(Exception excn)
		{
			ErrorReporter.SentFormattedMSG("Config: " + excn.Message, string.Empty);
		}
		
		return gc;
	}
	
	public void SaveForGame()
	{
		string file_name = Application.dataPath + "/Resources/config.bytes";
		using (FileStream stream = new FileStream(file_name, FileMode.Create))
		{
			using (BinaryWriter writer = new BinaryWriter(stream))
			{
				// In debug mode both copies are kept; in release mode the debug strings are
				// written empty and its referer as 0, so the built file carries only release
				// values. A literal 0 is written as an Int32, matching ReadInt32.
				if(m_Debug)
				{
					writer.Write(m_Version_debug);
					writer.Write(m_Version_release);
					
					writer.Write(m_Referer_debug);
					writer.Write(m_Referer_release);
					
					writer.Write(m_Mail_debug);
					writer.Write(m_Mail_release);
					
					writer.Write(m_PackageName_debug);
					writer.Write(m_PackageName_release);
				}
				else
				{
					writer.Write(string.Empty);
					writer.Write(m_Version_release);
					
					writer.Write(0);
					writer.Write(m_Referer_release);
					
					writer.Write(string.Empty);
					writer.Write(m_Mail_release);
					
					writer.Write(string.Empty);
					writer.Write(m_PackageName_release);
				}
				
				writer.Write(m_Debug);
				writer.Write(ActiveHost);
				
				if(m_Debug)
				{
					writer.Write(m_Hosts_debug.Count);
					foreach (KeyValuePair<string, string> pair in m_Hosts_debug)
					{
						writer.Write(pair.Key);
						writer.Write(pair.Value);
					}
					writer.Write(0);
				}
				else
				{
					// Release gets no debug hosts and at most the active host's entry: ActiveHost
					// "a" with release hosts {a:x, b:y} writes 0, then 1, "a", "x", and Read then
					// finds only {a:x}.
					writer.Write(0);
					if (m_Hosts_release.ContainsKey(ActiveHost))
					{
						writer.Write(1);
						string value = m_Hosts_release[ActiveHost];
						writer.Write(ActiveHost);
						writer.Write(value);
					}
					else	writer.Write(0);
				}
			}
		}
	}
	
	public void SaveForEditor()
	{
		string file_name = Application.dataPath + "/config/config.bytes";
		using (FileStream stream = new FileStream(file_name, FileMode.Create))
		{
			using (BinaryWriter writer = new BinaryWriter(stream))
			{
				writer.Write(m_Version_debug);
				writer.Write(m_Version_release);
				
				writer.Write(m_Referer_debug);
				writer.Write(m_Referer_release);
				
				writer.Write(m_Mail_debug);
				writer.Write(m_Mail_release);

				writer.Write(m_PackageName_debug);
				writer.Write(m_PackageName_release);

				writer.Write(m_Debug);
				writer.Write(ActiveHost);
				
				writer.Write(m_Hosts_debug.Count);
				foreach (KeyValuePair<string, string> pair in m_Hosts_debug)
				{
					writer.Write(pair.Key);
					writer.Write(pair.Value);
				}

				writer.Write(m_Hosts_release.Count);
				foreach (KeyValuePair<string, string> pair in m_Hosts_release)
				{
					writer.Write(pair.Key);
					writer.Write(pair.Value);
				}
				
				writer.Write(m_obfusc_path);
				writer.Write(sign_path);
			}
		}
		
		GUI.changed = true;
	}
	
	public void Save()
	{
		SaveForGame();
		SaveForEditor();
	}
}
