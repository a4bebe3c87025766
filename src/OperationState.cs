/*
 * Operation states: in process or canceled, with zero meaning invalid.
 */
using UnityEngine;
internal enum OperationState : int {
    invalid = 0,
    process = 1,
    canceled = 2
}
