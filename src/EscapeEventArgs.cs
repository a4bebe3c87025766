/*
 * Event arguments with one flag, EscapePressed, fixed when constructed.
 */
using System;
using UnityEngine;

internal class EscapeEventArgs : EventArgs
	{
		internal bool EscapePressed;
		
		internal EscapeEventArgs(bool esc)
		{
			this.EscapePressed = esc;
		}
	}
