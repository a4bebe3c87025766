/*
 * An EventArgs type that adds no data of its own.
 */
using System;
using UnityEngine;

internal class EmptyEventArgs : EventArgs
	{
		public EmptyEventArgs()
		{
		}
	}
