/*
 * Holds a size starting at zero, a time starting at 0.15 and a callback.
 */
using System;
using UnityEngine;

internal class FadeSettings
{
	public FadeSettings()
	{
		this.m_Size = Vector2.zero;
		this.m_Time = 0.15f;
	}

	public Vector2 m_Size;

	public float m_Time;

	public EventHandler callback;
}
