/*
 * Trade actions: buy, sold, or remove, numbered zero to two.
 */
using UnityEngine;
internal enum TradeAction : int {
    buy = 0,
    sold = 1,
    remove = 2
}
