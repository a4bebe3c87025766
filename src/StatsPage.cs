/*
 * Pages of the stats view: hero stats, inventory, pet stats, effects.
 */
using UnityEngine;
internal enum StatsPage : int {
    herostats = 0,
    heroinventory = 1,
    petstats = 2,
    effects = 3
}
