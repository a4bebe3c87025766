/*
 * View modes: structure, chat, edit or war, with zero meaning invalid.
 */
using UnityEngine;
internal enum ViewMode : int {
    invalid = 0,
    structure = 1,
    chat = 2,
    edit = 3,
    war = 4
}
