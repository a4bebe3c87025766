/*
 * Destroys whatever game object enters this trigger collider.
 */
using UnityEngine;

public class GUIFairGameShootingWallCollider : MonoBehaviour
{
	void OnTriggerEnter(Collider other)
	{
		DestroyObject(other.gameObject);
	}
}
