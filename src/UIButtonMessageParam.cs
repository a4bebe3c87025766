using UnityEngine;

/// <summary>
/// A click sends m_Function to m_Receiver (its own object when not set) with m_ObjectParametr, or
/// with m_Parametr when there is no object.
/// </summary>
public class UIButtonMessageParam : MonoBehaviour
{
	public Transform m_Receiver;
	public string m_Function;
	public int m_Parametr = 0;
	public object m_ObjectParametr;

	void OnClick()
	{
		if (!enabled || string.IsNullOrEmpty(m_Function))
			return;
		Transform receiver = m_Receiver != null ? m_Receiver : transform;
		receiver.SendMessage(m_Function, m_ObjectParametr ?? m_Parametr, SendMessageOptions.DontRequireReceiver);
	}
}
