using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Loads assets by name: from the bundles the start registered (files in the cache folder), else
/// from the Resources folder. Assets that are kept stay in memory, served by name, until removed.
/// </summary>
static class ResourceHandler
{
	/// <summary>
	/// Registered bundles are used only while this is set.
	/// </summary>
	internal static bool forceAssetBundle = false;

	internal static bool wasCheckedFull = false;

	private static Dictionary<string, string> m_AssetPaths = new Dictionary<string, string>();

	private static Dictionary<string, Object> m_Added = new Dictionary<string, Object>();

	private static int m_Loading = 0;

	private static EScreenID m_BaseScreen = EScreenID.invalid;

	/// <summary>
	/// True while a bundle is being read.
	/// </summary>
	internal static bool IsLoading
	{
		get { return m_Loading > 0; }
	}

	internal static void AddAssetPathFile(string name, string path)
	{
		m_AssetPaths[name.ToLower()] = path;
	}

	internal static Object Load(string name)
	{
		return Load(name, null, true);
	}

	internal static Object Load(string name, WrapAssignDelegate wd)
	{
		return Load(name, wd, true);
	}

	/// <summary>
	/// A bundle asset arrives later through wd, and null is returned. Any other asset is returned at
	/// once and, while World.UseResources is set, also handed to wd. With keep it stays in memory.
	/// </summary>
	internal static Object Load(string name, WrapAssignDelegate wd, bool keep)
	{
		string key = name.ToLower();
		Object asset;
		string path;
		if (!m_Added.TryGetValue(key, out asset) && forceAssetBundle && m_AssetPaths.TryGetValue(key, out path))
		{
			m_Loading++;
			ResourceEntry entry = new ResourceEntry();
			entry.name = key;
			entry.key = "file://" + ResourcesProc.GetCachedDirectory() + "/" + path;
			entry.isFlagged = true;
			entry.assign = new WrapAssignDelegate(OnBundleLoaded, wd);
			World.Instance.StartCoroutine(World.LoadByLink(entry));
			return null;
		}
		if (asset == null)
		{
			asset = Resources.Load(name);
			if (keep && asset != null)
			{
				m_Added[key] = asset;
			}
		}
		if (World.UseResources && wd != null && wd.Callback != null)
		{
			wd.Callback(asset, wd);
		}
		return asset;
	}

	private static void OnBundleLoaded(Object asset, WrapAssignDelegate wd)
	{
		m_Loading--;
		WrapAssignDelegate caller = (WrapAssignDelegate)wd.m_Params;
		if (caller != null && caller.Callback != null)
		{
			caller.Callback(asset, caller);
		}
	}

	internal static Object LoadRs(string name, bool keep)
	{
		return Load(name, null, keep);
	}

	/// <summary>
	/// Keeps an asset read from a bundle.
	/// </summary>
	internal static void AddKept(Object asset)
	{
		if (asset != null)
		{
			m_Added[asset.name.ToLower()] = asset;
		}
	}

	/// <summary>
	/// Frees every kept asset, telling removed of each one.
	/// </summary>
	internal static void RemoveAllAdded(EventHandler removed)
	{
		List<Object> assets = new List<Object>(m_Added.Values);
		m_Added.Clear();
		if (removed != null)
		{
			foreach (Object asset in assets)
			{
				removed(asset, EventArgs.Empty);
			}
		}
	}

	/// <summary>
	/// Kept assets belong to the base screen (village or mansion) they were loaded on, and are freed
	/// when the player moves to the other one.
	/// </summary>
	internal static void SetBaseScreen(EScreenID id)
	{
		if (id != m_BaseScreen)
		{
			m_BaseScreen = id;
			RemoveAllAdded(null);
		}
	}

	internal static Material CreateMaterial(Shader shader)
	{
		return new Material(shader);
	}

	internal static Material LoadMaterial()
	{
		return CreateMaterial(Shader.Find("Unlit/Transparent Colored"));
	}
}
