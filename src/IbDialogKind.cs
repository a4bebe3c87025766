/*
 * Three dialog kinds: ib_merch_bad, ib_notice and ib_alch_dealer, numbered from zero.
 */
using UnityEngine;
internal enum IbDialogKind : int {
    ib_merch_bad = 0,
    ib_notice = 1,
    ib_alch_dealer = 2
}
