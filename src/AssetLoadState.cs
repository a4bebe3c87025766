/*
 * Lists the states an asset load passes through, including its error outcomes.
 */
using UnityEngine;
internal enum AssetLoadState : int {
    begin = 0,
    loaded = 1,
    load_error = 2,
    save_error = 3,
    check_error = 4,
    invalid = 5
}
