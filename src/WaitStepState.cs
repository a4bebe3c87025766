/*
 * Holds a wait time, an index that starts at -1, and an emmit flag.
 */
using UnityEngine;

class WaitStepState
{
	public float Wait;

	public int index;

	public bool emmit;

	public WaitStepState()
	{
		this.index = -1;
	}
}
