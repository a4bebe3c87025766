/*
 * Kinds of target for an action, plus an integer callback delegate.
 */
using UnityEngine;
internal enum TargetKind : int {
    invalid = 0,
    self = 1,
    opponent = 2,
    existing = 3,
    guildmember = 4
}
internal delegate void IntCallback(int vl);
