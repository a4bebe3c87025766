/*
 * Mutable holder for one string, empty by default.
 */
using UnityEngine;

class TextHolder
{
	internal string text;

	public TextHolder()
	{
		this.text = string.Empty;
	}
}
