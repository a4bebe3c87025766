using UnityEngine;

namespace GUIJalrizo {
	/// <summary>
	/// Colours of the message box buttons: the green Ok in green, refusals in red, the rest plain;
	/// a pressed button is a quarter darker.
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
			Color normal = Color.white;
			switch (button)
			{
			case EButton.Ok_Green:
				normal = Color.green;
				break;
			case EButton.Cancel:
			case EButton.No:
			case EButton.Reject:
				normal = Color.red;
				break;
			}
			ButtonStyle style = new ButtonStyle();
			style.ButtonColorNormal = normal;
			style.ButtonColorPressed = new Color(normal.r * 0.75f, normal.g * 0.75f, normal.b * 0.75f, normal.a);
			return style;
		}
	}
}
