/*
 * Change states: a single change value, then invalid after it.
 */
using UnityEngine;
internal enum ChangeState : int {
    change = 0,
    invalid = 1
}
