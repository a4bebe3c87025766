/*
 * Event data carrying one item, stored as given.
 */
using System;
using UnityEngine;

class ItemEventArgs : EventArgs
{
	public Item m_Item;

	internal ItemEventArgs(Item it)
	{
		this.m_Item = it;
	}
}
