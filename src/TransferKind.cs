/*
 * Directions an item transfer takes between merchant and hero.
 */
using UnityEngine;
internal enum TransferKind : int {
    invalid = 0,
    from_merch_to_merch = 1,
    from_merch_to_hero = 2,
    from_hero_to_hero = 3,
    from_hero_to_merch = 4
}
