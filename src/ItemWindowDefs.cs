/*
 * Enums for item windows: where an item sits, which button action was taken, how an offer ended,
 * and how validation turned out.
 */
using UnityEngine;
internal enum ItemLocation : int {
    invalid = 0,
    equip = 1,
    bag = 2,
    merchant = 3
}
internal enum ButtonAction : int {
    close = 0,
    ok = 1,
    repeat = 2
}
internal enum OfferResult : int {
    purchased = 0,
    sold = 1,
    self = 2,
    applied = 3,
    invalid = 4
}
internal enum ValidationResult : int {
    good = 0,
    bad = 1,
    invalid = 2
}
