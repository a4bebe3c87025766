/*
 * Tells whether something applies to oneself or to another.
 */
using UnityEngine;
internal enum SelfScope : int {
    Another = 0,
    Self = 1
}
