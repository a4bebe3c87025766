/*
 * Box collider for clicks, with a position starting at the origin.
 */
using UnityEngine;

class ClickArea
{
    internal BoxCollider clickCollider;
    internal Vector3 position = Vector3.zero;
}
