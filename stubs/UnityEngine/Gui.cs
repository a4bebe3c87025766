// Part of the stand-in for the Unity engine: immediate-mode GUI calls (nothing is drawn).
using System;

namespace UnityEngine
{
	public static class GUI
	{
		public static bool changed { get; set; }
		public static string tooltip { get; set; } = "";

		public static void BeginGroup(Rect position)
		{
		}

		public static void EndGroup()
		{
		}

		public static void Label(Rect position, string text)
		{
		}

		public static void DrawTexture(Rect position, Texture image)
		{
		}

		public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords)
		{
		}
	}

	public static class Graphics
	{
		public static void DrawTexture(Rect screenRect, Texture texture, int leftBorder, int rightBorder, int topBorder, int bottomBorder)
		{
		}
	}

	public class GUIStyle
	{
	}

	public sealed class ExitGUIException : Exception
	{
	}

	public static class GUIUtility
	{
		public static int hotControl { get; set; }

		// Ends the current GUI pass: the engine drops this exception silently.
		public static void ExitGUI() => throw new ExitGUIException();

		public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
		{
		}
	}

	// Set by the engine around a GUI pass; null outside one.
	public class Event
	{
		public static Event current { get; set; }
		public EventType type { get; set; }
	}

	// No on-screen keyboard: it never shows.
	public static class TouchScreenKeyboard
	{
		public static bool autorotateToPortrait { get; set; }
		public static bool autorotateToPortraitUpsideDown { get; set; }
		public static bool autorotateToLandscapeLeft { get; set; }
		public static bool autorotateToLandscapeRight { get; set; }
	}
}
