/*
 * Marks the start or end bound of a range, or invalid.
 */
using UnityEngine;
internal enum RangeBound : int {
    start = 0,
    end = 1,
    invalid = 2
}
