/*
 * Draws straight lines in immediate-mode GUI by rotating the GUI matrix around the line's start
 * point and drawing a texture rectangle along the x axis. One path stretches a texture along the
 * line; the other tiles it across the line's length. The colour overloads share one cached 1x1
 * texture in static fields.
 */
using UnityEngine;

public static class GuiHelper
{
	/// <summary>
	/// Holds one 1x1 texture and its colour, shared by every colour-based call.
	/// </summary>
	private static Texture2D _coloredLineTexture;
	private static Color _coloredLineColor;

	public static void DrawLine(Vector2 lineStart, Vector2 lineEnd, Color color)
	{
		DrawLine(lineStart, lineEnd, color, 1);
	}

	public static void DrawLine(Vector2 lineStart, Vector2 lineEnd, Color color, int thickness)
	{
		// create a simple 1x1 texture with the given color
		if ((_coloredLineTexture == null) || (_coloredLineColor != color))
		{
			// The texture is only rebuilt when the colour changes, so drawing in alternating
			// colours rebuilds it on every call.
			_coloredLineColor = color;
			_coloredLineTexture = new Texture2D(1, 1);
			_coloredLineTexture.SetPixel(0, 0, _coloredLineColor);
			_coloredLineTexture.wrapMode = TextureWrapMode.Repeat;
			_coloredLineTexture.Apply();
		}

		DrawLineStretched(lineStart, lineEnd, _coloredLineTexture, thickness);
	}

	public static void DrawLineStretched(Vector2 lineStart, Vector2 lineEnd, Texture2D texture, int thickness)
	{
		Vector2 dx = lineEnd - lineStart;
		// The dx.x < 0 case gives left-pointing lines: start (0,0) and end (-10,0) give atan(0) =
		// 0, plus 180, so the line points left.
		float angle = Mathf.Rad2Deg * Mathf.Atan(dx.y / dx.x);
		if (dx.x < 0) angle += 180;

		if (thickness < 1) thickness = 1;

		// The center of the line will always be at the center of the texture
		int pivotY = (int)Mathf.Ceil(thickness / 2);

		GUIUtility.RotateAroundPivot(angle, lineStart);
		// pivotY uses integer division: thickness 4 gives 2, and thickness 3 gives 1, so the
		// rectangle sits from y-1 to y+2.
		GUI.DrawTexture(new Rect(lineStart.x, lineStart.y - pivotY, dx.magnitude, thickness), texture);
		// Rotating back restores the GUI matrix so later GUI calls are not rotated.
		GUIUtility.RotateAroundPivot(-angle, lineStart);
	}

	public static void DrawLine(Vector2 lineStart, Vector2 lineEnd, Texture2D texture)
	{
		DrawLine(lineStart, lineEnd, texture, 1);
	}

	public static void DrawLine(Vector2 lineStart, Vector2 lineEnd, Texture2D texture, int thickness)
	{
		// The center of the line will always be at the center of the texture
		Vector2 dx = lineEnd - lineStart;
		float angle = Mathf.Rad2Deg * Mathf.Atan(dx.y / dx.x);
		if (dx.x < 0) angle += 180;

		if (thickness < 1) thickness = 1;

		int pivotY = (int)Mathf.Ceil(thickness / 2);

		Rect r = new Rect(lineStart.x, lineStart.y - pivotY, Vector2.Distance(lineStart, lineEnd), thickness);

		GUIUtility.RotateAroundPivot(angle, lineStart);

		// The group clips the tiles to the line rectangle. For example, width 10 with a 4-pixel
		// texture draws tiles at x 0, 4 and 8, and the last tile is cut to 2 pixels.
		GUI.BeginGroup(r);
		{
			int cycleX = Mathf.RoundToInt(r.width);
			int cycleY = Mathf.RoundToInt(r.height);

			for (int y = 0; y < cycleY; y += texture.height)
			{
				for (int x = 0; x < cycleX; x += texture.width)
				{
					GUI.DrawTexture(new Rect(x, y, texture.width, texture.height), texture);
				}
			}
		}
		GUI.EndGroup();
		GUIUtility.RotateAroundPivot(-angle, lineStart);
	}
}
