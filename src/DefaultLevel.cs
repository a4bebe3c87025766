/*
 * A LevelBase with no behaviour of its own.
 */
using UnityEngine;


internal class DefaultLevel : LevelBase
{
	public DefaultLevel()
	{
		return;
	}
}
