/*
 * A class with only an empty public constructor.
 */
using UnityEngine;


internal class PlaceholderState
{
	public PlaceholderState()
	{}
}
