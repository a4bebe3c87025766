/*
 * Load stages run from begin through process to done, with zero meaning invalid.
 */
using UnityEngine;
internal enum LoadStage : int {
    invalid = 0,
    begin = 1,
    process = 2,
    done = 3
}
