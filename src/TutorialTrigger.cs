/*
 * Events a tutorial step can wait for before advancing, from screen taps and element clicks to
 * external or awaited events.
 */
using UnityEngine;
internal enum TutorialTrigger : int {
    screentap = 0,
    elementclick = 1,
    nextlocation = 2,
    clicksceneobject = 3,
    screentapex = 4,
    moveitemtoequip = 5,
    confirmaction = 6,
    skillbonus = 7,
    external = 8,
    elementclickex = 9,
    elementclicksimple = 10,
    tapscreenortopels = 11,
    waitevent = 12,
    waiteventnowindow = 13
}
