/*
 * Lifecycle phases as int values: Start, End, Init and invalid.
 */
using UnityEngine;

internal enum LifecyclePhase : int {
    Start = 0,
    End = 1,
    Init = 2,
    invalid = 3
}
