/*
 * Holds a pending purchase: its handler, count and buy type. buyIndex is the type's numeric value
 * minus one, so a type valued 1 gives index 0.
 */
using System;
using UnityEngine;


internal class BuyRequest
{
	internal int buyIndex = -1;
	internal System.EventHandler handler;
	internal int count;
	internal BuyActionData.BuyType purchaseType;

	internal BuyRequest(System.EventHandler ev, int count, BuyActionData.BuyType tp)
	{
		buyIndex = -1;
		handler = ev;
		this.count = count;
		purchaseType = tp;
		buyIndex = (int)tp - 1;
		return;
	}
}
