/*
 * Bit flags recording tutorial progress; each member is a single bit, so members combine with
 * bitwise OR and are tested with a mask.
 */
using System;
using UnityEngine;

[System.FlagsAttribute]
internal enum TutorialFlag : uint {
    /// <summary>
    /// The enum is backed by uint because this top bit, 2147483648, exceeds the int range; STEP_0
    /// to STEP_7 fill the low eight bits.
    /// </summary>
    NEW_SYSTEM = (2147483648u),
    TUTOR_CANCEL = (1073741824u),
    SLOTMACHINE = (67108864u),
    FIRST_TIME_QUEST = (33554432u),
    MINIGAME_ST2 = (16777216u),
    ARENA = (8388608u),
    MINIGAME_NONE = (4194304u),
    MINIGAME_PZ = (2097152u),
    MINIGAME_15 = (1048576u),
    MINIGAME_HO = (524288u),
    MINIGAME = (262144u),
    SLOT_MACHINE_BEGIN = (131072u),
    GAMBLING_CLICK = (65536u),
    GAMBLING = (32768u),
    FIRST_PART_SLOTMACHINE = (16384u),
    MANSION = (8192u),
    LEVEL_UP = (4096u),
    GUARDING = (2048u),
    CAVE = (1024u),
    TAVERN = (512u),
    VILLAGE = (256u),
    STEP_7 = (128u),
    STEP_6 = (64u),
    STEP_5 = (32u),
    STEP_4 = (16u),
    STEP_3 = (8u),
    STEP_2 = (4u),
    STEP_1 = (2u),
    STEP_0 = (1u)
}
