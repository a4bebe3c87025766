/*
 * Prepares the local asset-bundle cache. InitBundles forces a garbage collection and starts the
 * LoadBundles coroutine. LoadBundles waits briefly for Unity's Caching system, stores the caller's
 * completion callback and calls FinishCrym, which marks the network busy, fires that callback and
 * destroys this GameObject. Static helpers work in the temporary cache directory: they register
 * bundle/path pairs from semicolon-separated lines and read the last update stamp.
 * CheckAllResources also checks that every bundle named in list_bundles.txt has a matching .u3d
 * file and deletes the unlisted ones.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Debug = UnityEngine.Debug;

#endregion

public class ResourcesProc : MonoBehaviour
{
	internal const int ReadyStateId = 3;
	private GameObject hero;
	private EventHandler OnLocalCrasheFinishedEvent;

	private void Start()
	{
	}

	public void InitBundles(WrapData wd)
	{
		if (World.UseDebugLog)
		{
			Debug.LogWarning("===================================================== InitBundles");
		}
		GC.Collect();
		// The coroutine is started by its string name, so the WrapData reaches LoadBundles as its
		// single object argument, and the string must match that method name exactly.
		StartCoroutine("LoadBundles", wd);
	}

	internal static void RegisterBundlesFromText(string text)
	{
		// Windows line breaks become '$' so that one Split cuts the whole text. Lines broken by a
		// bare "\n" stay joined. Each piece is read as "name;path", and index 1 is taken without a
		// length check.
		string text2 = text.Replace("\r\n", "$");
		string[] array = text2.Split(new char[]
		{
			'$'
		});
		foreach (string text3 in array)
		{
			string[] array3 = text3.Split(new char[]
			{
				';'
			});
			ResourceHandler.AddAssetPathFile(array3[0], array3[1]);
		}
	}

	internal static void LoadBundleListFromFile()
	{
		// Reads the same list_bundles.txt that CheckAllResources checks, one "bundle;path" pair
		// per line.
		using (StreamReader streamReader = new StreamReader(ResourcesProc.GetCachedDirectory() + "/list_bundles.txt"))
		{
			while (!streamReader.EndOfStream)
			{
				string text = streamReader.ReadLine();
				string[] array = text.Split(new char[]
				{
					';'
				});
				ResourceHandler.AddAssetPathFile(array[0], array[1]);
			}
		}
	}

	internal static bool IsBundleSkipped(string str)
	{
		return false;
	}

	private IEnumerator LoadBundles(object obj)
	{
		yield return new WaitForSeconds(0.1f);
		int retryCount = 10;
		// Polls at most ten times at half-second steps, about 5 seconds. Because retryCount--
		// tests the values 10 down to 1, it then carries on whether or not Caching.ready ever
		// became true.
		while (retryCount-- > 0 && !Caching.ready)
		{
			yield return new WaitForSeconds(0.5f);
		}
		int lastWebResVersion = PlayerPrefs.GetInt("LAST_WEB_RES_VER", 0);
		WrapData wrapData = (WrapData)obj;
		// The callback must be stored before FinishCrym runs, because FinishCrym invokes it.
		this.OnLocalCrasheFinishedEvent = wrapData.Completed;
		yield return new WaitForSeconds(0.1f);
		ResourceHandler.wasCheckedFull = false;
		this.FinishCrym();
		yield return 0;
		yield break;
	}

	private void FinishCrym()
	{
		World.IsNetworkBusy = true;
		if (this.OnLocalCrasheFinishedEvent != null)
		{
			this.OnLocalCrasheFinishedEvent(null, null);
		}
		// Destroying the GameObject makes each ResourcesProc single-use once loading has finished.
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public static string GetAssetPathListFileName()
	{
		return "pathlist.txt";
	}

	internal static string GetLastUpdateFileName()
	{
		return "last_update.txt";
	}

	internal static string GetBundleListFileName()
	{
		return "list_bundles.txt";
	}

	internal static string GetTaskListFileName()
	{
		return "tasklist.txt";
	}

	public static string GetCachedDirectory()
	{
		return Application.temporaryCachePath;
	}

	/// <summary>
	/// Returns the first line of last_update.txt, or an empty string when the file is absent.
	/// </summary>
	internal static string ReadLastUpdateTime()
	{
		string result = string.Empty;
		string text = ResourcesProc.GetCachedDirectory() + "/" + ResourcesProc.GetLastUpdateFileName();
		if (!File.Exists(text))
		{
			if (World.UseDebugLog)
			{
				Debug.LogError("File Not Exist: " + text);
			}
			return result;
		}
		using (FileStream fileStream = new FileStream(text, FileMode.Open))
		{
			using (StreamReader streamReader = new StreamReader(fileStream))
			{
				result = streamReader.ReadLine();
			}
		}
		return result;
	}

	/// <summary>
	/// Returns false with an empty stamp when the bundle list is missing. It returns false as soon
	/// as one listed bundle has no cached file, before anything is deleted. Only when every listed
	/// bundle is found does it delete the leftover .u3d files and return true.
	/// </summary>
	internal static bool CheckAllResources(out string last_up_time)
	{
		last_up_time = ResourcesProc.ReadLastUpdateTime();
		string path = ResourcesProc.GetCachedDirectory() + "/" + ResourcesProc.GetBundleListFileName();
		if (!File.Exists(path))
		{
			last_up_time = string.Empty;
			return false;
		}
		Dictionary<string, FileInfo> dictionary = new Dictionary<string, FileInfo>();
		DirectoryInfo directoryInfo = new DirectoryInfo(ResourcesProc.GetCachedDirectory());
		FileInfo[] files = directoryInfo.GetFiles();
		for (int i = 0; i < files.Length; i++)
		{
			// The key is the file name without its extension, lowercased, so "Town.u3d" is keyed
			// as "town" and matches a list entry "TOWN". Only .u3d files are kept.
			string text = files[i].Name.Replace(files[i].Extension, string.Empty);
			if (files[i].Extension == ".u3d")
			{
				dictionary.Add(text.ToLower(), files[i]);
			}
		}
		Dictionary<string, int> dictionary2 = new Dictionary<string, int>();
		using (FileStream fileStream = new FileStream(path, FileMode.Open))
		{
			using (StreamReader streamReader = new StreamReader(fileStream))
			{
				while (!streamReader.EndOfStream)
				{
					string text2 = streamReader.ReadLine();
					string[] array = text2.Split(new char[]
					{
						';'
					});
					string text = array[0].ToLower();
					// Repeated names in the list collapse to one entry. Only the keys are used,
					// and the value 0 is never read.
					if (!dictionary2.ContainsKey(text))
					{
						dictionary2.Add(text, 0);
					}
				}
			}
		}
		foreach (KeyValuePair<string, int> keyValuePair in dictionary2)
		{
			// Matched files are removed from the dictionary, so after this loop it holds only
			// cached bundles that are not in the list.
			if (dictionary.ContainsKey(keyValuePair.Key))
			{
				dictionary.Remove(keyValuePair.Key);
			}
			else
			{
				if (World.UseDebugLog)
				{
					Debug.LogError("file not found  " + keyValuePair.Key);
				}
				return false;
			}
		}
		foreach (KeyValuePair<string, FileInfo> keyValuePair2 in dictionary)
		{
			// Any leftover file named list_bundles.u3d is spared. Every other unlisted bundle is
			// deleted from disk.
			if (!(keyValuePair2.Key == "list_bundles"))
			{
				File.Delete(keyValuePair2.Value.FullName);
			}
		}
		return true;
	}
}
