using UnityEngine;
/// <summary>
/// invalid follows the real layers; gui_screeans (the in-game GUI tree) and error came after it.
/// </summary>
internal enum UiLayer : int {
    canva = 0,
    screenbase = 1,
    hud = 2,
    dlgbutton = 3,
    invalid = 4,
    gui_screeans = 5,
    error = 6
}
