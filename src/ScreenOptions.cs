using UnityEngine;

/// <summary>
/// Holder class for per-screen dialog options.
/// </summary>
class ScreenOptions
{
	public ScreenOptions()
	{
	}
}
