using UnityEngine;

/// <summary>
/// Sits on each line of the chat: who sent it to whom, so that tapping the line can answer. Gift
/// lines also carry their date, text and gift picture.
/// </summary>
public class ChatMessage : MonoBehaviour
{
	public UILabel dateLabel;
	public UILabel textLabel;
	public UITexture giftTexture;

	internal int idFrom;
	internal string nameFrom;
	internal int idTo;
	internal string nameTo;
}
