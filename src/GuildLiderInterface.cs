/*
 * Deactivates its object on enable when OnlyForLider disagrees with whether the player leads their
 * guild.
 */
using UnityEngine;

class GuildLiderInterface : MonoBehaviour
{
	[SerializeField]
	public bool OnlyForLider;

	void OnEnable()
	{
		if (OnlyForLider && !World.OwnGuild.IsLeader())
			gameObject.SetActiveRecursively(false);

		if (!OnlyForLider && World.OwnGuild.IsLeader())
			gameObject.SetActiveRecursively(false);
	}
}
