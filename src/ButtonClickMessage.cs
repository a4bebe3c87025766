/*
 * A UIButtonMessage subclass that adds nothing of its own.
 */
using UnityEngine;


internal class ButtonClickMessage : UIButtonMessage
{
	public ButtonClickMessage()
	{}
}
