/*
 * Sharing channels numbered zero to five; count, six, is their number.
 */
using UnityEngine;

internal enum ShareChannel : int {
    mail = 0,
    web = 1,
    mgates = 2,
    ok = 3,
    vk = 4,
    fb = 5,
    count = 6
}
