/*
 * Results of a transition: next, success, fail, or old place.
 */
using UnityEngine;

internal enum TransitionResult : int {
    next = 0,
    success = 1,
    fail = 2,
    old_place = 3
}
