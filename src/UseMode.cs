/*
 * Item use modes with explicit int values; zero is the invalid default.
 */
using UnityEngine;

internal enum UseMode : int {
    invalid = 0,
    use = 1,
    buyanduse = 2
}
