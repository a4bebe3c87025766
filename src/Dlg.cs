using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Message boxes over the DialogHandler view. Open boxes are kept by window id; a numbered box takes
/// its icon, texts, buttons and sound from the "Dialogs" data file, one "id;icon;message id;caption
/// id;buttons;sound" line each, the texts as locale ids and the buttons as EButton names split by ','.
/// </summary>
static class Dlg
{
	internal static Dictionary<int, GameObject> DialogListNGUI = new Dictionary<int, GameObject>();

	/// <summary>
	/// Every dialog placed in front of the others, for GetZorder. Destroyed entries turn null.
	/// </summary>
	internal static List<GameObject> m_ZOrderList = new List<GameObject>();

	private static Dictionary<int, string[]> m_Dialogs;

	internal static WrapWndParams GetWndParams(int id, ButtonResultHandler handler)
	{
		if (m_Dialogs == null)
		{
			LoadDialogs();
		}
		WrapWndParams p = new WrapWndParams(id);
		p.ResultHandler = handler;
		string[] fields;
		if (m_Dialogs.TryGetValue(id, out fields) && fields.Length > 5)
		{
			p.IconName = fields[1];
			p.Message = Locale.GetText(int.Parse(fields[2]));
			p.Caption = Locale.GetText(int.Parse(fields[3]));
			p.Buttons = new ArrayList();
			foreach (string b in fields[4].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
			{
				p.Buttons.Add((EButton)Enum.Parse(typeof(EButton), b.Trim()));
			}
			p.sound = (EDialogSound)Enum.Parse(typeof(EDialogSound), fields[5].Trim());
		}
		return p;
	}

	private static void LoadDialogs()
	{
		m_Dialogs = new Dictionary<int, string[]>();
		TextAsset data = ResourceHandler.Load("Dialogs") as TextAsset;
		if (data == null)
		{
			Debug.LogError("Dialogs data not found");
			return;
		}
		foreach (string line in data.text.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
		{
			string[] fields = line.Split(';');
			int id;
			if (int.TryParse(fields[0], out id))
			{
				m_Dialogs[id] = fields;
			}
		}
	}

	internal static GameObject ShowDialogWindowNGUI(int id)
	{
		return ShowDialogWindowNGUI(id, null, null);
	}

	internal static GameObject ShowDialogWindowNGUI(int id, ButtonResultHandler handler)
	{
		return ShowDialogWindowNGUI(id, null, handler);
	}

	internal static GameObject ShowDialogWindowNGUI(int id, Dictionary<string, string> values)
	{
		return ShowDialogWindowNGUI(id, values, null);
	}

	/// <summary>
	/// Each value replaces its "&amp;key" token in the caption.
	/// </summary>
	internal static GameObject ShowDialogWindowNGUI(int id, Dictionary<string, string> values, ButtonResultHandler handler)
	{
		WrapWndParams p = GetWndParams(id, handler);
		if (values != null)
		{
			p.Values = new Dictionary<string, object>();
			foreach (KeyValuePair<string, string> v in values)
			{
				p.Values.Add(v.Key, v.Value);
			}
		}
		return ShowDialogWindowNGUI(p);
	}

	/// <summary>
	/// The box opens in front of every dialog already open and is registered under its WindowId, so
	/// a later box with the same id takes the registration over.
	/// </summary>
	internal static GameObject ShowDialogWindowNGUI(WrapWndParams p)
	{
		GameObject go = World.CreateDialog("GUIInterface/GUIDialog", "GUIDialog", true);
		go.GetComponent<DialogHandler>().SetWndParams(p);
		DialogListNGUI[p.WindowId] = go;
		m_ZOrderList.Add(go);
		return go;
	}

	internal static GameObject GetDialogWnd(int id)
	{
		GameObject go;
		if (DialogListNGUI.TryGetValue(id, out go) && go != null)
		{
			return go;
		}
		return null;
	}

	internal static void RegisterDialog(int id, GameObject go)
	{
		DialogListNGUI[id] = go;
	}

	internal static void UnRegisterDialog(int id)
	{
		DialogListNGUI.Remove(id);
	}

	internal static void RemoveDialog(int id)
	{
		GameObject go = GetDialogWnd(id);
		DialogListNGUI.Remove(id);
		if (go != null)
		{
			UnityEngine.Object.Destroy(go);
		}
	}

	internal static void RemoveAllDialogs()
	{
		foreach (GameObject go in DialogListNGUI.Values)
		{
			if (go != null)
			{
				UnityEngine.Object.Destroy(go);
			}
		}
		DialogListNGUI.Clear();
	}

	/// <summary>
	/// Drops the entries of dialogs destroyed elsewhere first.
	/// </summary>
	internal static bool ContainsOpenedDialogs()
	{
		List<int> dead = new List<int>();
		foreach (KeyValuePair<int, GameObject> d in DialogListNGUI)
		{
			if (d.Value == null)
			{
				dead.Add(d.Key);
			}
		}
		foreach (int id in dead)
		{
			DialogListNGUI.Remove(id);
		}
		return DialogListNGUI.Count > 0;
	}

	/// <summary>
	/// Escape goes to the frontmost open dialog only, which decides itself whether it closes.
	/// </summary>
	internal static void OnEscape()
	{
		GameObject front = null;
		foreach (GameObject go in DialogListNGUI.Values)
		{
			if (go != null && (front == null || go.transform.localPosition.z < front.transform.localPosition.z))
			{
				front = go;
			}
		}
		if (front != null)
		{
			front.SendMessage("OnGlobalEscapeClick", SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// Depth of the frontmost dialog other than go (lower z is nearer), 0 when there is none.
	/// </summary>
	internal static float GetZorder(GameObject go)
	{
		float z = 0f;
		m_ZOrderList.RemoveAll(d => d == null);
		foreach (GameObject d in m_ZOrderList)
		{
			if (d != go && d.transform.localPosition.z < z)
			{
				z = d.transform.localPosition.z;
			}
		}
		return z;
	}
}
