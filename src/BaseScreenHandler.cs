using UnityEngine;

/// <summary>
/// Base of the screen views: when a view starts, the current screen gets its holiday decorations
/// and its music.
/// </summary>
public class BaseScreenHandler : MonoBehaviour
{
	/// <summary>
	/// Set while the item lists must be fetched from the server again before they are shown.
	/// </summary>
	internal static bool UpdateItemsFromServer = false;

	protected virtual void Start()
	{
		InitScreenDecor();
	}

	/// <summary>
	/// Decorates the current screen for the active holidays and starts its music; also used when a
	/// cached view is shown again.
	/// </summary>
	internal static void InitScreenDecor()
	{
		EScreenID id = World.GetCurrentScreen();
		if (World.Instance.activeHoliday != null)
		{
			World.Instance.activeHoliday.ShowScreen(id, World.Instance.m_UIAnchor.transform);
		}
		if (World.Instance.activeDragon != null)
		{
			World.Instance.activeDragon.ShowScreen(id, World.Instance.m_UIAnchor.transform);
		}
		InitMusic();
	}

	internal static void InitMusic()
	{
		World.PlayMusic(GetMusicName(World.GetCurrentScreen()), true, false, false);
	}

	/// <summary>
	/// The music of a screen is "track_" and the screen name, unless the active holiday replaces it.
	/// </summary>
	internal static string GetMusicName(EScreenID id)
	{
		string name = "track_" + id.ToString();
		if (World.Instance.activeHoliday != null)
		{
			name = World.Instance.activeHoliday.ResolveSound(id, name);
		}
		return name;
	}
}
