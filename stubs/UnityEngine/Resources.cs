// Part of the stand-in for the Unity engine: assets from the Resources/ folder beside the data path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		internal TextAsset(byte[] bytes)
		{
			this.bytes = bytes;
		}

		public byte[] bytes { get; }
		public string text => Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');
	}

	public static class Resources
	{
		// Loaded assets by path: a second load gives the same object, as in the engine.
		internal static readonly List<(string path, Object asset)> cache = new List<(string, Object)>();

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		// <path>.bytes (or .txt when a TextAsset is asked for) is a TextAsset; <path>.txt is a view (a prefab, see ViewLoader);
		// any other asset type is a blank placeholder when a file <path>.* exists. No file: null, as in the engine.
		public static Object Load(string path, Type systemTypeInstance)
		{
			Type type = systemTypeInstance;
			Object found = cache.FirstOrDefault(c => c.path == path && type.IsInstanceOfType(c.asset)).asset;
			if (found != null)
				return found;
			string file = Path.Combine(Application.dataPath, "Resources", path);
			string dir = Path.GetDirectoryName(file);
			Object o = null;
			if (type.IsAssignableFrom(typeof(TextAsset)) && File.Exists(file + ".bytes"))
				o = new TextAsset(File.ReadAllBytes(file + ".bytes"));
			else if (type == typeof(TextAsset) && File.Exists(file + ".txt"))
				o = new TextAsset(File.ReadAllBytes(file + ".txt"));
			else if (type.IsAssignableFrom(typeof(GameObject)) && File.Exists(file + ".txt"))
				o = ViewLoader.Load(file + ".txt");
			else if (!type.IsAbstract && !type.IsAssignableFrom(typeof(GameObject)) && type != typeof(TextAsset) && !typeof(Component).IsAssignableFrom(type)
				&& Directory.Exists(dir) && Directory.GetFiles(dir, Path.GetFileName(file) + ".*").Length > 0)
				o = Placeholder(type, File.ReadAllBytes(Directory.GetFiles(dir, Path.GetFileName(file) + ".*")[0]));
			if (o != null)
			{
				if (!(o is GameObject))
					o.name = Path.GetFileName(path);
				cache.Add((path, o));
			}
			return o;
		}

		// A texture keeps the image bytes and takes its size from a PNG header (else 1x1); other assets are blank.
		internal static Object Placeholder(Type type, byte[] b)
		{
			if (!type.IsAssignableFrom(typeof(Texture2D)))
				return (Object)Activator.CreateInstance(type, true);
			bool png = b.Length > 24 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G';
			Texture2D t = png ? new Texture2D(b[18] << 8 | b[19], b[22] << 8 | b[23]) : new Texture2D(1, 1);
			t.LoadImage(b);
			return t;
		}

		// Editor only: a player gets null, as in the engine.
		public static Object LoadAssetAtPath(string assetPath, Type type)
		{
			return null;
		}

		public static void UnloadAsset(Object assetToUnload)
		{
			cache.RemoveAll(c => c.asset == assetToUnload);
		}

		// Unreferenced assets are left to the garbage collector; the operation is finished at once.
		public static AsyncOperation UnloadUnusedAssets()
		{
			return new AsyncOperation();
		}

		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			List<Object> all = cache.Select(c => c.asset).Where(o => !(o is GameObject)).ToList();
			IEnumerable<GameObject> prefabs = cache.Select(c => c.asset).OfType<GameObject>().SelectMany(p => p.GetComponentsInChildren<Transform>(true)).Select(t => t.gameObject);
			foreach (GameObject g in Engine.objects.Concat(prefabs))
			{
				all.Add(g);
				all.AddRange(g.components);
			}
			return all.Where(type.IsInstanceOfType).Distinct().ToArray();
		}
	}
}
