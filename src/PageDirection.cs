/*
 * Paging direction, with next as zero and prev as one.
 */
using UnityEngine;
internal enum PageDirection : int {
    next = 0,
    prev = 1
}
