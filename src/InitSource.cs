/*
 * Four values numbered 0 to 3; the default value 0 is invalid.
 */
using UnityEngine;

internal enum InitSource : int {
    invalid = 0,
    load = 1,
    init = 2,
    web = 3
}
