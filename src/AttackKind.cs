/*
 * Kinds of attack, with invalid as the last value.
 */
using UnityEngine;
internal enum AttackKind : int {
    rock = 0,
    fire = 1,
    shot = 2,
    invalid = 3
}
