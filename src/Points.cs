using UnityEngine;
/// <summary>
/// Result of moving from one place to another.
/// </summary>
internal enum TransitionResult : int {
    next = 0,
    success = 1,
    fail = 2,
    old_place = 3
}
/// <summary>
/// Note the order: Init is 2, after Start and End.
/// </summary>
internal enum LifecyclePhase : int {
    Start = 0,
    End = 1,
    Init = 2,
    invalid = 3
}
