// Part of the stand-in for the Unity engine: base of all engine objects (==null after Destroy, Instantiate, Destroy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum HideFlags { None = 0 }

	public class Object
	{
		static int lastId;
		int instanceId = ++lastId;
		internal bool destroyed;
		string objectName;

		public virtual string name { get { return objectName; } set { objectName = value; } }
		public HideFlags hideFlags { get; set; }

		public int GetInstanceID()
		{
			return instanceId;
		}

		public override int GetHashCode()
		{
			return instanceId;
		}

		public override bool Equals(object other)
		{
			return (other == null || other is Object) && this == (Object)other;
		}

		public override string ToString()
		{
			return name + " (" + GetType().Name + ")";
		}

		// A destroyed object compares equal to null and tests false, as in the engine.
		public static bool operator ==(Object a, Object b)
		{
			if (a is null)
				return b is null || b.destroyed;
			if (b is null)
				return a.destroyed;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return o != null;
		}

		// Removed at the end of the frame (or after t seconds of game time).
		public static void Destroy(Object obj, float t = 0f)
		{
			if (obj != null)
				Engine.destroyQueue.Add((obj, Time.time + t));
		}

		public static void DestroyObject(Object obj, float t = 0f)
		{
			Destroy(obj, t);
		}

		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false)
		{
			Engine.DestroyNow(obj);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object copy = Instantiate(original);
			Transform t = copy is GameObject g ? g.transform : (copy as Component)?.transform;
			if (t != null)
			{
				t.position = position;
				t.rotation = rotation;
			}
			return copy;
		}

		// Copies the object tree with its components; references inside the tree point at the copies.
		// Scripts keep their serialized fields (public or [SerializeField]), as the engine does.
		public static Object Instantiate(Object original)
		{
			if (!(original is GameObject) && !(original is Component))
			{
				Object o = (Object)original.MemberwiseClone();
				o.instanceId = ++lastId;
				return o;
			}
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(source, null, map);
			// A clone of a template hidden with SetActiveRecursively(false) comes out shown, as the game's lists expect.
			if (!source.activeSelfValue)
				copy.SetActiveRecursively(true);
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component k)
					CopyFields(k, (Component)pair.Value, map);
			copy.name = source.name + "(Clone)";
			Engine.Activate(copy);
			return map[original];
		}

		static GameObject CopyTree(GameObject s, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject g = new GameObject(s.name, true);
			g.activeSelfValue = s.activeSelfValue;
			g.tag = s.tag;
			g.layer = s.layer;
			g.isStatic = s.isStatic;
			map[s] = g;
			map[s.transform] = g.transform;
			g.transform.SetParentRaw(parent);
			foreach (Component c in s.components)
			{
				if (c is Transform)
					continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.gameObject = g;
				g.components.Add(n);
				map[c] = n;
			}
			foreach (Transform child in s.transform.children)
				CopyTree(child.gameObject, g.transform, map);
			return g;
		}

		static void CopyFields(Component k, Component v, Dictionary<Object, Object> map)
		{
			if (k is Transform kt)
			{
				Transform vt = (Transform)v;
				vt.localPosition = kt.localPosition;
				vt.localRotation = kt.localRotation;
				vt.localScale = kt.localScale;
				return;
			}
			if (k is Behaviour kb)
				((Behaviour)v).enabledValue = kb.enabledValue;
			bool script = k is MonoBehaviour;
			foreach (FieldInfo f in script ? Serialization.Fields(k.GetType()) : EngineFields(k.GetType()))
				f.SetValue(v, script ? Serialization.Copy(f.GetValue(k), map, 0) : Remap(f.GetValue(k), map));
		}

		// Engine components keep all their state.
		static IEnumerable<FieldInfo> EngineFields(Type t)
		{
			for (; t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly)
						yield return f;
		}

		static object Remap(object x, Dictionary<Object, Object> map)
		{
			if (x is Object o && map.TryGetValue(o, out Object m))
				return m;
			if (x is Array a)
				return a.Clone();
			return x;
		}
	}
}
