/*
 * Describes one resource: a name starting empty, a key, the loaded asset, an assign delegate and
 * flags for wrapped, required, flagged and hidden.
 */
using System;
using UnityEngine;

internal class ResourceEntry
{
	public ResourceEntry()
	{
		this.name = string.Empty;
	}

	internal string name;

	internal string key;

	internal UnityEngine.Object asset;

	internal bool isWrapped;

	internal WrapAssignDelegate assign;

	internal bool isRequired;

	internal bool isFlagged;

	internal bool isHidden;
}
