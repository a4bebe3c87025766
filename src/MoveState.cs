/*
 * Movement states, flying or sitting, with zero reserved for invalid.
 */
using UnityEngine;
internal enum MoveState : int {
    invalid = 0,
    fly = 1,
    sitting = 2
}
