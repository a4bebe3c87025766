/*
 * Callback receiving a screen identifier and that screen's level as a byte.
 */
using UnityEngine;
internal delegate void ScreenLevelCallback(EScreenID id, byte lvl);
