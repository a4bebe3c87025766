// Part of the stand-in for the Unity engine: simulated time and the input the host feeds in.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }

		internal static void Reset()
		{
			time = deltaTime = realtimeSinceStartup = 0f;
			frameCount = 0;
		}

		internal static void Advance(float seconds)
		{
			frameCount++;
			deltaTime = seconds;
			time += seconds;
			realtimeSinceStartup += seconds;
		}
	}

	public static class Input
	{
		internal static readonly HashSet<KeyCode> next = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get; internal set; }
		// No device sensor: the engine reports Unknown.
		public static DeviceOrientation deviceOrientation => DeviceOrientation.Unknown;
		public static bool multiTouchEnabled { get; set; }

		// A key the host pressed is down and released within one frame.
		public static bool GetKeyUp(KeyCode key)
		{
			return keys.Contains(key);
		}

		internal static void NextFrame()
		{
			keys.Clear();
			keys.UnionWith(next);
			next.Clear();
		}

		internal static void Reset()
		{
			mousePosition = Vector3.zero;
			keys.Clear();
			next.Clear();
		}
	}
}
