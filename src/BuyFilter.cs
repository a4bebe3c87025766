/*
 * Four filter choices, numbered from 0 as their int values.
 */
using UnityEngine;

internal enum BuyFilter : int {
    old = 0,
    buy = 1,
    all = 2,
    applied = 3
}
