/*
 * Callback delegate that receives a single boolean value and returns nothing.
 */
using UnityEngine;
internal delegate void BoolCallback(bool b);
