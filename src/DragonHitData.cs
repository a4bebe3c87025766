using System.Globalization;
using UnityEngine;

/// <summary>
/// Serializes a dragon hit as a JSON object, adding a trailing comma when comma is true.
/// </summary>
class DragonHitData : PacketDataBase
{
	internal float damage;

	public DragonHitData()
	{
	}

	internal override string GetData(bool comma)
	{
		// damage is formatted with the invariant culture, so the decimal separator is always a dot.
		return string.Concat(new object[]{"{ \"dragon_hit\":{ \"damage\":", damage.ToString(CultureInfo.InvariantCulture), "} }", comma ? "," : string.Empty});
	}
}
