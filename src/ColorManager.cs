using UnityEngine;

/// <summary>
/// Text and widget colours. The money and name colours are the ones the texts write inline (gold
/// e9b93d, shrooms dc66c2, names and levels feb7b5); colours without a known value stay white.
/// </summary>
class ColorManager
{
	internal static Color GetColor(EColor color)
	{
		switch (color)
		{
		case EColor.playerName:
		case EColor.level:
			return FromHex("feb7b5");
		case EColor.gold:
			return FromHex("e9b93d");
		case EColor.shrooms:
			return FromHex("dc66c2");
		case EColor.black:
			return Color.black;
		case EColor.blue:
			return Color.blue;
		case EColor.cyan:
			return new Color(0f, 1f, 1f, 1f);
		case EColor.gray:
		case EColor.grey:
			return Color.gray;
		case EColor.green:
			return Color.green;
		case EColor.magenta:
			return new Color(1f, 0f, 1f, 1f);
		case EColor.red:
			return Color.red;
		case EColor.yellow:
			return Color.yellow;
		default:
			return Color.white;
		}
	}

	/// <summary>
	/// The NGUI colour tag, e.g. "[e9b93d]" for gold; the text after it is closed with "[-]".
	/// </summary>
	internal static string GetColorHTML(EColor color)
	{
		Color c = GetColor(color);
		return "[" + ((int)(c.r * 255f)).ToString("x2") + ((int)(c.g * 255f)).ToString("x2") + ((int)(c.b * 255f)).ToString("x2") + "]";
	}

	internal static string GetColorNGUI(EColor color)
	{
		return GetColorHTML(color);
	}

	internal static Color GetRaceColor(ERace race)
	{
		switch (race)
		{
		case ERace.elf:
			return GetColor(EColor.elf);
		case ERace.human:
			return GetColor(EColor.human);
		case ERace.orc:
			return GetColor(EColor.orc);
		default:
			return Color.white;
		}
	}

	private static Color FromHex(string hex)
	{
		int rgb = System.Convert.ToInt32(hex, 16);
		return new Color(((rgb >> 16) & 0xff) / 255f, ((rgb >> 8) & 0xff) / 255f, (rgb & 0xff) / 255f, 1f);
	}
}
