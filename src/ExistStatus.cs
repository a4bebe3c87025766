/*
 * Existence status: exists, exists with a better one, or possible.
 */
using UnityEngine;
internal enum ExistStatus : int {
    invalid = 0,
    exist = 1,
    exist_better = 2,
    possible = 3
}
