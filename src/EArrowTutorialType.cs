/*
 * Tutorial arrow directions numbered zero to seven; invalid, though listed first, is eight.
 */
using UnityEngine;
public enum EArrowTutorialType : int {
    invalid = 8,
    top = 0,
    bottom = 1,
    left = 2,
    right = 3,
    left_top = 4,
    left_bottom = 5,
    right_top = 6,
    right_bottom = 7
}
