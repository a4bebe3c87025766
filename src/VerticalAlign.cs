/*
 * Vertical alignment: top, middle or bottom, numbered zero to two.
 */
using UnityEngine;
internal enum VerticalAlign : int {
    top = 0,
    middle = 1,
    bottom = 2
}
