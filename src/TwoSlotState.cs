/*
 * Holds two int slots, zero at construction, and an IsEnabled flag.
 */
using UnityEngine;

internal class TwoSlotState
	{
		internal int[] Slots;
		
		internal bool IsEnabled;
		
		public TwoSlotState()
		{
			this.Slots = new int[2];
		}
	}
