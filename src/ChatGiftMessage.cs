/*
 * Per-entry chat component holding sender and recipient ids and names, read back when an entry is
 * clicked.
 */
using UnityEngine;

public class ChatGiftMessage : MonoBehaviour
{
	public int idFrom;
	public int idTo;
	public string nameFrom = string.Empty;
	public string nameTo = string.Empty;

	public UILabel dateLabel;
	public UILabel textLabel;
	public UITexture giftTexture;
}
