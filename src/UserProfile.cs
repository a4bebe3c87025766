using UnityEngine;
/// <summary>
/// count (6) is the number of channels.
/// </summary>
internal enum ShareChannel : int {
    mail = 0,
    web = 1,
    mgates = 2,
    ok = 3,
    vk = 4,
    fb = 5,
    count = 6
}
/// <summary>
/// hide is 0, so the HUD is hidden by default.
/// </summary>
internal enum HudMode : int {
    hide = 0,
    avatar = 1,
    back = 2,
    back_chat = 3,
    tutor = 4
}
