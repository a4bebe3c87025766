/*
 * Fits the 800x480 design layout onto the real screen. Init places a centred rectangle of the
 * design aspect in World.BaseWindowRect, keeps the spare strips in LeftBorder and RightBorder, and
 * sets ScaleFactor and ScaleValue. Until Init runs, both scale fields stay at 1.
 */
using UnityEngine;


internal partial class ScreenScaler
{
	internal const float DesignWidth = 800f;
	internal const float DesignHeight = 480f;
	internal Vector2 ScaleFactor;
	internal float ScaleValue;
	internal EScaleScreenType ScaleMode;
	internal Rect LeftBorder;
	internal Rect RightBorder;
	internal const float DesignAspect = 1.6666666f;

	internal static EScreenTypes GetScreenType()
	{
		// Decides by pixel count, with 216000 as the limit. 480x320 (153600) gives the small type;
		// 800x480 (384000) gives the large one.
		int square = Screen.width * Screen.height;
		if (square < (480 * 450))
		{
			return EScreenTypes.screen400x240;
		}

		return EScreenTypes.screen800x480;
	}

	/// <summary>
	/// The window the game is laid out for, the design size.
	/// </summary>
	internal static float DefaultWindowWidth()
	{
		return DesignWidth;
	}

	internal static float DefaultWindowHeight()
	{
		return DesignHeight;
	}

	internal static Vector2 GetDesignResolution()
	{
		// Both ratios are 1 while the design size stays 800x480.
		return new Vector2(800f / DefaultWindowWidth(), 480f / DefaultWindowHeight());
	}

	public ScreenScaler()
	{
		ScaleFactor = Vector2.one;
		ScaleValue = 1f;
		return;
	}

	public float GetScaleScreen(bool isWidth)
	{
		// Returns ScaleValue only for the axis that matches ScaleMode. The other axis, or mode
		// none, gives 1.
		if (isWidth && ScaleMode == EScaleScreenType.width)
		{
			return ScaleValue;
		}
		else if ((isWidth == false) && ScaleMode == EScaleScreenType.height)
		{
			return ScaleValue;
		}

		return 1f;
	}

	internal void Init()
	{
		float aspectRatio = (float)Screen.width / (float)Screen.height;
		float deftAspect = 1.6666666f;
		float dw = DefaultWindowWidth();
		float dh = DefaultWindowHeight();
		// An exact 800x480 screen sets mode none and leaves BaseWindowRect, the borders and the
		// scales untouched.
		if (Screen.width == DefaultWindowWidth() && Screen.height == DefaultWindowHeight())
		{
			ScaleMode = EScaleScreenType.none;
		}
		else if (aspectRatio > 1.6666666f)
		{
			// For 1280x720, the rectangle is 1200 wide at x 40, ScaleFactor is 1.5 on both axes
			// and ScaleValue is 0.9375. The borders are 40-pixel strips at each side.
			float width = (float)Screen.height * 1.6666666f;
			Rect arpx = new Rect(((float)Screen.width - width) * 0.5f, 0f, width, (float)Screen.height);
			World.BaseWindowRect = arpx;
			ScaleFactor.x = arpx.width / dw;
			ScaleFactor.y = arpx.height / dh;
			ScaleValue = deftAspect / ((float)Screen.width / (float)Screen.height);
			ScaleMode = EScaleScreenType.width;
			LeftBorder = new Rect(0f, 0f, World.BaseWindowRect.x, Screen.height);
			RightBorder = new Rect(World.BaseWindowRect.xMax, 0f, World.BaseWindowRect.x, Screen.height);
		}
		else
		{
			// For 1024x768, the rectangle is 614.4 high at y 76.8, ScaleFactor is 1.28 and
			// ScaleValue is 0.8. LeftBorder and RightBorder hold the top and bottom strips.
			float height = Screen.width / 1.6666666f;
			Rect arpx = new Rect(0f, ((float)Screen.height - height) * 0.5f, Screen.width, height);
			World.BaseWindowRect = arpx;
			ScaleFactor.x = arpx.width / dw;
			ScaleFactor.y = arpx.height / dh;
			ScaleValue = (float)Screen.width / (float)Screen.height / deftAspect;
			ScaleMode = EScaleScreenType.height;
			LeftBorder = new Rect(0f, 0f, Screen.width, World.BaseWindowRect.y);
			RightBorder = new Rect(0f, World.BaseWindowRect.yMax, Screen.width, World.BaseWindowRect.y);
		}

		return;
	}
}
