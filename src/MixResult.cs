/*
 * Outcomes of a mix attempt: impossible, mixing, change, or invalid.
 */
using UnityEngine;
internal enum MixResult : int {
    impossible = 0,
    mixing = 1,
    change = 2,
    invalid = 3
}
