/*
 * Base for level types, with a protected level number that stays zero unless set.
 */
using UnityEngine;


internal class LevelBase
{
	protected int level;
	public LevelBase()
	{
		return;
	}
}
