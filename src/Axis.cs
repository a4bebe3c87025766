/*
 * Names the two screen axes, X as zero and Y as one.
 */
using UnityEngine;
internal enum Axis : int {
    X = 0,
    Y = 1
}
