/*
 * Pairs a building with a slot index, which stays -1 until set.
 */
using UnityEngine;

class BuildingSlot
{
    internal int Index = -1;
    internal EBuildings Building;
}
