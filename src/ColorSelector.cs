using UnityEngine;

/// <summary>
/// The 16 guild flag colours: id 0 is white, ids 1 to 15 full colours with the hue stepping round
/// the wheel in fifteenths.
/// </summary>
class ColorSelector
{
	internal static Color GetColorById(int id)
	{
		if (id <= 0)
		{
			return Color.white;
		}
		float h = (id - 1) / 15f * 6f;
		int sector = (int)h;
		float f = h - sector;
		switch (sector)
		{
		case 0:
			return new Color(1f, f, 0f, 1f);
		case 1:
			return new Color(1f - f, 1f, 0f, 1f);
		case 2:
			return new Color(0f, 1f, f, 1f);
		case 3:
			return new Color(0f, 1f - f, 1f, 1f);
		case 4:
			return new Color(f, 0f, 1f, 1f);
		default:
			return new Color(1f, 0f, 1f - f, 1f);
		}
	}
}
