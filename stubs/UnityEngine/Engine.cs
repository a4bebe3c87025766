// Part of the stand-in for the Unity engine: the frame loop and script calls, driven by the host program and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public const float FrameTime = 1f / 30f;
		// How long one frame waits for pending WWW replies.
		public static TimeSpan HttpTimeout = TimeSpan.FromSeconds(20);
		// Exceptions thrown by game code during engine calls; they are logged and the frame goes on, as in the engine.
		public static readonly List<Exception> Exceptions = new List<Exception>();

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
		internal static bool quitRequested;
		static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();

		public static bool IsQuitting { get; private set; }

		// The scene's root objects (for the host's "show").
		public static GameObject[] Roots => objects.Where(g => g.transform.parent == null).ToArray();

		// dataPath: the folder holding Resources/. userPath: where PlayerPrefs and the caches go (default dataPath/PlayerData).
		public static void Init(string dataPath, string userPath = null)
		{
			// What is left of an earlier run is destroyed as at the end of a program.
			foreach (GameObject g in Roots)
				DestroyNow(g);
			foreach (GameObject g in objects)
				foreach (Component c in g.components)
					c.destroyed = g.destroyed = true;
			objects.Clear();
			behaviours.Clear();
			coroutines.Clear();
			destroyQueue.Clear();
			Exceptions.Clear();
			quitRequested = IsQuitting = false;
			Time.Reset();
			Input.Reset();
			Resources.cache.Clear();
			WWW.pending.Clear();
			Application.dataPath = Path.GetFullPath(dataPath);
			Application.persistentDataPath = Path.GetFullPath(userPath ?? Path.Combine(dataPath, "PlayerData"));
			Application.temporaryCachePath = Path.Combine(Application.persistentDataPath, "Cache");
			Directory.CreateDirectory(Application.temporaryCachePath);
			PlayerPrefs.Load(Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"));
		}

		// Set by the host: true while the game awaits a reply that its own transport fetches.
		public static Func<bool> Busy;

		// The key is down (and released) during the next frame.
		public static void PressKey(KeyCode key)
		{
			Input.next.Add(key);
		}

		// The pointer (mouse or finger) is at that screen point from now on.
		public static void Point(Vector3 screen)
		{
			Input.mousePosition = screen;
		}

		// Frames for that long of game time; before each frame the pending WWW replies are awaited.
		public static void Run(float seconds)
		{
			int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
			DateTime limit = DateTime.UtcNow + HttpTimeout;
			for (int i = 0; i < frames && !IsQuitting; i++)
			{
				WWW.AwaitPending(HttpTimeout);
				while (Busy != null && Busy() && DateTime.UtcNow < limit)
					System.Threading.Thread.Sleep(5);
				Step();
			}
		}

		// One frame: Start, physics (Physics.Step), Update, coroutines, LateUpdate, end-of-frame coroutines, then the destroys that are due.
		public static void Step()
		{
			Input.NextFrame();
			Time.Advance(FrameTime);
			foreach (MonoBehaviour b in LiveNow())
				if (b.live && !b.started)
				{
					b.started = true;
					Call(b, "Start");
				}
			Physics.Step(FrameTime);
			foreach (MonoBehaviour b in LiveNow())
				if (b.live && b.started)
					Call(b, "Update");
			Coroutine.RunAll(false);
			foreach (MonoBehaviour b in LiveNow())
				if (b.live && b.started)
					Call(b, "LateUpdate");
			Coroutine.RunAll(true);
			for (int i = 0; i < destroyQueue.Count; i++)
				if (destroyQueue[i].at <= Time.time)
				{
					Object o = destroyQueue[i].obj;
					destroyQueue.RemoveAt(i--);
					DestroyNow(o);
				}
			if (quitRequested)
				Quit();
		}

		// OnApplicationQuit to every active object, then PlayerPrefs are written, the requests sent on the way
		// out are let go and the scene is destroyed; the host stops on IsQuitting.
		public static void Quit()
		{
			if (IsQuitting)
				return;
			Broadcast("OnApplicationQuit", null);
			PlayerPrefs.Save();
			WWW.AwaitPending(HttpTimeout);
			// The last made first (the host makes the world and the camera before the screens).
			foreach (GameObject g in Roots.Reverse())
				DestroyNow(g);
			IsQuitting = true;
		}

		static void Broadcast(string method, object value)
		{
			foreach (GameObject g in Roots)
				g.BroadcastMessage(method, value, SendMessageOptions.DontRequireReceiver);
		}

		static MonoBehaviour[] LiveNow()
		{
			return behaviours.Where(b => b.live).ToArray();
		}

		internal static void Report(Exception e)
		{
			if (e is TargetInvocationException t && t.InnerException != null)
				e = t.InnerException;
			if (e is ExitGUIException)
				return;
			Exceptions.Add(e);
			Console.Error.WriteLine(e);
		}

		// Awake the first time the object is active; OnEnable/OnDisable as the script becomes live or not.
		internal static void Wake(MonoBehaviour b)
		{
			GameObject g = b.gameObject;
			if (g == null || g.prefab || b.destroyed)
				return;
			if (g.activeInHierarchy && !b.awoken)
			{
				b.awoken = true;
				Call(b, "Awake");
			}
			bool want = !b.destroyed && b.awoken && b.enabledValue && g.activeInHierarchy;
			if (want != b.live)
			{
				b.live = want;
				Call(b, want ? "OnEnable" : "OnDisable");
			}
			if (!g.activeInHierarchy)
				b.StopAllCoroutines();
		}

		internal static void Refresh(GameObject g)
		{
			if (g.prefab || g.destroyed)
				return;
			foreach (Component c in g.components.ToArray())
				if (c is MonoBehaviour b)
					Wake(b);
			foreach (Transform t in g.transform.children.ToArray())
				Refresh(t.gameObject);
		}

		// A copy made by Instantiate enters the scene.
		internal static void Activate(GameObject root)
		{
			foreach (Transform t in root.GetComponentsInChildren<Transform>(true))
			{
				t.gameObject.prefab = false;
				objects.Add(t.gameObject);
				behaviours.AddRange(t.gameObject.components.OfType<MonoBehaviour>());
			}
			Refresh(root);
		}

		internal static void DestroyNow(Object o)
		{
			if (o is null || o.destroyed)
				return;
			if (o is GameObject g)
			{
				foreach (Component c in g.components.ToArray())
					if (!(c is Transform))
						DestroyNow(c);
				foreach (Transform t in g.transform.children.ToArray())
					DestroyNow(t.gameObject);
				g.transform.SetParentRaw(null);
				g.transform.destroyed = g.destroyed = true;
				objects.Remove(g);
				return;
			}
			if (o is Transform tr)
			{
				if (!tr.gameObject.destroyed)
					Debug.LogError("Destroying the transform component is not allowed; destroy the game object instead.");
				return;
			}
			if (o is MonoBehaviour b)
			{
				if (b.live)
				{
					b.live = false;
					Call(b, "OnDisable");
				}
				if (b.awoken)
					Call(b, "OnDestroy");
				b.StopAllCoroutines();
				behaviours.Remove(b);
			}
			if (o is Component comp)
				comp.gameObject.components.Remove(comp);
			o.destroyed = true;
		}

		internal static void Message(IEnumerable<GameObject> targets, string method, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (GameObject g in targets.ToArray())
				if (!g.destroyed && g.activeInHierarchy)
					foreach (Component c in g.components.ToArray())
					{
						MethodInfo m = c is MonoBehaviour b && !b.destroyed ? Pick(b.GetType(), method, value) : null;
						if (m != null)
						{
							received = true;
							Invoke((MonoBehaviour)c, m, value, true);
						}
					}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + method + " has no receiver!");
		}

		static void Call(MonoBehaviour b, string method)
		{
			MethodInfo m = Pick(b.GetType(), method, null);
			if (m != null)
				Invoke(b, m, null, true);
		}

		// The script method of that name (any access, most derived first) taking no argument or one that fits.
		internal static MethodInfo Pick(Type type, string name, object value)
		{
			if (!methodCache.TryGetValue((type, name), out MethodInfo[] found))
			{
				List<MethodInfo> list = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1));
				methodCache[(type, name)] = found = list.ToArray();
			}
			MethodInfo none = found.FirstOrDefault(m => m.GetParameters().Length == 0);
			MethodInfo one = found.FirstOrDefault(m => m.GetParameters().Length == 1
				&& (value == null || m.GetParameters()[0].ParameterType.IsInstanceOfType(value)));
			return value == null ? none ?? one : one ?? none;
		}

		// Calls a script method; a returned IEnumerator runs as a coroutine when startRoutine is set.
		internal static object Invoke(MonoBehaviour b, MethodInfo m, object value, bool startRoutine)
		{
			ParameterInfo[] ps = m.GetParameters();
			object[] args = ps.Length == 0 ? null : new[] { value ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
			try
			{
				object result = m.Invoke(b, args);
				if (startRoutine && result is IEnumerator routine)
					b.StartCoroutine(routine);
				return result;
			}
			catch (TargetInvocationException e)
			{
				Report(e);
				return null;
			}
		}
	}
}
