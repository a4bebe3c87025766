/*
 * Tells whether a container change touched the bag or the equipment.
 */
using UnityEngine;
internal enum ContainerChangeKind : int {
    ContainsBagChanged = 0,
    ContainsEquipChanged = 1
}
