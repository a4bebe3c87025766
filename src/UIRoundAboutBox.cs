using UnityEngine;

/// <summary>
/// A roundabout of pictures, one selected at a time; a click turns it to the next one. Each
/// selection sends callWhenSelected(index) to eventReciever.
/// </summary>
public class UIRoundAboutBox : MonoBehaviour
{
	public UITexture[] sprites;
	public Transform eventReciever;
	public string callWhenSelected;

	private int m_Selected = 0;

	public void Init()
	{
		Select(0);
	}

	void OnClick()
	{
		if (enabled && sprites.Length > 0)
			Select((m_Selected + 1) % sprites.Length);
	}

	private void Select(int index)
	{
		m_Selected = index;
		if (eventReciever != null && !string.IsNullOrEmpty(callWhenSelected))
			eventReciever.SendMessage(callWhenSelected, index, SendMessageOptions.DontRequireReceiver);
	}
}
