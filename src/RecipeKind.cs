/*
 * Recipe kinds: only ingridients, besides the zero invalid value.
 */
using UnityEngine;
internal enum RecipeKind : int {
    invalid = 0,
    ingridients = 1
}
