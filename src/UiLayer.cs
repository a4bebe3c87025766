using UnityEngine;
/// <summary>
/// invalid is the last value, after the real layers.
/// </summary>
internal enum UiLayer : int {
    canva = 0,
    screenbase = 1,
    hud = 2,
    dlgbutton = 3,
    invalid = 4
}
