/*
 * Bit flags for filtering; all combines the five flags, value thirty-one.
 */
using System;
using UnityEngine;
[System.FlagsAttribute]
internal enum FilterFlags {
    hero = 1,
    potions = 2,
    magic_potions = 4,
    boost = 8,
    discount = 16,
    all = (hero | potions | magic_potions | boost | discount)
}
