/*
 * A LevelBase with no behaviour of its own.
 */
using UnityEngine;


internal class TutorialLevel : LevelBase
{
	public TutorialLevel()
	{
		return;
	}
}
