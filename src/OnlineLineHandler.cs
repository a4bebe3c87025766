/*
 * Holds the position label, name label and ID of one listed player.
 */
using UnityEngine;

public class OnlineLineHandler : MonoBehaviour 
{
	public UILabel PlayerPosition;
	public UILabel PlayerName;
	public int PlayerID;
}
