/*
 * Event data carrying one message string, stored as given.
 */
using System;
using UnityEngine;

class MessageEventArgs : EventArgs
{
	internal string message;

	internal MessageEventArgs(string msg)
	{
		this.message = msg;
	}
}
