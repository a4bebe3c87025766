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
		// damage is formatted with the current culture, so a decimal separator may not be a dot.
		return string.Concat(new object[]{"{ \"dragon_hit\":{ \"damage\":", damage, "} }", comma ? "," : string.Empty});
	}
}
