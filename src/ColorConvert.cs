using UnityEngine;

class ColorConvert
{
	/// <summary>
	/// Hue, saturation and value in r, g and b, each from 0 to 1; alpha is kept. A grey has hue and
	/// saturation 0.
	/// </summary>
	internal static Color rgb_to_hsv_no_clip(Color rgb)
	{
		float max = Mathf.Max(rgb.r, Mathf.Max(rgb.g, rgb.b));
		float min = Mathf.Min(rgb.r, Mathf.Min(rgb.g, rgb.b));
		float delta = max - min;
		float h = 0f;
		if (delta > 0f)
		{
			if (max == rgb.r)
			{
				h = (rgb.g - rgb.b) / delta;
			}
			else if (max == rgb.g)
			{
				h = 2f + (rgb.b - rgb.r) / delta;
			}
			else
			{
				h = 4f + (rgb.r - rgb.g) / delta;
			}
			h /= 6f;
			if (h < 0f)
			{
				h += 1f;
			}
		}
		float s = max > 0f ? delta / max : 0f;
		return new Color(h, s, max, rgb.a);
	}
}
