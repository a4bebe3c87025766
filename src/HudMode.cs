/*
 * Five modes numbered 0 to 4; a default-initialised value is hide.
 */
using UnityEngine;

internal enum HudMode : int {
    hide = 0,
    avatar = 1,
    back = 2,
    back_chat = 3,
    tutor = 4
}
