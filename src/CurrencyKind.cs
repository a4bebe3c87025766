/*
 * Two currency kinds; count, equal to two, is the number of kinds.
 */
using UnityEngine;
internal enum CurrencyKind : int {
    money1 = 0,
    money2 = 1,
    count = 2
}
