using UnityEngine;

/// <summary>
/// The frame on an opponent or profile that shows whether the player is online now: the online
/// light is lit or dark.
/// </summary>
public class OnlineFrameHandler : MonoBehaviour
{
	public UISprite statusSprite;
	public string onlineSprite = "status_online";
	public string offlineSprite = "status_offline";

	internal void SetStatus(bool isOnline)
	{
		statusSprite.spriteName = isOnline ? onlineSprite : offlineSprite;
	}
}
