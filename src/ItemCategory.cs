/*
 * Ten categories numbered 0 to 9; count equals 10, their number.
 */
using UnityEngine;

internal enum ItemCategory : int {
    weapon = 0,
    outfit = 1,
    magic = 2,
    boost = 3,
    ingredient = 4,
    discounts = 5,
    essence = 6,
    gift = 7,
    special_boost = 8,
    rare = 9,
    count = 10
}
