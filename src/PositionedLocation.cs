/*
 * Pairs an integer position with a RecipeKind, both set on construction.
 */
using UnityEngine;

internal class PositionedLocation
	{
		public int position;
		
		public RecipeKind location;
		
		public PositionedLocation(int pos, RecipeKind loc)
		{
			this.position = pos;
			this.location = loc;
		}
	}
