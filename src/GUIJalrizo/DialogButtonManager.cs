using UnityEngine;

namespace GUIJalrizo {
	/// <summary>
	/// Colours of the message box buttons: the green Ok in green, the others untinted; a pressed
	/// button is a quarter darker.
	/// </summary>
	class DialogButtonManager
	{
		internal class ButtonStyle
		{
			internal Color ButtonColorNormal;
			internal Color ButtonColorPressed;
		}

		internal static ButtonStyle GetButtonStyle(EButton button)
		{
			Color normal = button == EButton.Ok_Green ? Color.green : Color.white;
			ButtonStyle style = new ButtonStyle();
			style.ButtonColorNormal = normal;
			style.ButtonColorPressed = new Color(normal.r * 0.75f, normal.g * 0.75f, normal.b * 0.75f, normal.a);
			return style;
		}
	}
}
